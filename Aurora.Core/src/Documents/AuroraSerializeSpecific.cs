/*
 * Writes the product-specific part of a document into a property-list dictionary: the original
 * image path, the bracket cache keys and the HDR settings, under the keys
 * AuroraDeserializeSpecific reads back. While writing the brackets it also collects the full cache
 * paths of their files in CachedFilesNames for the caller.
 */
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using MiplWrapper;
using PListNet.Nodes;
using Prism.Events;
using Common.Infrastructure.Events;
using System.Collections.Generic;
using Common.Core.MiplModels;

namespace Aurora.Core.Documents
{
    public class AuroraSerializeSpecific : Common.Core.Interfaces.ISerializeSpecific
    {
        /// <summary>
        /// Null when the document passed in is not an AuroraImageDocument.
        /// </summary>
        AuroraImageDocument _document;

        /// <summary>
        /// Created once in the constructor and only appended to, so calling AdditionData twice
        /// lists each cached file twice.
        /// </summary>
        public List<string> CachedFilesNames { get; private set; }

        public AuroraSerializeSpecific(IImageDocument document)
        {
            _document = document as AuroraImageDocument;
            Init();
        }

        /// <summary>
        /// The bracket array must be written before the caller reads CachedFilesNames, since that
        /// list is filled only while serializing the brackets.
        /// </summary>
        public void AdditionData(DictionaryNode node)
        {
            node.Add("MPOriginalImagePath", SerializeOriginalImage());
            node.Add("kMPBracketsPaths", SerializeBracketsPaths());
            node.Add("kMPAurDocumentHDRSettingsKey", SerializeHDRSettings(_document.HdrSettings));
        }

        public string SerializeFilterIdentifier(Filters filterType)
        {
            // Modern masks are saved under the old mask identifier, which loading maps back to the
            // modern mask.
            if (filterType == Filters.SceModernMask)
            {
                return FilterNamesCollection.ToString(Filters.SceMask);
            }

            return FilterNamesCollection.ToString(filterType);
        }

        private StringNode SerializeOriginalImage()
        {
            return new StringNode(_document.BracketImagePath);
        }

        private ArrayNode SerializeBracketsPaths()
        {
            var array = new ArrayNode();

            foreach (var path in _document.BracketsPaths)
            {
                // The pair's value is the file name, resolved here to a full cache path, while
                // only the key is written to the document.
                CachedFilesNames.Add(_document.CacheManager.GetFullPathToResource(path.Value));
                array.Add(new StringNode(path.Key));
            }

            return array;
        }

        void Init()
        {
            CachedFilesNames = new List<string>();
        }

        private DictionaryNode SerializeHDRSettings(HDRSettingWrapper hdrSettings)
        {
            var dictionary = new DictionaryNode();
            dictionary.Add("_alignment", new BooleanNode(hdrSettings.Alignment));
            dictionary.Add("_ghostReduction", new BooleanNode(hdrSettings.Deghost));
            dictionary.Add("_chromaticAbberationReduction", new BooleanNode(hdrSettings.ChromaticAberrations));
            // Ghost amount and reference index are written as integers, which loading reads back
            // as long values and narrows to int.
            dictionary.Add("_ghostAmount", new IntegerNode(hdrSettings.DeghostAmount));
            dictionary.Add("_ghostRefImageIdx", new IntegerNode(hdrSettings.DeghostReferenceImageIndex));
            dictionary.Add("_colorDenoise", new BooleanNode(hdrSettings.Denoise));
            dictionary.Add("_singleImageToneMapping", new BooleanNode(hdrSettings.SingleImageHDR));

            return dictionary;
        }
    }
}
