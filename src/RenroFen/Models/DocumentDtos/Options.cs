/*
 * JSON DTO of document options mapped by Newtonsoft. The key that begins with a digit is bound to
 * FrontPanel3d, and the two nullable flags stay null when their keys are absent from the JSON.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
	public class Options
	{
		[JsonProperty("markingStrips")]
		public bool MarkingStrips { get; set; }

		[JsonProperty("labelHolderFormat")]
		public string LabelHolderFormat { get; set; }

		[JsonProperty("qrCodeLabel")]
		public string QrCodeLabel { get; set; }

		[JsonProperty("3dFrontPanel")]
		public bool? FrontPanel3d { get; set; }

		[JsonProperty("labelTemplateType")]
		public int LabelTemplateType { get; set; }

		[JsonProperty("horizontalLines")]
		public bool? HorizontalLines { get; set; }
	}
}
