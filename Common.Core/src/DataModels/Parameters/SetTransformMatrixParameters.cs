using System.Drawing;
using System.Windows.Media;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Describes a transform request for one layer: its matrix, the canvas size, and flags for
    /// document origin, crop appending and original-layer status. Only code in this assembly can
    /// set these values.
    /// </summary>
    public class SetTransformMatrixParameters
    {
        public uint LayerID { get; internal set; }
        public Matrix Matrix { get; internal set; }
        public bool TransformFromDoc { get; internal set; }
        /// <summary>
        /// This is the only property with a default other than its type's, since crop transform
        /// appending starts at true.
        /// </summary>
        public bool AppendCropTransform { get; internal set; } = true;
        public bool IsOriginalLayer { get; internal set; }
        public Size PreferredCanvasSize { get; internal set; }
    }
}
