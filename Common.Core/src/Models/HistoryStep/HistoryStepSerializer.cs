/*
 * Writes one history step of the document to an XML plist: the active layer index, an optional
 * hidden initial layer, all other layers, and the crop and orientation when they are set. Each
 * layer dictionary embeds its filter tree from SerializeFiltersGroup, and every texture and mask
 * path gathers in CachedFilesNames. SerializeDocumentState builds the tree and can also compute an
 * MD5 StepHash over it. TrySaveSerializedDocumentState writes that tree, and SaveHistoryState runs
 * both in that order. Failures inside the try blocks come back as a null state or a false result.
 */
using System.Drawing;
using PListNet.Nodes;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Enums;
using Common.Core.DataModels.History;
using Common.Core.Extensions;
using System.Security.Cryptography;
using MiplWrapper;
using Common.Core.Helpers;
using PListNet;
using Common.Core.Models.Document;

namespace Common.Core.Models.HistoryStep
{
    public class HistoryStepSerializer
    {
        /// <summary>
        /// Read from the layers manager at the start of each SerializeDocumentState call and
        /// written into every layer and filter dictionary.
        /// </summary>
        private Size _preferredCanvasSize;
        private IImageDocument _document { get; set; }
        /// <summary>
        /// Created only in the constructor, so it keeps growing across saves made with the same
        /// instance.
        /// </summary>
        public List<string> CachedFilesNames { get; private set; }
        /// <summary>
        /// Only saves that ask for a hash update it; otherwise it keeps the previous value, or
        /// null.
        /// </summary>
        public string StepHash { get; private set; }

        public HistoryStepSerializer(IImageDocument document)
        {
            if (document == null) throw new ArgumentNullException("document");

            _document = document;
            CachedFilesNames = new List<string>();
        }

        /// <summary>
        /// Returns false whenever building or writing failed, because a failed build hands a null
        /// state to the save step.
        /// </summary>
        public bool SaveHistoryState(string pathToStateFile, bool doComputeHash = false)
        {
            var serializedDocumentState = SerializeDocumentState(pathToStateFile, doComputeHash);
            return TrySaveSerializedDocumentState(serializedDocumentState);
        }

        public bool DeleteHistoryStep(string pathToStep)
        {
            bool isStepDeleted = false;

            try
            {
                if (File.Exists(pathToStep))
                {
                    File.Delete(pathToStep);
                }

                // Also true when no file existed at the path; false only when File.Delete throws.
                isStepDeleted = true;
            }
            catch (Exception)
            {

            }

            return isStepDeleted;
        }

        internal SerializedDocumentState SerializeDocumentState(string pathToStateFile, bool doComputeHash = false)
        {
            // This call runs before the try, so an exception here reaches the caller.
            _preferredCanvasSize = _document.LayersManager.GetPreferredCanvasSize();
            var serializedDocumentState = default(SerializedDocumentState);

            // Any exception while building, for example from First() on an empty layer list,
            // leaves the returned state null.
            try
            {
                var node = Serialize();
                if (doComputeHash)
                {
                    ComputeNodeHash(node);
                }

                serializedDocumentState = new SerializedDocumentState
                {
                    StateNode = node,
                    PathToStateFile = pathToStateFile
                };
            }
            catch (Exception)
            {
            }

            return serializedDocumentState;
        }

        internal bool TrySaveSerializedDocumentState(SerializedDocumentState state)
        {
            var isStateSaved = false;
            if (state == null)
            {
                return isStateSaved;
            }

            try
            {
                // The old file is deleted first because FileMode.OpenOrCreate does not truncate; a
                // shorter new plist would otherwise leave the trailing bytes of the longer old
                // one.
                if (File.Exists(state.PathToStateFile))
                {
                    File.Delete(state.PathToStateFile);
                }

                using (var stream = File.Open(state.PathToStateFile, FileMode.OpenOrCreate))
                {
                    PList.Save(state.StateNode, stream, PListFormat.Xml);
                }

                isStateSaved = true;
            }
            catch (Exception)
            {
            }

            return isStateSaved;
        }

        private void ComputeNodeHash(DictionaryNode node)
        {
            using (var md5 = MD5Cng.Create())
            {
                md5.Initialize();
                // The hash covers the text form of the whole plist tree, so a change in any layer,
                // filter or crop value changes it; BitConverter.ToString gives hyphen-separated
                // hex pairs such as 0A-FF.
                var passString = node.ToHashString();
                var hash = md5.ComputeHash(CommonHelper.GetBytes(passString));
                StepHash = BitConverter.ToString(hash);
            }
        }

        /// <summary>
        /// Keys are added in this order; the initial layer, crop and orientation keys appear only
        /// when their serializers return non-null.
        /// </summary>
        private DictionaryNode Serialize()
        {
            var plist = new DictionaryNode();
            plist.Add("ActiveLayerIndex", new IntegerNode(GetCurrentLayerPosition()));
            var initialLayerDictionary = SerializeInitialLayer();
            if (initialLayerDictionary != null) plist.Add("InitialLayerDictionary", initialLayerDictionary);
            plist.Add("Layers", SerializeLayers());
            var cropDescription = SerializeCropDescription();
            if (cropDescription != null) plist.Add("CropDescription", cropDescription);
            var orientiation = SerializeImageOrientation();
            if (orientiation != null) plist.Add("kMPHistoryDictionaryOrientationKey", orientiation);
            return plist;
        }

        private int GetCurrentLayerPosition()
        {
            var currentLayer = _document.LayersManager.CurrentLayer;
            var layers = _document.LayersManager.Layers;
            int position = layers.ToList().IndexOf(currentLayer);
            // A hidden first layer is the initial layer and is written apart from Layers, so the
            // index is shifted to match the Layers array. With layers initial, A and B and with B
            // current, IndexOf gives 2 and the saved index is 1.
            if (layers.First().IsHidden)//если есть начальный слой то он нам не нужен
                position--;
            return position;
        }

        private ArrayNode SerializeLayers()
        {
            ArrayNode list = new ArrayNode();
            _document.LayersManager.Layers.ToList().ForEach(layer =>
            {
                // Every hidden layer is skipped here; only a hidden first layer is written
                // elsewhere, as InitialLayerDictionary.
                if(!layer.IsHidden)//начальный слой отдельно
                    list.Add(SerializeLayer(layer));
            });
            return list;
        }

        private DictionaryNode SerializeInitialLayer()
        {
            var layers = _document.LayersManager.Layers;
            var initialLayer = layers.First();
            return initialLayer.IsHidden ? SerializeLayer(initialLayer, true) : null;
        }

        /// <summary>
        /// isInitialLayer only suppresses TexturePath; everything else is written as for a normal
        /// layer.
        /// </summary>
        private DictionaryNode SerializeLayer(ILayer layer, bool isInitialLayer = false)
        {
            bool enabled = true;
            // Only OnlyVisible writes Enabled as false.
            if (layer.LayerEnabled == LayerEnabledEnum.OnlyVisible)
                enabled = false;

            // A new filter serializer per layer, so its CachedFilesNames holds just this layer's
            // filter files when they are merged in.
            var serializeFiltersGroup = new SerializeFiltersGroup(_document, _preferredCanvasSize);
            ArrayNode filterList = serializeFiltersGroup.Serialize(layer.FiltersGroup);
            CachedFilesNames.AddRange(serializeFiltersGroup.CachedFilesNames);

            // TextureScaleMode is always 0 and MaskEnabled always true here; LayerUUID comes from
            // the layer's HistoryId.
            var dictionatyLayer = new DictionaryNode
            {
                { "Amount", new RealNode(layer.Opacity) },
                { "BlendModeIdentifier", new StringNode(layer.BlendMode.ToString()) },
                { "BlendModeModified", new BooleanNode(layer.IsBlendModeChanged) },
                { "EffectsAmount", new RealNode(layer.FiltersAmount) },
                { "Enabled", new BooleanNode(enabled)},
                { "Hidden", new BooleanNode(layer.IsHidden) },
                { "Identifier", new StringNode(layer.State.ToString()) },
                { "MaskEnabled", new BooleanNode(true) },
                { "LayerUUID", new StringNode(layer.HistoryId.ToString())},
                { "Name", new StringNode(layer.Name) },
                { "SubLayersStates", filterList  },
                { "TextureScaleMode", new IntegerNode(0)},
                { "PreferredCanvasSize", new StringNode(string.Format("{{{0}, {1}}}", _preferredCanvasSize.Width, _preferredCanvasSize.Height))},
            };

            var mask = SerializeMask(layer);
            if (mask != null)
                dictionatyLayer.Add("HistoryMaskName", mask);

            // SerializeImage and SerializeHistoryTexture split on IsOriginalTextureModyfied. An
            // untouched texture is written as TexturePath in cache-name form, and a modified one
            // as HistoryTextureName with only its file name. Adjustment layers get neither key.
            var image = SerializeImage(layer);
            if (image != null && !isInitialLayer) 
                dictionatyLayer.Add("TexturePath", image);

            var historyTexture = SerializeHistoryTexture(layer);
            if (historyTexture != null)
                dictionatyLayer.Add("HistoryTextureName", historyTexture);

            // PresetUUID is written only when the filter group has a non-empty Uuid.
            if(!string.IsNullOrEmpty(layer.FiltersGroup.Uuid))
            {
                dictionatyLayer.Add("PresetUUID", new StringNode(layer.FiltersGroup.Uuid));
            }

            

            // A layer with no transform matrix is written as the identity. The m12 and m21 keys
            // take M21 and M12, so the stored matrix is the transpose of the WPF one, while the
            // offsets go to tX and tY.
            var matrix = _document.LayersManager.GetTransformMatrix(layer.ID, true) ?? Matrix.Identity;
            var layerTransform = new DictionaryNode
            {
                {"m11", new RealNode(matrix.M11)},
                {"m12", new RealNode(matrix.M21)},
                {"m21", new RealNode(matrix.M12)},
                {"m22", new RealNode(matrix.M22)},
                {"tX", new RealNode(matrix.OffsetX)},
                {"tY", new RealNode(matrix.OffsetY)}
            };

            dictionatyLayer.Add("Transform", layerTransform);

            return dictionatyLayer;
        }

        private StringNode SerializeMask(ILayer layer)
        {
            if (layer.Mask == null) return null;
            string maskFileName = _document.CacheManager.GetMaskCachedFile(layer.MaskState);
            CachedFilesNames.Add(maskFileName);
            return new StringNode(Path.GetFileName(maskFileName));
        }

        private StringNode SerializeHistoryTexture(ILayer layer)
        {
            if (layer.LayerType == LayerTypeEnum.Adjustment)
                return null;
                
            if (!layer.IsOriginalTextureModyfied) return null;
            string cacheName = layer.CacheNameImageFile;
            CachedFilesNames.Add(cacheName);
            return new StringNode(Path.GetFileName(cacheName));
        }

        private StringNode SerializeImage(ILayer layer)
        {
            if (layer.LayerType == LayerTypeEnum.Adjustment)
                return null;

            if (layer.IsOriginalTextureModyfied) 
                return null;
            CachedFilesNames.Add(layer.CacheNameImageFile);
            return new StringNode(_document.CacheManager.SerializeCacheName(layer.CacheNameImageFile));
        }

        private IntegerNode SerializeImageOrientation()
        {
            ImageOrientationEnum orientation = _document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation();
            // Top is the one orientation that writes no key.
            if (orientation == ImageOrientationEnum.Top)
                return null;

            return new IntegerNode((int)orientation);
        }

        private DictionaryNode SerializeCropDescription()
        {
            var cropAdjustment = _document.ImageStorage.CropAdjustment;
            // No crop adjustment means no CropDescription key.
            if (cropAdjustment == null) return null;

            var imageSize = _document.ImageStorage.ImageInfo.ImageSize;
            // The crop angle and location are converted through CropDataConverter before saving,
            // and the location conversion also uses the image size and crop size.
            var documentAngle = CropDataConverter.AngleConvertToDocument(cropAdjustment.CropAngle);
            var lefttopCropLocation = CropDataConverter.CropLocationToDocument(cropAdjustment.CropAngle, cropAdjustment.CropLocation, imageSize, cropAdjustment.CropSize);
            
            // Aspect ratio and guide type are always written as 0, and the width keys keep the
            // Widht spelling as they stand.
            return new DictionaryNode
            {
                { "aspectRatioHeight", new RealNode(0) },
                { "aspectRatioWidht", new RealNode(0) },
                { "cropRectHeight", new RealNode(cropAdjustment.CropSize.Height) },
                { "cropRectWidht", new RealNode(cropAdjustment.CropSize.Width) },
                { "cropRectX", new RealNode(lefttopCropLocation.X) },
                { "cropRectY", new RealNode(lefttopCropLocation.Y) },
                { "guidesType", new RealNode(0) },
                { "imageSizeHeight", new RealNode( imageSize.Height ) },
                { "imageSizeWidht", new RealNode(imageSize.Width) },
                { "rotation", new RealNode(documentAngle) },
            };
        }
    }
}
