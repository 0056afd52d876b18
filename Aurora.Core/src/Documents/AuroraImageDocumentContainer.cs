/*
 * Keeps one process-wide holder of the current editing document and drives that document's
 * lifetime. It creates documents from bracketed images, opens and saves project files, and checks
 * source paths before a merge. Each create or open first cleans up the previous document, shows an
 * empty view and a progress indicator, and runs the heavy work on a worker task. It then switches
 * to the editor and publishes NewDocumentCreated, or shows an error. Embedded plist resources for
 * effects and the default workspace are loaded once, when the instance is first created.
 */
using Aurora.UpgradeDialog;
using Common.Core;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Infrastructure.Common;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using MiplWrapper;
using Prism.Events;
using System.Windows;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;
using HDRPathesErrorEnum = MiplWrapper.HDRPathesErrorEnum;

namespace Aurora.Core.Documents
{
    public class AuroraImageDocumentContainer
    {
        #region [Fields]
        private static object syncRoot = new object();
        /// <summary>
        /// Extension written by saves; it must stay declared before the array below, because static
        /// initializers run in text order and the array copies this value.
        /// </summary>
        private static string _documentExtension = ".auh";
        /// <summary>
        /// Extensions accepted for opening; matching compares strings exactly, so an upper-case
        /// extension does not match.
        /// </summary>
        private static string[] _supportedDocExtensions = new string[] { _documentExtension, ".mpaur2" };

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Created in Init; its GetLast methods report on an earlier check made through it.
        /// </summary>
        private HdrWrapper _hdrWrapper;
        #endregion

        #region [Singleton]

        /// <summary>
        /// Loads the resources before creating the first empty document, so CurrentImageDocument is
        /// set once the instance exists, except while one document is being replaced by another.
        /// </summary>
        private AuroraImageDocumentContainer()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
            InitImageDocument();
        }
        private static AuroraImageDocumentContainer _instance;
        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock after creation, and
        /// the inner test stops two threads that both passed the first test from building two
        /// instances.
        /// </summary>
        public static AuroraImageDocumentContainer Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new AuroraImageDocumentContainer();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        #region [Properties]
        public AuroraImageDocument CurrentImageDocument { get; private set; }
        #endregion

        #region [Methods]
        #region [Public]

        /// <summary>
        /// GetHDRPathesError must run first: it produces the message, and GetLastHDRPathesError
        /// then reads the status of that same check. Warnings open the upgrade dialog and any other
        /// error a message box, both on the UI thread through the dispatcher so this can run from a
        /// worker; only Ok returns true.
        /// </summary>
        public bool CheckImagesPath()
        {
            string errorMessage = _hdrWrapper.GetHDRPathesError(CurrentImageDocument.ImagePathsToLoad);
            HDRPathesErrorEnum error = _hdrWrapper.GetLastHDRPathesError();
            switch (error)    
            {
                case HDRPathesErrorEnum.Ok:
                    return true;
                case HDRPathesErrorEnum.Warn:
                case HDRPathesErrorEnum.WarnSetSingleMode:
                    {
                        Application.Current.Dispatcher.Invoke(() => { UpgradeDialog.Dialog.Show(error, errorMessage); });
                        return false;
                    }
                default:
                    {
                        Application.Current.Dispatcher.Invoke(() => { MessageBox.Show(errorMessage); });
                        return false;
                    }
            }
        }

        /// <summary>
        /// More than one source path counts as multiple images. With no document or no paths the
        /// count is null and the comparison is false; 3 paths give true, 1 gives false.
        /// </summary>
        public bool GetIsMultiImages()
        {
            var imagesPath = CurrentImageDocument?.ImagePathsToLoad;
            int? count = imagesPath?.ToList().Count;
            int imageWithoutBrackets = 1;
            return count > imageWithoutBrackets;
        }

        public void LoadNewGroupPreset()
        {
            _eventAggregator.GetEvent<LoadNewGroup>().Publish();
        }

        public string[] GetImagesToLoad()
        {
            return CurrentImageDocument.ImagePathsToLoad;
        }

        public List<KeyValuePair<string, float>> GetImagesWithEV()
        {
            return CurrentImageDocument.ImagePathsWithEV;
        }

        /// <summary>
        /// Removes every occurrence from both path lists and keeps the remaining order; the EV list
        /// is filtered only when the path is in ImagePathsToLoad.
        /// </summary>
        public void RemoveImagePathFromDocument(string imagePath)
        {
            if (CurrentImageDocument.ImagePathsToLoad.Contains(imagePath))
            {
                CurrentImageDocument.ImagePathsToLoad = CurrentImageDocument.ImagePathsToLoad.Where(p => (p != imagePath)).ToArray();
                CurrentImageDocument.ImagePathsWithEV = CurrentImageDocument.ImagePathsWithEV.Where(p => (p.Key != imagePath)).ToList();
            }
        }

        public System.Drawing.Size GetImagesToLoadSize()
        {
            return _hdrWrapper.GetLastImagesSize();
        }

        /// <summary>
        /// The old document is cleaned up before the new one is built, and the merge runs on a
        /// worker task. On a false result the view stays empty, and the progress indicator is
        /// hidden in both cases.
        /// </summary>
        public async void CreateImage(List<KeyValuePair<string, float>> imagePaths, HDRSettingWrapper hdrSettings)
        {
            DeletePreviousDocument();
            CurrentImageDocument = new AuroraImageDocument();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Empty);
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Loading..."), false));
            if (await Task.Run(() => CurrentImageDocument.LoadImage(imagePaths, hdrSettings, true)))
            {
                _eventAggregator.GetEvent<NewDocumentCreated>().Publish(CurrentImageDocument);
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
            }
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        public async Task SaveDocument(string fileName)
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Saving document..."), false));
            // A false result from the document manager shows a message; progress is hidden either
            // way.
            if (!await Task.Run(() => CurrentImageDocument.DocumentManager.SaveDocument(fileName)))
            {
                MessageBox.Show(TranslatorExtension.Translate("Can't save document."));
            }
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        /// <summary>
        /// Starts opening the first file with a supported extension without waiting for it and
        /// returns true; returns false when none matches.
        /// </summary>
        public bool TryOpenDocumentFile(IEnumerable<string> filesPath)
        {
            string fileToLoad = GetLoadingFileDocument(filesPath);
            if (!string.IsNullOrEmpty(fileToLoad))
            {
                LoadDocumentAsync(fileToLoad);
                return true;
            }
            return false;
        }
        public bool GetIsDocumentFileToLoad(IEnumerable<string> files)
        {
            return files.Any(file => _supportedDocExtensions.Contains(Path.GetExtension(file)));
        }

        #endregion [Public]

        #region [Private]

        #region [GetFilterEXtension]

        private string GetLoadingFileDocument(IEnumerable<string> filesPath)
        {
            return filesPath.FirstOrDefault(file => _supportedDocExtensions.Contains(Path.GetExtension(file)));
        }

        public string GetExtensionFilterForOpenFileDialog()
        {
            return ImageFileTypes.GetExtensionFilterForOpenFileDialog(true, _supportedDocExtensions);
        }

        public string GetExtensionFilterForSaveFileDialog()
        {
            return ImageFileTypes.GetExtensionFilterForSaveDocumentDialog(_documentExtension);
        }
        #endregion

        /// <summary>
        /// Follows the same sequence as CreateImage, but on success it navigates before publishing
        /// NewDocumentCreated. On failure the document manager's LastError picks the message: mixed
        /// image sizes open the upgrade dialog in single-image mode, a version mismatch names the
        /// app, and anything else reports a corrupt or unsupported file. The view then returns to
        /// Open, and the unloaded document stays as CurrentImageDocument.
        /// </summary>
        private async void LoadDocumentAsync(string fileName)
        {
            DeletePreviousDocument();
            CurrentImageDocument = new AuroraImageDocument();
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Empty);
            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(TranslatorExtension.Translate("Loading document..."), false));
            if (await Task.Run(() => CurrentImageDocument.DocumentManager.LoadDocument(fileName)))
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Editor);
                _eventAggregator.GetEvent<NewDocumentCreated>().Publish(CurrentImageDocument);
            }
            else
            {
                switch (CurrentImageDocument.DocumentManager.LastError)
                {
                    case DocumentErrorsEnum.MixImageSize:
                        UpgradeDialog.Dialog.Show(HDRPathesErrorEnum.WarnSetSingleMode, CurrentImageDocument.DocumentManager.ErrorInfo);
                        break;
                    case DocumentErrorsEnum.Version:
                        MessageBox.Show(TranslatorExtension.ReplaceAppName(TranslatorExtension.Translate("This file can’t be opened in <AppName>")));
                        break;
                    default:
                        MessageBox.Show(TranslatorExtension.Translate("File corrupted or not support file format."));
                        break;
                }
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Open);
            }
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }
        #endregion [Private]

        #region [Initialization]
        private void InitImageDocument()
        {
            CurrentImageDocument = new AuroraImageDocument();
        }

        /// <summary>
        /// Effects info comes from the default resources folder and the default workspace from the
        /// workspaces folder; both load before any document is created.
        /// </summary>
        private void Init()
        {
            // EffectsInfo.plist
            Stream stream = GetStreamReader("EffectsInfo.plist");
            AppStorages.FiltersInfo.Load(stream);

            // Aur_Default.plist
            stream = GetStreamReader("Aur_Default.plist", ".Resources.BundleWorkspaces.");
            AppStorages.WorkspacesList.Load(stream, false);

            _hdrWrapper = new HdrWrapper();
        }

        /// <summary>
        /// A resource name is the assembly name followed by the folder and the file name, so an
        /// assembly named A gives "A.Resources.EffectsInfo.plist"; GetManifestResourceStream
        /// returns null when no such resource exists.
        /// </summary>
        private Stream GetStreamReader(string fileName, string folder = ".Resources.")
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string effectsInfoResourceName = assembly.GetName().Name + folder + fileName;
            return assembly.GetManifestResourceStream(effectsInfoResourceName);
        }

        /// <summary>
        /// Cleans up and drops the current document, then forces a garbage collection so memory
        /// held by it is reclaimed before the next document is built.
        /// </summary>
        private void DeletePreviousDocument()
        {
            if (CurrentImageDocument == null)
            {
                return;
            }

            CurrentImageDocument.CleanDocument();
            CurrentImageDocument = null;
            System.GC.Collect();
        }
        #endregion [Initialization]

        #endregion [Methods]
    }
}
