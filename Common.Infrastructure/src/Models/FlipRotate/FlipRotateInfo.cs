/*
 * The image's orientation as a clockwise quarter-turn angle followed by vertical and horizontal
 * flips, changed in place by the rotate and flip calls. FlipRotateInfoDifference holds the last
 * change in the same form, so masks and previews can be turned by just that change. The
 * orientation maps to and from the eight EXIF orientations.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums.FlipRotate;
using MiplWrapper;

namespace Common.Infrastructure.Models.FlipRotate
{
    public class FlipRotateInfo
    {
        public FlipRotateInfo()
        {
        }

        public FlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            SetFlipRotateInfo(flipRotateInfo);
        }

        public FlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            SetFlipRotateInfo(imageOrientation);
        }

        public RotationAngle Angle { get; private set; }

        public bool FlipVertical { get; private set; }

        public bool FlipHorizontal { get; private set; }

        public FlipRotateInfoDiff FlipRotateInfoDifference { get; private set; }

        public int GetAngleInDegrees() => (int)Angle * 90;

        /// <summary>
        /// Turning a flipped image a quarter turn is the same as turning it and then flipping it
        /// across the other axis, so the two flags swap.
        /// </summary>
        public void RotateImageCW() => Set((RotationAngle)(((int)Angle + 1) % 4), FlipHorizontal, FlipVertical);

        public void RotateImageCCW() => Set((RotationAngle)(((int)Angle + 3) % 4), FlipHorizontal, FlipVertical);

        public void FlipImageVertical() => Set(Angle, !FlipVertical, FlipHorizontal);

        public void FlipImageHorizontal() => Set(Angle, FlipVertical, !FlipHorizontal);

        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo) => Set(flipRotateInfo.Angle, flipRotateInfo.FlipVertical, flipRotateInfo.FlipHorizontal);

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            switch (imageOrientation)
            {
                case ImageOrientationEnum.TopMirrored:
                    Set(RotationAngle.Rotate0, false, true);
                    break;
                case ImageOrientationEnum.Bottom:
                    Set(RotationAngle.Rotate180, false, false);
                    break;
                case ImageOrientationEnum.BottomMirrored:
                    Set(RotationAngle.Rotate0, true, false);
                    break;
                case ImageOrientationEnum.LeftMirrored:
                    Set(RotationAngle.Rotate90, false, true);
                    break;
                case ImageOrientationEnum.Right:
                    Set(RotationAngle.Rotate90, false, false);
                    break;
                case ImageOrientationEnum.RightMirrored:
                    Set(RotationAngle.Rotate270, false, true);
                    break;
                case ImageOrientationEnum.Left:
                    Set(RotationAngle.Rotate270, false, false);
                    break;
                default:
                    Set(RotationAngle.Rotate0, false, false);
                    break;
            }
        }

        public ImageOrientationEnum GetImageOrientation() => GetImageOrientation(Angle, FlipVertical, FlipHorizontal);

        public static ImageOrientationEnum GetImageOrientation(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            // A vertical flip is a horizontal flip and a half turn, so only mirroring is left.
            var quarterTurns = ((int)angle + (flipVertical ? 2 : 0)) % 4;
            var mirrored = flipVertical != flipHorizontal;
            switch (quarterTurns)
            {
                case 1:
                    return mirrored ? ImageOrientationEnum.LeftMirrored : ImageOrientationEnum.Right;
                case 2:
                    return mirrored ? ImageOrientationEnum.BottomMirrored : ImageOrientationEnum.Bottom;
                case 3:
                    return mirrored ? ImageOrientationEnum.RightMirrored : ImageOrientationEnum.Left;
                default:
                    return mirrored ? ImageOrientationEnum.TopMirrored : ImageOrientationEnum.Top;
            }
        }

        private void Set(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            FlipRotateInfoDifference = GetDifference(angle, flipVertical, flipHorizontal);
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
        }

        /// <summary>
        /// The change that, applied after the current orientation, gives the new one: a quarter
        /// turn count and a horizontal flip found from the two orientations' 2x2 matrices.
        /// </summary>
        private FlipRotateInfoDiff GetDifference(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            var from = ToMatrix(Angle, FlipVertical, FlipHorizontal);
            var to = ToMatrix(angle, flipVertical, flipHorizontal);
            // The inverse of an orthogonal matrix is its transpose.
            var d = Multiply(to, new[] { from[0], from[2], from[1], from[3] });
            var mirrored = d[0] * d[3] - d[1] * d[2] < 0;
            // Undo the flip (it is applied last) to leave the rotation alone.
            var rotation = mirrored ? new[] { -d[0], -d[1], d[2], d[3] } : d;
            for (var turns = 0; turns < 4; turns++)
            {
                var r = ToMatrix((RotationAngle)turns, false, false);
                if (r[0] == rotation[0] && r[1] == rotation[1] && r[2] == rotation[2] && r[3] == rotation[3])
                {
                    return new FlipRotateInfoDiff((RotationAngle)turns, false, mirrored);
                }
            }

            return new FlipRotateInfoDiff();
        }

        /// <summary>
        /// Row-major [a, b, c, d] in screen coordinates (y down): a quarter turn clockwise takes
        /// (x, y) to (-y, x), a horizontal flip negates x and a vertical flip negates y.
        /// </summary>
        private static int[] ToMatrix(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            var m = new[] { 1, 0, 0, 1 };
            for (var i = 0; i < (int)angle; i++)
            {
                m = Multiply(new[] { 0, -1, 1, 0 }, m);
            }

            return Multiply(new[] { flipHorizontal ? -1 : 1, 0, 0, flipVertical ? -1 : 1 }, m);
        }

        private static int[] Multiply(int[] a, int[] b) => new[]
        {
            a[0] * b[0] + a[1] * b[2], a[0] * b[1] + a[1] * b[3],
            a[2] * b[0] + a[3] * b[2], a[2] * b[1] + a[3] * b[3]
        };
    }
}
