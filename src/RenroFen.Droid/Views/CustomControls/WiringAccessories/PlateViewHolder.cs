/*
 * Recycler item holder for a plate. It binds gang count, orientation and obsolete state from a
 * PlateItemViewModel. Changing the count or orientation picks one of three SVG templates, fills in
 * the quantity placeholder and invalidates a Skia canvas, whose paint handler parses the text and
 * stretches it to fit. Each template is loaded once per holder through IImageFileService and
 * cached in a field. The obsolete flag toggles an info icon, and a drag entering the item reports
 * its row index to the view model's drag command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Android.Views;

using AndroidX.RecyclerView.Widget;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using RenroFen.Droid.Extensions;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using SkiaSharp.Views.Android;

using View = Android.Views.View;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
	[Android.Runtime.Register("RenroFen.Droid.Views.CustomControls.WiringAccessories.PlateViewHolder")]
	public class PlateViewHolder : MvxRecyclerViewHolder
	{
		private const string ConstantQuantityKey = "quantity";

		/// <summary>
		/// Static, so one resolver is shared by every holder. Its ReplaceStringMap is reassigned in
		/// each holder's constructor.
		/// </summary>
		static SvgDataResolver _svgDataResolver = new SvgDataResolver(30, 30);

		int _gangQuantity;
		bool _isVertical;
		bool _isObsolete;

		string _quantityOneSvgContent;
		string _verticalSvgContent;
		string _horizontalSvgContent;

		string _svgContent;

		ImageViewAsync _editImage;
		ImageViewAsync _infoImage;
		SKCanvasView _numberOfGangsAndOrientationCanvasView;

		/// <summary>
		/// Makes the drag command fire once per entry: it is set on Entered and reset on Exited or
		/// Ended.
		/// </summary>
		bool _isDraggedViewInBounds;

		/// <summary>
		/// CreateControls must precede SetBindings, because the bound property setters touch the
		/// info image and the canvas view.
		/// </summary>
		public PlateViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
		{
			ItemView.Drag += ItemView_Drag;
			CreateControls();
			SetBindings();
		}

		public bool IsVertical
		{
			get { return _isVertical; }
			set
			{
				_isVertical = value;
				UpdateNumberOfGangsAndOrientationImage();
			}
		}

		public bool IsObsolete
		{
			get { return _isObsolete; }
			set
			{
				_isObsolete = value;
				_infoImage.Visibility = _isObsolete ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		public int GangQuantity
		{
			get { return _gangQuantity; }
			set
			{
				_gangQuantity = value;
				UpdateNumberOfGangsAndOrientationImage();
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			_editImage.SafeDispose();
			_numberOfGangsAndOrientationCanvasView.SafeDispose();
		}

		void UpdateNumberOfGangsAndOrientationImage()
		{
			// A quantity of 1 uses its own template as-is. Any other value, including 0, fills a
			// template. For example, 3 with IsVertical false loads the horizontal template and
			// replaces every "quantity" substring with "3".
			if (GangQuantity == 1)
			{
				_svgContent = GetQuantityOneSvgContent();
			}
			else
			{
				_svgContent = IsVertical ? GetVerticalSvgContent() : GetHorizontalSvgContent();
				// The template can be null if loading failed, and a null result leaves the canvas
				// blank.
				_svgContent = _svgContent?.Replace(ConstantQuantityKey, GangQuantity.ToString());
			}

			// Invalidate schedules PaintSurface, which redraws from the new _svgContent.
			_numberOfGangsAndOrientationCanvasView.Invalidate();
		}


		private void CreateControls()
		{
			_svgDataResolver.ReplaceStringMap = new Dictionary<string, string>
			{
				{ ConstantQuantityKey, 0.ToString() }
			};

			_editImage = ItemView.FindViewById<ImageViewAsync>(Resource.Id.itemPlateIcEdit);
			_editImage.LoadSvgCustom("Edit.svg", _svgDataResolver);

			_infoImage = ItemView.FindViewById<ImageViewAsync>(Resource.Id.itemPlateIcInfo);
			_infoImage.LoadSvgCustom("BlueInformation.svg", new SvgDataResolver(30, 30));

			_numberOfGangsAndOrientationCanvasView = ItemView.FindViewById<SKCanvasView>(Resource.Id.itemPlateCSKv);
			_numberOfGangsAndOrientationCanvasView.PaintSurface += NumberOfGangsAndOrientationCanvasView_PaintSurface;
		}

		private void NumberOfGangsAndOrientationCanvasView_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			var canvas = args.Surface.Canvas;
			// Clearing first ensures that a null template leaves an empty canvas instead of the
			// previous drawing.
			canvas.Clear();

			if (_svgContent == null)
			{
				// Just return since there is nothing to draw.
				return;
			}

			using (Svg.Skia.SKSvg svg = new Svg.Skia.SKSvg())
			{
				using (MemoryStream svgStream = new MemoryStream(Encoding.UTF8.GetBytes(_svgContent)))
				{
					svg.Load(svgStream);

					var canvasWidth = args.Info.Width;
					var canvasHeight = args.Info.Height;

					// Calculate a scaling factor.
					var scalingFactorX = (float)canvasWidth / svg.Picture.CullRect.Width;
					var scalingFactorY = (float)canvasHeight / svg.Picture.CullRect.Height;

					// Define a matrix that will stretch the picture!
					var stretchedMatrix = SkiaSharp.SKMatrix.CreateScale(scalingFactorX, scalingFactorY);

					using (SkiaSharp.SKPaint svgPaint = new SkiaSharp.SKPaint())
					{
						canvas.DrawPicture(svg.Picture, ref stretchedMatrix, svgPaint);
					}
				}
			}
		}

		private void SetBindings()
		{
			var bindingSet = this.CreateBindingSet<PlateViewHolder, PlateItemViewModel>();
			bindingSet.Bind(this).For(v => v.GangQuantity).To(vm => vm.GangQuantity);
			bindingSet.Bind(this).For(v => v.IsVertical).To(vm => vm.IsVertical);
			bindingSet.Bind(this).For(v => v.IsObsolete).To(vm => vm.IsObsolete);

			bindingSet.Apply();
		}

		private void ItemView_Drag(object sender, View.DragEventArgs e)
		{
			var action = e.Event.Action;

			switch (action)
			{
				case DragAction.Started:
					// Handling Started keeps this view receiving the later events of the same
					// drag, including Entered.
					e.Handled = true;
					break;
				case DragAction.Entered:
					if (!_isDraggedViewInBounds)
					{
						_isDraggedViewInBounds = true;

						var item = DataContext as PlateItemViewModel;

						// NoPosition means the holder is not currently bound to an adapter row, so
						// there is no index to report.
						if (item != null && AdapterPosition != RecyclerView.NoPosition)
						{
							item.OnDragChangedCommand.Execute(new DragGangItemViewModel()
							{
								DraggingRowIndex = AdapterPosition
							});
						}
					}
					break;
				case DragAction.Exited:
					_isDraggedViewInBounds = false;
					break;
				case DragAction.Ended:
					_isDraggedViewInBounds = false;
					break;
				case DragAction.Drop:
					e.Handled = false;
					break;
			}
		}

		private string GetQuantityOneSvgContent()
		{
			return GetSvgContent(ref _quantityOneSvgContent, "RectangleQuantityOne");
		}

		private string GetVerticalSvgContent()
		{
			return GetSvgContent(ref _verticalSvgContent, "RectangleQuantityVertical");
		}

		private string GetHorizontalSvgContent()
		{
			return GetSvgContent(ref _horizontalSvgContent, "RectangleQuantityHorizontal");
		}

		/// <summary>
		/// Caches through the ref field. The first call reads the whole stream into it, and later
		/// calls return the stored text. Any failure is swallowed and leaves the field null, so the
		/// next call tries loading again.
		/// </summary>
		private string GetSvgContent(ref string svgContent, string svgPath)
		{
			if (svgContent != null)
			{
				return svgContent;
			}

			try
			{
				using (Stream svgStream = MvvmCross.Mvx.IoCProvider.Resolve<IImageFileService>().GetSvgStream(svgPath))
				{
					using (StreamReader svgReader = new StreamReader(svgStream))
					{
						svgContent = svgReader.ReadToEnd();
					}
				}
			}
			catch
			{
				//do nothing
			}

			return svgContent;
		}
	}
}
