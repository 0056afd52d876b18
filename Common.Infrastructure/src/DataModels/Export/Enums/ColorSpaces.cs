/*
 * Export color space choices, serializable with the saved export settings.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums {
    [Serializable]
    public enum ColorSpaces {
        sRGB,
        AdobeRGB,
        ProPhotoRGB
    }
}
