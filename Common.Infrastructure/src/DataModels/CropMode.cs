/*
 * An immutable crop setting that keeps a custom width and height only for Mode_Custom with both
 * values given; in every other case both are NaN.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.DataModels
{
    public class CropMode
    {
        public CropModeEnum Mode { get; }
        public double CustomModeWidth { get; }
        public double CustomModeHeight { get; }

        public CropMode(CropModeEnum mode, double customModeWidth = Double.NaN, double customModeHeight = Double.NaN)
        {
            Mode = mode;
            // NaN is the 'no size' marker, so callers must test with double.IsNaN, since NaN never
            // equals itself; a custom mode given only one size also stores NaN for both.
            if (mode != CropModeEnum.Mode_Custom || Double.IsNaN(customModeWidth) || Double.IsNaN(customModeHeight))
            {
                CustomModeWidth = Double.NaN;
                CustomModeHeight = Double.NaN;
            }
            else
            {
                CustomModeWidth = customModeWidth;
                CustomModeHeight = customModeHeight;
            }
        }
    }
}
