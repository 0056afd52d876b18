/*
 * Loads a filter catalogue from a property list. Every filter definition is parsed into an
 * AdjustmentLayerInfo, with its sublayers and effect parameters, and the category list then groups
 * those filters by identifier. Load must run before any lookup, because it fills both CategoryInfo
 * and AllLayerInfos, and the lookup methods only read AllLayerInfos. Parsing failures are shown to
 * the user in a message box and leave partial results rather than throwing. As a side effect, each
 * parsed filter's expanded parameter data is registered with FilterExpandedCollection.
 */
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Core.Storages;
using Common.Core.DataModels;
using Common.Localizer.Helpers;

namespace Common.Core.Models.Filters
{
    public class FiltersInfo
    {
        /// <summary>
        /// Set only by Load, so it is null until Load has run.
        /// </summary>
        public List<CategoryInfo> CategoryInfo { get; private set; }
        /// <summary>
        /// Flat list read by the lookups. GetCategoriesInfo appends to it and nothing here clears
        /// it, so each Load call adds to what is already there.
        /// </summary>
        public List<AdjustmentLayerInfo> AllLayerInfos { get; private set; } = new List<AdjustmentLayerInfo>();

        /// <summary>
        /// Static, so the flag from the latest Load is shared by every instance; GetCategoriesInfo
        /// reads it during that same Load call.
        /// </summary>
        private static bool _isAddAllFilters;

        public void Load(Stream stream, string pathToImageDirectory = null, bool isAddAllFilters = true)
        {
            _isAddAllFilters = isAddAllFilters;
            // The root is expected to be a dictionary; the as cast turns any other root type into
            // null.
            var rootNode = PList.Load(stream) as DictionaryNode;
            CategoryInfo = GetCategoriesInfo(rootNode, pathToImageDirectory);
        }

        /// <summary>
        /// Searches only the top-level entries, by exact match on Identifier, and returns null when
        /// none matches.
        /// </summary>
        public AdjustmentLayerInfo GetAdjustmentLayerInfoByFilterName(string filterName)
        {
            var result = AllLayerInfos.FirstOrDefault(y => y.Identifier == filterName);
            return result;
        }

        /// <summary>
        /// Searches three levels: each top-level entry, its children, and their children. Top-level
        /// entries are checked in parallel. A match sets result and calls Stop, and the repeated
        /// IsStopped checks let the other iterations give up early. Returns null when nothing
        /// matches.
        /// </summary>
        public AdjustmentLayerInfo GetAdjustmentLayerInfo(string filterIdentifier)
        {
            AdjustmentLayerInfo result = null;

            Parallel.For(0, AllLayerInfos.Count, (int f, ParallelLoopState state) =>
            {
                if (state.IsStopped)
                {
                    return;
                }
                if (AllLayerInfos[f].Identifier == filterIdentifier)
                {
                    result = AllLayerInfos[f];
                    state.Stop();
                }
                var fLayer = AllLayerInfos[f].Child;
                if (fLayer != null)
                {
                    for (var c = 0; c < fLayer.Count; c++)
                    {
                        if (state.IsStopped)
                        {
                            return;
                        }
                        if (fLayer[c] == null)
                        {
                            continue;
                        }
                        if (fLayer[c].Identifier == filterIdentifier)
                        {
                            result = fLayer[c];
                            state.Stop();
                            break;
                        }
                        if (state.IsStopped)
                        {
                            return;
                        }
                        if (fLayer[c].Child != null)
                        {
                            if (state.IsStopped)
                            {
                                return;
                            }
                            var childInfo = fLayer[c].Child.FirstOrDefault(x => x != null && x.Identifier == filterIdentifier);
                            if (childInfo != null)
                            {
                                result = childInfo;
                                state.Stop();
                                break;
                            }
                        }
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Builds the category list in file order. Each category names filter identifiers, and each
        /// name is matched against the parsed filters; a match is added to the category, and names
        /// with no parsed filter are dropped silently. With isAddAllFilters false, AllLayerInfos
        /// gets each filter from a category that is not hidden for the add-filters panel, once.
        /// With it true, every parsed filter is appended after the loop instead.
        /// </summary>
        private List<CategoryInfo> GetCategoriesInfo(DictionaryNode rootNode, string pathToImageDirectory)
        {
            var result = new List<CategoryInfo>();
            var layerInfos = GetAdjustmentLayers(rootNode, pathToImageDirectory);

            try
            {
                var cats = PListParseHelper.GetArrayNode(rootNode, "Categories");
                // A category element that is not a dictionary throws on this cast; the catch below
                // then keeps the categories already built.
                foreach (DictionaryNode catNode in cats)
                {
                    var catName = PListParseHelper.GetValueStringNode(catNode, "Name");
                    // These two categories are left out of the result entirely.
                    if (catName == "Develop" || catName == "Luminar 2019")
                    {
                        continue;
                    }
                    catName = catName.Translate();
                    var hideCat = PListParseHelper.GetValueBooleanNode(catNode, "HiddenForAddFiltersPanel");
                    var newCat = new List<AdjustmentLayerInfo>();
                    var newCatInfo = new CategoryInfo(catName, hideCat, newCat);
                    var layerNodes = PListParseHelper.GetArrayNode(catNode, "AdjustmentLayers");
                    foreach (StringNode layer in layerNodes)
                    {
                        foreach (var layerInfo in layerInfos)
                        {
                            if (layerInfo.Identifier == layer.Value)
                            {
                                newCatInfo.AdjustmentLayersInfo.Add(layerInfo);
                                // Example: with isAddAllFilters false, a filter listed in two
                                // visible categories is added to AllLayerInfos only once, because
                                // Contains is true the second time.
                                if (_isAddAllFilters || hideCat || AllLayerInfos.Contains(layerInfo))
                                {
                                    break;
                                }
                                AllLayerInfos.Add(layerInfo);
                                break;
                            }
                        }
                    }
                    result.Add(newCatInfo);
                }
                if (_isAddAllFilters)
                {
                    foreach (var layerInfo in layerInfos)
                    {
                        AllLayerInfos.Add(layerInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error parsing EffectsInfo.plist. Error: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Parses every entry of the AdjustmentLayers dictionary and skips entries for which
        /// GetAdjustmentLayer returns null. An exception stops the loop, but the filters parsed so
        /// far are still returned.
        /// </summary>
        private List<AdjustmentLayerInfo> GetAdjustmentLayers(DictionaryNode rootNode, string pathToImageDirectory)
        {
            var result = new List<AdjustmentLayerInfo>();
            try
            {
                var layers = PListParseHelper.GetDictionaryNode(rootNode, "AdjustmentLayers");
                foreach (var layer in layers)
                {
                    var dict = layer.Value as DictionaryNode;
                    var offerFilter = GetAdjustmentLayer(dict, pathToImageDirectory);
                    if (offerFilter != null)
                    {
                        result.Add(offerFilter);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error parsing EffectsInfo.plist. Error: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the identifier maps to Filters.None, or when parsing the parameters or
        /// sublayers throws; in the second case it also shows a message naming the identifier.
        /// </summary>
        private AdjustmentLayerInfo GetAdjustmentLayer(DictionaryNode layerNode, string pathToImageDirectory)
        {
            string infoImageName = PListParseHelper.GetValueStringNode(layerNode, "InfoImageName");
            string infoDescription = PListParseHelper.GetValueStringNode(layerNode, "InfoDescription");
            infoDescription = infoDescription.Translate();
            string identifier = PListParseHelper.GetValueStringNode(layerNode, "Identifier");
            string name = PListParseHelper.GetValueStringNode(layerNode, "Name");
            name = name.Translate();
            string nameRaw = PListParseHelper.GetValueStringNode(layerNode, "NameRAW");
            nameRaw = nameRaw.Translate();
            string beforeImageName = PListParseHelper.GetValueStringNode(layerNode, "InfoImageName");
            Infrastructure.Enums.Filters currentFilterType = FilterNamesCollection.ToFilterNamesEnum(identifier);
            if (currentFilterType == Infrastructure.Enums.Filters.None)
            {
                return null;
            }
            try
            {
                var parsedData = ParseEffectsParameters(layerNode, currentFilterType);
                BitmapSource originalImage = null;
                BitmapSource processedImage = null;
                // Recurses through GetAdjustmentLayer, so sublayers are parsed by the same rules
                // as top-level filters.
                var subLayers = GetSubLayers(layerNode, pathToImageDirectory, currentFilterType);
                if (!string.IsNullOrEmpty(pathToImageDirectory))
                {
                    // The _before and _after images are requested only when an image directory is
                    // given.
                    originalImage = GetResourceImage(beforeImageName, pathToImageDirectory, false);
                    processedImage = GetResourceImage(beforeImageName, pathToImageDirectory, true);
                }
                return new AdjustmentLayerInfo(infoImageName, infoDescription, identifier,
                    name, nameRaw, currentFilterType, originalImage, processedImage,
                    parsedData.EffectDTOList, parsedData.EffectImgDTOList, parsedData.EffectRawDTOList,
                    subLayers);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error parsing " + identifier + ". Error: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, when the layer has no Sublayers array. An element that
        /// GetAdjustmentLayer rejects is added as a null entry.
        /// </summary>
        private List<AdjustmentLayerInfo> GetSubLayers(DictionaryNode layerNode, string pathToImageDirectory, Infrastructure.Enums.Filters filterType)
        {
            var subLayers = PListParseHelper.GetArrayNode(layerNode, "Sublayers");
            List<AdjustmentLayerInfo> subLayersInfo = null;
            if (subLayers != null)
            {
                subLayersInfo = new List<AdjustmentLayerInfo>();
                foreach (var subLayer in subLayers)
                {
                    subLayersInfo.Add(GetAdjustmentLayer(subLayer as DictionaryNode, pathToImageDirectory));
                }
            }
            return subLayersInfo;
        }

        /// <summary>
        /// Builds the resource file name from the image name plus "_before" or "_after" and ".jpg";
        /// for example, "Sky" with isAfterProcessing true gives "Sky_after.jpg". Returns null when
        /// no such resource exists. OnLoad caching reads the whole stream before EndInit returns,
        /// so the image stays usable after the using block disposes the stream. Freeze lets the
        /// image be used from other threads.
        /// </summary>
        private BitmapSource GetResourceImage(string infoImageName, string pathToImageDirectory, bool isAfterProcessing)
        {
            BitmapImage imageToReturn = null;
            var inputType = isAfterProcessing ? "_after" : "_before";
            var imageInputName = infoImageName + inputType + ".jpg";
            using (var imageStreamSource = GetStreamReader(imageInputName, pathToImageDirectory))
            {
                if (imageStreamSource != null)
                {
                    imageToReturn = new BitmapImage();
                    imageToReturn.BeginInit();
                    imageToReturn.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    imageToReturn.StreamSource = imageStreamSource;
                    imageToReturn.CacheOption = BitmapCacheOption.OnLoad;
                    imageToReturn.EndInit();
                    imageToReturn.Freeze();
                }
            }
            return imageToReturn;
        }

        /// <summary>
        /// The resource name is the assembly name, then folder, then file name, with no separator
        /// added. The folder must therefore carry its own leading and trailing dots, as the default
        /// ".Consts.Resources." does. GetManifestResourceStream returns null for an unknown name.
        /// </summary>
        private Stream GetStreamReader(string fileName, string folder = ".Consts.Resources.")
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var path = $"{executingAssembly.GetName().Name}{folder}{fileName}";
            var uriResult = executingAssembly.GetManifestResourceStream(path);
            return uriResult;
        }

        /// <summary>
        /// The parser reads the filter's parameters. Each normal, raw or image variant it finds is
        /// registered with FilterExpandedCollection under the filter type, and then the parser is
        /// returned.
        /// </summary>
        private FilterParserModel ParseEffectsParameters(DictionaryNode filterNode, Infrastructure.Enums.Filters filterType)
        {
            var parser = new FilterParserModel(filterNode, filterType);
            if (parser.ExpandedFilterData != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, parser.ExpandedFilterData, EffectInfoTypeEnum.Normal);
            }
            if (parser.ExpandedFilterDataRaw != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, parser.ExpandedFilterDataRaw, EffectInfoTypeEnum.Raw);
            }
            if (parser.ExpandedFilterDataImg != null)
            {
                FilterExpandedCollection.AddFilterExpandedData(filterType, parser.ExpandedFilterDataImg, EffectInfoTypeEnum.Img);
            }
            return parser;
        }
    }
}
