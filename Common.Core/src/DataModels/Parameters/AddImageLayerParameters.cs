/*
 * Collects the inputs for adding an image layer: the image, layer name, file name and the id of
 * the layer to insert after. Optional settings are also held here: mapping mode, an explicit id,
 * crop inversion, ignoring rotation, and whether the layer comes with its initial filter and a
 * filled mask. Each constructor chains to the first one and sets its extra options.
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
        internal bool IsLayerWithInitialFilter { get; set; }
        /// <summary>
        /// The new layer gets a mask filled to full strength.
        /// </summary>
        internal bool IsNeedMask { get; set; }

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

        /// <summary>
        /// Chosen by the named arguments isLayerWithInitialFilter and isNeedMask, as the erase and
        /// clone-and-stamp layers are added.
        /// </summary>
        public AddImageLayerParameters(MiplImage image, string layerName, string fileName, uint afterLayerID,
            bool isLayerWithInitialFilter, bool isNeedMask = false, bool ignoreRotation = false)
            : this(image, layerName, fileName, afterLayerID, ignoreRotation)
        {
            IsLayerWithInitialFilter = isLayerWithInitialFilter;
            IsNeedMask = isNeedMask;
        }
    }
}
