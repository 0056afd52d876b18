/*
 * Bundles a document error code with flags telling whether orientation or crop changed.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Models.HistoryStep {
    public struct DeserializeLayersResult {
        public DocumentErrorsEnum DocumentErrors { get; set; }
        public bool OrientationChanged { get; set; }
        public bool CropChanged { get; set; }
    }
}
