/*
 * The crop tool, the tool of the Crop module (Tools > Crop, the toolbar's crop toggle). The image
 * view draws a frame on the image as a rectangle is dragged; a new drag replaces it, and
 * ResetCropControl takes it away. Applying (CropDone, or CropExecuteEvent with true from the
 * console) crops the document's image to the frame through its crop service, which makes the crop
 * one history step, and leaves the tool; without a frame it only leaves. Cancelling
 * (CropExecuteEvent with false) and any other way out of the tool leave the image as it was.
 */
using Common.Core.Interfaces;
using Common.GLImageView.ViewModels;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Mediators.Abstract;
using MiplWrapper;
using Prism.Events;

namespace Common.GLImageView.Models
{
	public class CropModule : ToolModule
	{
		#region Constructors

		/// <summary>
		/// The image view hands the corners over in image coordinates and does not pan while the
		/// frame is drawn.
		/// </summary>
		public CropModule()
			: base(NavigationToViewEnum.Crop)
		{
			ViewModel = new CropViewModel();

			RegisterControlSettings(new ControlSettings
			{
				ControlType = NavigationToViewEnum.DrawingRectangle,
				CoordinateSystem = CoordinateSystemEnum.Image,
				StartDraw = ViewModel.StartDraw,
				Drawing = ViewModel.Drawing,
				IsCanCompare = false,
				IsCanQuickCompare = true,
			});

			ModesCommandManager modesCommands = ModesCommands;
			if (modesCommands != null)
			{
				modesCommands.CropDone.ActionExecute = Apply;
				modesCommands.CropDone.FunctionCanExecute = CanDone;
				modesCommands.ResetCropControl.ActionExecute = ViewModel.Reset;
				modesCommands.ResetCropControl.FunctionCanExecute = CanDone;
			}

			_eventAggregator.GetEvent<CropExecuteEvent>().Subscribe(OnCropExecute, ThreadOption.UIThread);
		}

		#endregion

		#region Properties

		public CropViewModel ViewModel { get; }

		#endregion

		#region Protected methods

		protected override void OnEnter()
		{
			ViewModel.LoadModel(Document?.ImageStorage?.ImageState);
		}

		/// <summary>
		/// The frame goes; the image keeps the crop it had.
		/// </summary>
		protected override void OnLeave()
		{
			ViewModel.UnloadModel();
		}

		#endregion

		#region Private methods

		private void Apply()
		{
			if (!IsActive)
			{
				return;
			}

			IImageStorage imageStorage = Document?.ImageStorage;
			ICropAdjustment cropAdjustment = imageStorage == null
				? null
				: ViewModel.GetCropAdjustment(imageStorage.CropAdjustment, imageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.Top);
			if (cropAdjustment != null)
			{
				Document.CropService.CropImage(cropAdjustment);
			}

			Done();
		}

		private void OnCropExecute(bool isApply)
		{
			if (isApply)
			{
				Apply();
			}
			else
			{
				Done();
			}
		}

		#endregion
	}
}
