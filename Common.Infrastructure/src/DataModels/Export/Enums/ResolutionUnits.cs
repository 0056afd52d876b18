/*
 * Unit for export resolution: pixels per inch or per centimetre.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums {
    [Serializable]
    public enum ResolutionUnits {
        PixelsPerInch,
        PixelsPerCentimetre,
    }
}
