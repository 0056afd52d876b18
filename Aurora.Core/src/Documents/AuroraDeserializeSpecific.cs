/*
 * Restores the product-specific part of a saved document from a property-list dictionary.
 * LoadInitial is the entry point. It rejects documents newer than the application and resolves
 * each bracket cache key to a file through the document's cache manager. It then checks those
 * files against the raw-format permission and hands them, sorted by exposure and with the HDR
 * settings read from the same dictionary, to the document to merge. ErrorInfo is cleared on every
 * LoadInitial call and is set only when a raw file is refused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Core.MiplModels;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using PListNet.Nodes;
using Prism.Events;
using Common.Infrastructure.Events;
using System.Linq;

namespace Aurora.Core.Documents
{
    class AuroraDeserializeSpecific : Common.Core.Interfaces.IDeserializeSpecific
    {
        readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Holds the file extension that made validation fail, with its original letter case, or an
        /// empty string after a successful LoadInitial.
        /// </summary>
        public string ErrorInfo { get; private set; }


        public AuroraDeserializeSpecific()
        {
            _eventAggregator = Common.Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
        }

        /// <summary>
        /// Returns null instead of throwing when loading fails, after showing the exception message
        /// to the user in a message box.
        /// </summary>
        public MiplImage LoadImage(string fileName)
        {
            MiplImage miplImage = null;
            var imageLoader = new ImageLoader(fileName,
                true,
                false,
                false)
            { };

            try
            {
                imageLoader.LoadImage();

                miplImage = imageLoader.Image;
            }
            catch (System.Exception error)
            {
                System.Windows.MessageBox.Show(error.Message);
            }
            return miplImage;
        }

        public DocumentErrorsEnum LoadInitial(DictionaryNode node, IImageDocument document)
        {
            // Cleared first so an extension left over from an earlier failed load is not reported
            // for this document.
            ErrorInfo = string.Empty;
            var isVersionCorrect = ValidateDocumentVersion(document.DocumentInfo.DocumentVersion);

            // The version check yields only None or IncorrectFormat, so only a too-new document
            // stops loading here.
            if (isVersionCorrect == DocumentErrorsEnum.IncorrectFormat)
            {
                return isVersionCorrect;
            }

            var doc = document as AuroraImageDocument;
            // The keys read here must match the ones AuroraSerializeSpecific.AdditionData writes;
            // a missing bracket array means nothing can be merged.
            var imagePathsArrayNode = PListParseHelper.GetArrayNode(node, "kMPBracketsPaths");

            if (imagePathsArrayNode == null)
            {
                return DocumentErrorsEnum.NoFiles;
            }

            var imagePaths = PListParseHelper.GetListStringNode(imagePathsArrayNode);
            var paths = new List<string>();
            var bracketsPaths = new List<KeyValuePair<string, string>>();

            foreach (var imagePath in imagePaths)
            {
                // Stored entries are cache keys, not file paths; each pair keeps the key for
                // re-saving and the resolved file name for display.
                var path = document.CacheManager.GetPathFileByKey(imagePath);

                paths.Add(path);
                bracketsPaths.Add(new KeyValuePair<string, string>(imagePath, Path.GetFileName(path)));
            }

            // The sorted list feeds the merge, while the document keeps the list in stored order.
            var sortPaths = HdrWrapper.SortPathsByEV(paths);

            ((AuroraImageDocument)document).ImagePathsToLoad = paths.ToArray();
            ((AuroraImageDocument)document).BracketsPaths = bracketsPaths;

            // Runs after the document already holds the paths, so a refused raw file still leaves
            // them set on the document.
            var error = ValidateFiles(paths);

            if (error != DocumentErrorsEnum.None)
            {
                return error;
            }

            // The layer is renamed only when the merge succeeds; at this point error is always
            // None, so that is what gets returned either way.
            if (doc.LoadImageFromDocument(sortPaths, CreateMiplSettings(node)))
            {
                SetFirstLayerName(node, document);
            }

            return error;
        }

        public Filters DeserializeFilterIdentifier(string filterIdentifier)
        {
            var filterType = FilterNamesCollection.ToFilterNamesEnum(filterIdentifier);
            
            // Old mask identifiers load as the modern mask; AuroraSerializeSpecific maps it back,
            // so saving and reloading round-trips.
            if (filterType == Filters.SceMask)
            {         
                return Filters.SceModernMask;
            }

            return filterType;
        }

        private void SetFirstLayerName(DictionaryNode node, IImageDocument document)
        {
            // Takes the second entry of the layer list as the layer to rename.
            var layer = document.LayersManager.Layers.ToList()[1];

            if (layer == null)
            {
                return;
            }

            // The layer gets only the file-name part of the stored original path, e.g.
            // "C:\shots\a.jpg" becomes "a.jpg".
            var name = PListParseHelper.GetValueStringNode(node, "MPOriginalImagePath");

            document.LayersManager.SetLayerName(layer.ID, Path.GetFileName(name));
        }

        private HDRSettingWrapper CreateMiplSettings(DictionaryNode node)
        {
            var hdrSettings = new HDRSettingWrapper();
            var hdrSettingsNode = Common.Infrastructure.Common.PListParseHelper.GetDictionaryNode(node, "kMPAurDocumentHDRSettingsKey");

            // Without the settings dictionary the merge runs with HDRSettingWrapper's default
            // values.
            if (hdrSettingsNode == null)
            {
                return hdrSettings;
            }

            hdrSettings.Alignment = PListParseHelper.GetValueBooleanNode(hdrSettingsNode, "_alignment");
            // Cancel is not stored in the document, so a loaded merge always starts uncancelled.
            hdrSettings.Cancel = false;
            hdrSettings.ChromaticAberrations = PListParseHelper.GetValueBooleanNode(hdrSettingsNode, "_chromaticAbberationReduction");
            hdrSettings.Deghost = PListParseHelper.GetValueBooleanNode(hdrSettingsNode, "_ghostReduction");
            // Integers are stored as long in the property list and narrowed to int here.
            hdrSettings.DeghostAmount = (int)PListParseHelper.GetValueLongNode(hdrSettingsNode, "_ghostAmount");
            hdrSettings.DeghostReferenceImageIndex = (int)PListParseHelper.GetValueLongNode(hdrSettingsNode, "_ghostRefImageIdx");
            hdrSettings.Denoise = PListParseHelper.GetValueBooleanNode(hdrSettingsNode, "_colorDenoise");
            hdrSettings.SingleImageHDR = PListParseHelper.GetValueBooleanNode(hdrSettingsNode, "_singleImageToneMapping");

            return hdrSettings;
        }

        private DocumentErrorsEnum ValidateFiles(List<String> files)
        {
            // An empty list is reported as NoFiles, the same code used when the bracket array
            // itself is missing.
            if (files.Count == 0)
            {
                return DocumentErrorsEnum.NoFiles;
            }

            foreach (var file in files)
            {
                // Stops at the first refused file, so ErrorInfo names only that file's extension.
                if (!ValidateRaw(file))
                {
                    return DocumentErrorsEnum.FileLoadFailed;
                }
            }

            return DocumentErrorsEnum.None;
        }

        private bool ValidateRaw(string pathToFile)
        {
            var extension = Path.GetExtension(pathToFile);

            // With the permission enabled every file passes; without it only raw extensions fail,
            // and the comparison is made on the lower-cased extension.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.AdobeLicense))
            {
                if (ImageFileTypes.IsRawExtension(extension?.ToLower()))
                {
                    ErrorInfo = extension;
                    return false;
                }
            }           

            return true;
        }

        private DocumentErrorsEnum ValidateDocumentVersion(string version)
        {
            var error = DocumentErrorsEnum.None;
            var documentVersion = 0f;
            // Commas become dots and parsing uses the invariant culture, so "1,5" and "1.5" both
            // read as 1.5.
            var parseSuccess = float.TryParse(version.Replace(',', '.'),
                                     NumberStyles.Any,
                                     CultureInfo.InvariantCulture,
                                     out documentVersion);


            // An unparseable version is treated as acceptable; a parsed one fails only when newer
            // than the application's, e.g. 1.5 against an application version of 1.4.
            if (parseSuccess)
            {
                var currentDocumentVersion = ApplicationHelper.Instance.DocumentVersion;

                if (currentDocumentVersion < documentVersion)
                {
                    error = DocumentErrorsEnum.IncorrectFormat;
                }
            }


            return error;
        }
    }
}
