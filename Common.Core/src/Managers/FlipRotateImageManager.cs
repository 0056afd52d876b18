/*
 * Keeps a single FlipRotateInfo instance that the image storage also holds. Rotate and flip calls
 * change that instance in place. Changing it does not resize the image or notify the UI: callers
 * must call UpdateImageSize and RaiseUIUpdate themselves, usually in that order.
 */
using Common.Core.Controllers;
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Managers
{
    public class FlipRotateImageManager
    {
        private FlipRotateInfo _flipRotateInfo;
        private IImageStorage _imageStorage;
        private UIController _uiController;

        public FlipRotateInfo FlipRotateInfo
        {
            get
            {
                return _flipRotateInfo;
            }
        }

        public FlipRotateImageManager(IImageStorage imageStorage, UIController uiController)
        {
            _flipRotateInfo = new FlipRotateInfo();
            _imageStorage = imageStorage;
            // The storage gets the same instance, so later in-place changes are visible to it
            // without any reassignment.
            _imageStorage.FlipRotateInfo = _flipRotateInfo;
            _uiController = uiController;
        }

        public void RotateCW()
        {
            _flipRotateInfo.RotateImageCW();
        }

        public void RotateCCW()
        {
            _flipRotateInfo.RotateImageCCW();
        }

        public void UpdateImageSize()
        {
            _imageStorage.UpdateImageSize(_flipRotateInfo);
        }

        public void FlipVertical()
        {
            _flipRotateInfo.FlipImageVertical();
        }

        public void FlipHorizontal()
        {
            _flipRotateInfo.FlipImageHorizontal();
        }

        /// <summary>
        /// Both overloads copy values into the existing instance; the field is never reassigned, so
        /// the storage's reference stays current.
        /// </summary>
        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            _flipRotateInfo.SetFlipRotateInfo(flipRotateInfo);
        }

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            _flipRotateInfo.SetFlipRotateInfo(imageOrientation);
        }

        /// <summary>
        /// The preset previews are refreshed before listeners receive the changed flip and rotate
        /// state.
        /// </summary>
        public void RaiseUIUpdate()
        {
            _uiController.UpdatePresetsPreview();
            _uiController.RaiseFlipRotateChanged(_flipRotateInfo);
        }
    }
}
