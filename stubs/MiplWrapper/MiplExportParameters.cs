/*
 * Stand-in for the image engine's export settings (MiplWrapper): a property bag the program fills
 * and the engine's export reads.
 */
namespace MiplWrapper
{
    public class MiplExportParameters
    {
        public ExportFileTypeEnum Ext { get; set; }

        public string FileName { get; set; }

        public string OriginalFileName { get; set; }

        public bool IsPluginMode { get; set; }

        public double Quality { get; set; }

        public int Resolution { get; set; }

        public ResolutionUnitsEnum ResolutionUnits { get; set; }

        public int ColorDepth { get; set; }

        public ColorProfileEnum Profile { get; set; }

        public ExportCompressionTypeEnum Compression { get; set; }

        public int RotateAngle { get; set; }

        public bool FlipVertical { get; set; }

        public bool FlipHorizontal { get; set; }
    }
}
