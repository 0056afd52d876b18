/*
 * An immutable value holding a rotation angle and two flip flags, which it turns into an image
 * orientation by passing all three to FlipRotateInfo.GetImageOrientation.
 */
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Infrastructure.DataModels
{
    public struct FlipRotateInfoDiff
    {
        public RotationAngle Angle
        {
            get; private set;
        }

        public bool FlipVertical
        {
            get;
            private set;
        }

        public bool FlipHorizontal
        {
            get;
            private set;
        }

        public FlipRotateInfoDiff(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
        }

        /// <summary>
        /// The result depends only on these three values; a default-constructed instance passes the
        /// zero value of RotationAngle and no flips.
        /// </summary>
        public ImageOrientationEnum GetImageOrientation()
        {
            return FlipRotateInfo.GetImageOrientation(Angle, FlipVertical, FlipHorizontal);
        }
    }
}
