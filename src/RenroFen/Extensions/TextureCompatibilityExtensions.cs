/*
 * Builds the title and message of the dialog shown when a texture cannot be applied. The
 * incompatibility kind chooses both strings from AppResources, and isOnlyPlate also affects the
 * message. The tuple's third item tells the caller whether the multiple-incompatibilities case was
 * hit.
 */
using Message.Portable.Resources;

using RenroFen.Services;

namespace RenroFen.Extensions
{
	/// <summary>
	/// Represent the texture compatibility extension.
	/// </summary>
	public static class TextureCompatibilityExtensions
	{
		/// <summary>
		/// To the dialog info.
		/// </summary>
		/// <returns>The dialog info.</returns>
		/// <param name="textureCompatibility">Texture compatibility.</param>
		/// <param name="isOnlyPlate">If set to <c>true</c> is only plate.</param>
		public static (string Title, string Message, bool WasMultipleProblems) ToDialogInfo(this TextureCompatibility textureCompatibility, bool isOnlyPlate)
		{
			// These defaults are returned unchanged when the switch has no matching case, which
			// gives a null title, a null message and false.
			var wasMultipleProblems = false;
			string title = null;
			string message = null;

			switch (textureCompatibility)
			{
				case TextureCompatibility.PlateFunctionNotInRange:
					title = AppResources.WiringAccessoriesCustomizationUnavailablePlate;
					// When isOnlyPlate is true the singular plate wording is chosen, otherwise the
					// plural wording; the next three cases follow the same rule.
					message = isOnlyPlate ? AppResources.WiringAccessoriesCustomizationUnavailablePlateNotInRange : AppResources.WiringAccessoriesCustomizationUnavailablePlatesNotInRange;
					break;
				case TextureCompatibility.MechanismFunctionNotInRange:
					title = AppResources.WiringAccessoriesCustomizationUnavailableMechanism;
					message = isOnlyPlate ? AppResources.WiringAccessoriesCustomizationUnavailableMechanismsFromPlateNotInRange : AppResources.WiringAccessoriesCustomizationUnavailableMechanismsFromPlatesNotInRange;
					break;
				case TextureCompatibility.PlateTextureNotAvailable:
					title = AppResources.WiringAccessoriesCustomizationUnavailablePlate;
					message = isOnlyPlate ? AppResources.WiringAccessoriesCustomizationUnavailablePlateNotAvailableInColor : AppResources.WiringAccessoriesCustomizationUnavailablePlatesNotAvailableInColor;
					break;
				case TextureCompatibility.RockerTextureNotAvailable:
					title = AppResources.WiringAccessoriesCustomizationUnavailableMechanism;
					message = isOnlyPlate ? AppResources.WiringAccessoriesCustomizationUnavailableMechanismFromPlateNotAvailableInColor : AppResources.WiringAccessoriesCustomizationUnavailableMechanismFromPlatesNotAvailableInColor;
					break;
				// This case ignores isOnlyPlate, uses question-style texts, and is the only one
				// that sets the flag to true.
				case TextureCompatibility.MultipleIncompatibilities:
					title = AppResources.WiringAccessoriesCustomizationUnavailablePlateOrMechanismQuestionTitle;
					message = AppResources.WiringAccessoriesCustomizationUnavailablePlateOrMechanismQuestion;
					wasMultipleProblems = true;
					break;
			}

			// The named elements let callers read result.Title, result.Message and
			// result.WasMultipleProblems.
			return (Title: title, Message: message, WasMultipleProblems: wasMultipleProblems);
		}
	}
}
