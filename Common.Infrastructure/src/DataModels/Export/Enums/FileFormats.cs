/*
 * Export file formats numbered from 0; serialized values follow this order.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums {
    [Serializable]
    public enum FileFormats {
        /// <summary>
        /// JPEG format
        /// </summary>
        JPEG,

        JPEG_2000,

        PNG,

        /// <summary>
        /// TIFF format
        /// </summary>
        TIFF,

        PSD,

        PDF,

        Heif,

        Bmp,

        // Other names the exporter uses for the formats above.
        Jpeg = JPEG,
        Png = PNG,
        Tiff = TIFF,
        PsdWithLayers = PSD,
    }
}
