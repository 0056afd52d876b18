/*
 * Collects the inputs for adding an image layer: the image, layer name, file name and the id of
 * the layer to insert after. Optional settings are also held here: mapping mode, an explicit id,
 * crop inversion and ignoring rotation. Each constructor chains to the first one and sets one
 * extra option.
 */
using MiplWrapper;

namespace Common.Core.DataModels.Parameters
{
    public class AddImageLayerParameters
    {
        public MiplImage MiplImage { get; set; }
        /// <summary>
        /// Internal members can be read only inside this assembly. MiplImage and Id stay public.
        /// </summary>
        internal string LayerName { get; set; }
        internal string FileName { get; set; }
        internal uint LayerAfterId { get; set; }
        /// <summary>
        /// The default is Blend, and only the mapping-mode constructor changes it.
        /// </summary>
        internal ImageMappingModes ImageMappingMode { get; set; } = ImageMappingModes.Blend;
        /// <summary>
        /// This stays null unless the id constructor is used.
        /// </summary>
        public uint? Id { get; set; }
        internal bool DoInvertCrop { get; set; }
        internal bool IgnoreRotation { get; set; }

        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID, bool ignoreRotation = false)
        {
            MiplImage = image;
            LayerName = layerName;
            FileName = fileName;
            LayerAfterId = afterLayerID;
            IgnoreRotation = ignoreRotation;
        }

        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID,
            ImageMappingModes imagemappingMode, bool ignoreRotation = false) :
            this(image, layerName, fileName, afterLayerID, ignoreRotation)
        {
            this.ImageMappingMode = imagemappingMode;
        }

        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID, uint id)
            : this(image, layerName, fileName, afterLayerID, false)
        {
            Id = id;
        }

        /// <summary>
        /// A call with five arguments whose last is a bool binds to the first constructor as
        /// ignoreRotation, because that match needs no default value. To set doInvertCrop, pass a
        /// sixth argument.
        /// </summary>
        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID,
            bool doInvertCrop, bool ignoreRotation = false)
            : this(image, layerName, fileName, afterLayerID, ignoreRotation)
        {
            DoInvertCrop = doInvertCrop;
        }
    }
}
