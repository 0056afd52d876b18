/*
 * Converts crop angles and positions between the editor and the saved document: angles switch
 * between degrees and radians with the sign flipped, and Y is turned to count from the image
 * bottom.
 */
using System;
using System.Windows;

namespace Common.Infrastructure.Common.Document
{
    public static class CropDataConverter
    {
        public static double AngleConvertToDocument(double angle)
        {
            // For example, -30° gives π/6, 30° gives 2π - π/6 ≈ 5.76, and 0° gives 2π.
            double newCropAngle = -angle;
            if (newCropAngle > 0)
            {
                return Math.PI * newCropAngle / 180;
            }
            return Math.PI * 2 + Math.PI * newCropAngle / 180;
        }

        public static double AngleConvertFromDocument(double angle)
        {
            // Angles above π/2 read back as 360 minus degrees and others as negative degrees, so
            // 5.76 gives 30 and π/6 gives -30.
            if (angle > Math.PI / 2)
            {
                return 360.0 - angle * 180 / Math.PI;
            }
            return -angle * 180 / Math.PI;
        }

        public static System.Drawing.Point CropLocationToDocument(double angle, System.Drawing.Point cropLocation, System.Drawing.Size imageSize, System.Drawing.Size cropSize)
        {
            // The document stores the crop's bottom edge measured from the image bottom: image
            // height 1000, Y 100 and crop height 200 give 700, and CropLocationFromDocument turns
            // 700 back into 100.
            return new System.Drawing.Point
            {
                X = cropLocation.X,
                Y = TurnAxles(imageSize, cropLocation.Y + cropSize.Height)
            };
        }

        public static System.Drawing.Point CropLocationFromDocument(double angle, System.Drawing.Point cropLocation, System.Drawing.Size imageSize, System.Drawing.Size cropSize)
        {
            return new System.Drawing.Point
            {
                X = cropLocation.X,
                Y = TurnAxles(imageSize, cropLocation.Y) - cropSize.Height
            };
        }

        public static System.Drawing.Point GetCenterCrop(System.Drawing.Size cropSize, System.Drawing.Point cropLocation)
        {
            return new System.Drawing.Point { X = cropLocation.X + cropSize.Width / 2, Y = cropLocation.Y + cropSize.Height / 2 };
        }

        private static int TurnAxles(System.Drawing.Size imageSize, int height)
        {
            return imageSize.Height - height;
        }
    }
}
