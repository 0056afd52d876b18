/*
 * Turns a rotation angle and two flip flags into a WPF TransformGroup and applies it to a
 * BitmapSource, returning a frozen TransformedBitmap. Both ApplyFlipRotateTransform overloads
 * build the group the same way: rotation first, then horizontal flip, then vertical flip. Inputs
 * that need no transform return the source unchanged. GetSizeBeforeFlipRotate undoes the
 * width/height swap that a quarter-turn causes.
 */
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Models
{
    public static class FlipRotateHelper
    {
        public static Size GetSizeBeforeFlipRotate(Size size, FlipRotateInfo info)
        {
            // The difference's angle is subtracted from the current angle to get the angle before
            // the last change. If that angle is a multiple of the Angle180 value, the sides keep
            // their places; otherwise width and height are swapped.
            if (((int)info.Angle - (int)info.FlipRotateInfoDifference.Angle) % ((int)RotationAngle.Angle180) == 0)
            {
                return size;
            }

            return new Size(size.Height, size.Width);
        }

        public static BitmapSource ApplyFlipRotateTransform(BitmapSource source, FlipRotateInfoDiff info)
        {
            if (source is null)
            {
                return null;
            }

            var groupTransform = new TransformGroup();
            // A TransformGroup applies its children in order, so the bitmap is rotated before it
            // is mirrored.
            AttachAngleTransform(groupTransform, info.Angle);
            AttachFlipTransform(groupTransform, info.FlipVertical, info.FlipHorizontal);

            return ApplyTransform(source, groupTransform);
        }

        public static BitmapSource ApplyFlipRotateTransform(BitmapSource source, FlipRotateInfo info)
        {
            if (source is null)
            {
                return null;
            }

            var groupTransform = new TransformGroup();
            AttachAngleTransform(groupTransform, info.Angle);
            AttachFlipTransform(groupTransform, info.FlipVertical, info.FlipHorizontal);

            return ApplyTransform(source, groupTransform);
        }

        private static void AttachFlipTransform(TransformGroup groupTransform, bool flipVertical, bool flipHorizontal)
        {
            if (flipHorizontal)
            {
                // A negative X scale mirrors left-to-right; a negative Y scale, below, mirrors
                // top-to-bottom.
                Transform transform = new ScaleTransform(-1, 1);
                groupTransform.Children.Add(transform);
            }

            if (flipVertical)
            {
                Transform transform = new ScaleTransform(1, -1);
                groupTransform.Children.Add(transform);
            }
        }

        private static void AttachAngleTransform(TransformGroup groupTransform, RotationAngle angle)
        {
            Transform transforms = null;
            // Any angle outside the three cases, such as no rotation, adds no child.
            switch (angle)
            {
                case RotationAngle.Angle90:
                    transforms = new RotateTransform(90);
                    break;
                case RotationAngle.Angle180:
                    transforms = new RotateTransform(180);
                    break;
                case RotationAngle.Angle270:
                    transforms = new RotateTransform(270);
                    break;
            }

            if (transforms is not null)
            {
                groupTransform.Children.Add(transforms);
            }
        }

        private static BitmapSource Transform(BitmapSource source, Transform transform)
        {
            return new TransformedBitmap(source, transform);
        }

        private static BitmapSource ApplyTransform(BitmapSource source, TransformGroup transform)
        {
            // With no children the original source is returned as is. Otherwise the new bitmap is
            // frozen, which lets WPF objects on other threads use it.
            if (transform.Children.Count > 0)
            {
                var image = Transform(source, transform);
                image.Freeze();
                return image;
            }

            return source;
        }
    }
}
