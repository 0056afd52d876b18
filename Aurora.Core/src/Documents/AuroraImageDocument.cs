/*
 * Holds one editing session of merged bracketed exposures. The constructor builds a single image
 * storage, processing manager, cache and history and hands them to every manager and service, so
 * all of them act on the same state. LoadImage merges the source files through HdrImageLoader,
 * reporting each merge phase as a progress event. It then registers the result in the cache and
 * layers and records the saved point in history. The processing manager calls back into
 * RenderStarted and RenderFinished, which route finished results by processing type into the image
 * storage, whose change notifications drive the view. CleanDocument releases the disposable
 * managers before the document is dropped.
 */
using Common.Core.Containers;
using Common.Core.Controllers;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Managers.Layers;
using Common.Core.Models.History;
using Common.Core.Models.Image;
using Common.Core.Processing;
using System.IO;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Logics;
using Common.Core.Services;
using System.Drawing;
using Common.Core;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Reflection;
using Common.Infrastructure.Events.UIEvents;
using Prism.Events;
using Common.Localizer.Helpers;
using Aurora.UpgradeDialog;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Aurora.Core.Documents
{
    /// <summary>
    /// The container creates one instance for each new or opened document. It owns every manager
    /// and service for that session, and the container runs CleanDocument before discarding it.
    /// </summary>
    public class AuroraImageDocument : IImageDocument
    {
        #region [Properties]

        /// <summary>
        /// History index recorded at the last load; GetUnsavedChangesPresent compares the current
        /// history position against it. Before any load it is the empty history's -1.
        /// </summary>
        public int LastSavedHistoryStep { get; set; } = -1;

        public HistoryManager HistoryManager { get; set; }
        public BrushManager BrushManager { get; set; }
        public CloneAndStampManager CloneAndStampManager { get; set; }
        public PresetsManager PresetsManager { get; set; }
        public WorkspacesManager WorkspacesManager { get; set; }
        public PresetsStorage PresetsStorage { get; set; }

        public INumberGeneratorService NumberGeneratorService { get; set; }
        /// <summary>
        /// Source file paths in merge order, set by LoadImage; the container trims this list
        /// together with ImagePathsWithEV when a path is removed.
        /// </summary>
        public string[] ImagePathsToLoad { get; set; }
        /// <summary>
        /// Pairs each source path (key) with the cache identifier returned for it; filled only when
        /// a new document is created.
        /// </summary>
        public List<KeyValuePair<string, string>> BracketsPaths { get; set; }
        /// <summary>
        /// Source paths with their exposure values, copied from the list passed to LoadImage.
        /// </summary>
        public List<KeyValuePair<string, float>> ImagePathsWithEV { get; set; }

        /// <summary>
        /// The main image path.
        /// </summary>
        public string ImagePath { get; private set; }

        public string Name { get; set; }
        /// <summary>
        /// Reports the first source path; on an empty list FirstOrDefault yields a default pair, so
        /// the result is null.
        /// </summary>
        public string BracketImagePath
        {
            get
            {
                return BracketsPaths?.FirstOrDefault().Key;
            }
            set
            {
            }
        }

        public IImageStorage ImageStorage { get; set; }
        public IDeserializeSpecific DeserializeSpecific { get; set; }
        public ISerializeSpecific SerializeSpecific { get; set; }

        public FiltersService FiltersService { get; set; }
        public ILayersService LayersService { get; set; }
        public IMasksService MasksService { get; set; }
        public BrushService BrushService { get; set; }
        public FlipRotateImageService FlipRotateImageService { get; set; }
        public CloneAndStampService CloneAndStampService { get; set; }
        public CropService CropService { get; set; }
        public PickerService PickerService { get; set; }
        public PresetsService PresetsService { get; set; }
        public PickerManager PickerManager { get; set; }
        public HistoryService HistoryService { get; set; }
        public IDocumentInfo DocumentInfo { get; set; }
        public DocumentManager DocumentManager { get; set; }
        public IProcessingManager ProcessingManager { get; set; }
        public ILayersManager LayersManager { get; set; }
        public CropManager CropManager { get; set; }
        public MoveManager MoveManager { get; set; }
        public ExportManager ExportManager { get; set; }
        public MaskManager MaskManager { get; set; }
        public ICacheManager CacheManager { get; set; }
        public FlipRotateImageManager FlipRotateImageManager { get; set; }
        /// <summary>
        /// Merge settings of the last successful LoadImage.
        /// </summary>
        public HDRSettingWrapper HdrSettings { get; set; }
        public WorkspacesService WorkspacesService { get; set; }
        /// <summary>
        /// The controller every manager reports its changes through; panels hook its events.
        /// </summary>
        public UIController UIController { get; private set; }
        #endregion [Properties]

        #region [Fields]
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// RenderID of the last zoom or low-resolution result applied; starts at 0 and is used to
        /// drop low-resolution results that arrive out of order.
        /// </summary>
        private ulong _lastAcceptedLowResZoomRenderId;
        #endregion [Fields]

        #region [Constructor]
        public AuroraImageDocument()
        {
            // Taken before Init because Init hands RenderStarted and RenderFinished, which publish
            // through this aggregator, to the processing manager.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }
        #endregion [Constructor]

        #region [Methods]
        #region [Public]

        #region Load

        /// <summary>
        /// Метод добавляет файл документа. 
        /// </summary>
        public bool LoadImageFromDocument(List<KeyValuePair<string, float>> paths, HDRSettingWrapper hdrSettings)
        {
            // Opening a saved project reuses the merge path with isNewDocument false, so no
            // bracket cache entries and no original history step are added.
            return LoadImage(paths, hdrSettings, false);
        }

        /// <summary>
        /// Метод создает новый документ. 
        /// </summary>
        public bool LoadImage(List<KeyValuePair<string, float>> paths, HDRSettingWrapper hdrSettings, bool isNewDocument)
        {
            bool isLoaded = false;

            try
            {
                // The loader reports merge phases through GetMakeHDRStatus; when it ends without
                // an image the method returns false and leaves the document's paths, name and
                // history untouched.
                var loader = new HdrImageLoader();
                loader.LoadImage(paths, hdrSettings, GetMakeHDRStatus);
                if (loader.Image == null)
                {
                    return isLoaded;
                }
                // Image info must be stored before LoadImageWaitRender, which reads its FileName.
                ImageStorage.SetImageInfo(loader.CreateImageInfo(BracketsPaths));
                AddCacheFilesNames(paths, isNewDocument);
                // Create image in cache.
                string imageGuid = CacheManager.AddMiplImageToCache(loader.Image);

                // Hands the merged image and its cache identifier to the layers, together with the
                // loader's middle image.
                LayersManager.LoadImageWaitRender(loader.Image, imageGuid, ImageStorage.ImageInfo.FileName, loader.MiddleImage, isNewDocument);

                ImagePathsToLoad = paths.Select(item => item.Key).ToArray();
                ImagePathsWithEV = new List<KeyValuePair<string, float>>(paths);
                // The middle entry becomes the main path: 3 paths give index (3-1)/2 = 1, 4 paths
                // also give 1, and one path gives 0.
                ImagePath = paths[(paths.Count - 1) / 2].Key;
                if (isNewDocument)
                {
                    // Only a new document gets the base history step; it is added before
                    // SetSaveCheckPoint so this step is the recorded saved position.
                    HistoryService.AddStep(TranslatorExtension.Translate("Original Image"), null, true);
                }
                HdrSettings = hdrSettings;
                Name = Path.GetFileName(ImagePath);
                // Records the freshly loaded history position as the saved point that
                // GetUnsavedChangesPresent compares against.
                SetSaveCheckPoint();
                isLoaded = true;
            }
            catch
            {
                throw;
            }

            return isLoaded;
        }
        #endregion

        /// <summary>
        /// Delegates to HistoryService.IsCheckPoint with the index stored by SetSaveCheckPoint; any
        /// other current position reports unsaved changes.
        /// </summary>
        public bool GetUnsavedChangesPresent()
        {
            return !HistoryService.IsCheckPoint(LastSavedHistoryStep);
        }

        public void SetSaveCheckPoint()
        {
            LastSavedHistoryStep = HistoryService.GetIndexOfCurrentHistoryStep();
        }

        /// <summary>
        /// Disposes the presets, processing and cache managers and clears the references so the
        /// container can drop the document; the document cannot load or render afterwards.
        /// </summary>
        public void CleanDocument()
        {
            if (PresetsManager != null)
            {
                PresetsManager.Dispose();
                PresetsManager = null;
            }

            if (ProcessingManager != null)
            {
                ((IDisposable)ProcessingManager).Dispose();
                ProcessingManager = null;
            }

            if (CacheManager != null)
            {
                CacheManager.Dispose();
                CacheManager = null;
            }

            LayersManager = null;
            BrushManager = null;
            HistoryManager = null;
            BrushManager = null;
            BrushService = null;
            CropService = null;
            LayersService = null;
            PresetsService = null;
            FiltersService = null;
            DocumentManager = null;
            DocumentInfo = null;
            DeserializeSpecific = null;
            SerializeSpecific = null;
            FlipRotateImageManager = null;
            FlipRotateImageService = null;
        }

        #endregion [Public]

        #region [Private]

        #region [Initialization]

        /// <summary>
        /// Builds the object graph in dependency order. The flip/rotate manager comes first because
        /// the processing manager takes its FlipRotateInfo, and the cache is initialized before any
        /// manager receives it. HistoryService exists before the services that record steps through
        /// it, and HistoryManager.SetManagers runs last, once every manager reachable through this
        /// document is set. All managers share one ImageStorage, one UIController and one
        /// ProcessingSettings, so they see the same image state.
        /// </summary>
        private void Init()
        {
            var uiController = new UIController();
            UIController = uiController;
            ImageStorage = new ImageStorage();
            ImageStorage.ImageState = new ImageState();
            FlipRotateImageManager = new FlipRotateImageManager(ImageStorage, uiController);
            var processingSettings = new ProcessingSettings(Color.FromArgb(28, 34, 41), ".sal", ".salpk");
            // RenderStarted and RenderFinished are the processing manager's callbacks;
            // RenderFinished is where every rendered image reaches the storage.
            ProcessingManager = new ProcessingManager(RenderStarted, RenderFinished, null, processingSettings, FlipRotateImageManager.FlipRotateInfo);
            NumberGeneratorService = new NumberGeneratorService();
            HistoryManager = new HistoryManager(uiController);
            var cacheManager = new CacheManager();
            cacheManager.Init();
            CacheManager = cacheManager;
            LayersManager = new AuroraLayersManager(ProcessingManager, CacheManager, ImageStorage, uiController, NumberGeneratorService);
            MoveManager = new MoveManager(ProcessingManager, ImageStorage);
            ExportManager = new ExportManager(ProcessingManager, ImageStorage, processingSettings, NumberGeneratorService);
            MaskManager = new MaskManager(ProcessingManager, ImageStorage);
            CropManager = new CropManager(ProcessingManager, ImageStorage, uiController, processingSettings);
            BrushManager = new BrushManager(ProcessingManager, ImageStorage);
            PickerManager = new PickerManager(ProcessingManager, ImageStorage, processingSettings);
            // Presets use the application-wide presets storage instead of one owned by this
            // document.
            PresetsManager = new PresetsManager(ProcessingManager, LayersManager, NumberGeneratorService, AppStorages.PresetsStorage, processingSettings);
            HistoryService = new HistoryService(HistoryManager, this);
            FlipRotateImageService = new FlipRotateImageService(HistoryService, this);
            FiltersService = new FiltersService(HistoryService, LayersManager);
            LayersService = new LayersService(HistoryService, LayersManager, CacheManager);
            MasksService = new MasksService(HistoryService, MaskManager, LayersManager);
            BrushService = new BrushService(HistoryService, BrushManager);
            PresetsService = new PresetsService(HistoryService, LayersManager, CacheManager, PresetsManager, AppStorages.PresetsStorage);
            PickerService = new PickerService(PickerManager, LayersManager);
            CropService = new CropService(HistoryService, CropManager);
            WorkspacesManager = new WorkspacesManager(uiController);
            WorkspacesService = new WorkspacesService(HistoryService, LayersManager, WorkspacesManager);
            CloneAndStampManager = new CloneAndStampManager(ProcessingManager, ImageStorage);
            CloneAndStampService = new CloneAndStampService(HistoryService, CloneAndStampManager);
            PresetsStorage = AppStorages.PresetsStorage;
            DocumentInfo = new AuroraDocumentInfo();
            DocumentManager = new DocumentManager(this);
            DeserializeSpecific = new AuroraDeserializeSpecific();
            SerializeSpecific = new AuroraSerializeSpecific(this);
            HistoryManager.SetManagers(this);
        }
        #endregion

        #region [Render methods]
        /// <summary>
        /// Happens when processed image request is possibly starting to render. First step is waiting of parallelism with previous renderings.
        /// </summary>
        public void RenderStarted(IRenderSetting renderSettings)
        {
            _eventAggregator.GetEvent<RenderStarted>()
                .Publish();
        }

        /// <summary>
        /// Happens when processing of image in FilterGraph is finished, image could be null if processing is too long.
        /// </summary>
        public void RenderFinished(IRenderResult renderResult)
        {
            _eventAggregator.GetEvent<RenderFinished>()
                .Publish();

            switch (renderResult.ProcessingType)
            {
                case ProcessingTypeEnum.FitToScreen:
                    ParseFitToScreenResult(renderResult);
                    break;
                case ProcessingTypeEnum.LowResultZoom:
                    ParseLowResult(renderResult);
                    break;
                case ProcessingTypeEnum.Zoom:
                    ParseZoomResult(renderResult);
                    break;
            }
        }

        /// <summary>
        /// Метод вызывается после воспроизведения действий в истории, т.е. Undo или Rodu
        /// </summary>
        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            if (flipRotateInfo != null)
            {
                ImageStorage.ImageOriginal?.FlipRotateImage(flipRotateInfo);
                ImageStorage.ImageCurrent?.FlipRotateImage(flipRotateInfo);
            }
        }

        /// <summary>
        /// Each parser checks its own type again and returns on the Null flag, which marks a render
        /// without an image. A fit-to-screen result always replaces the current image. The other
        /// flags add the original and the histograms, and with ZoomImages the same two images are
        /// reused as the zoom images.
        /// </summary>
        private void ParseFitToScreenResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.FitToScreen)
            {
                return;
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Null))
            {
                return;
            }

            SetImageCurrentFitToScreen(renderResult.ImageCurrent);
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
            {
                SetImageOriginalFitToScreen(renderResult.ImageOriginal);
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
            {
                SetHistogramsImages(renderResult.HistogramImages);
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.ZoomImages))
            {
                SetImageCurrentZoom(renderResult.ImageCurrent);
                SetImageOriginalZoom(renderResult.ImageOriginal);
            }
        }

        /// <summary>
        /// Zoom results also advance the accepted render id, so a later low-resolution result with
        /// an id at or below this one is dropped. A Part result only notifies the partial change
        /// and leaves ImageCurrentZoom unchanged, while a full result replaces it. Histograms come
        /// only from fit-to-screen renders, so the flag throws here.
        /// </summary>
        private void ParseZoomResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.Zoom)
            {
                return;
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Null))
            {
                return;
            }

            SetLastAcceptedRenderResult(renderResult);
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Part))
            {
                SetImageCurrentPartZoom(renderResult.ImageCurrent);
            }
            else
            {
                SetImageCurrentZoom(renderResult.ImageCurrent);
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
            {
                SetImageOriginalZoom(renderResult.ImageOriginal);
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
            {
                throw new Exception("only fitToScreen render histogram");
            }
        }

        /// <summary>
        /// A low-resolution result is applied only when it is newer than the last accepted one. It
        /// raises the zoom-changed notification without storing ImageCurrentZoom, so the stored
        /// zoom image stays the last full zoom render. Original and histogram flags are invalid for
        /// this type and throw after the image has already been sent.
        /// </summary>
        private void ParseLowResult(IRenderResult renderResult)
        {
            if (renderResult.ProcessingType != ProcessingTypeEnum.LowResultZoom)
            {
                return;
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Null))
            {
                return;
            }

            if (!CanAcceptLowResRenderResult(renderResult))
            {
                return;
            }

            SetLastAcceptedRenderResult(renderResult);
            SetImageCurrentLow(renderResult.ImageCurrent);
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Original))
            {
                throw new Exception("low processig can't process original");
            }
            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Histogram))
            {
                throw new Exception("low processig can't process histogram");
            }
        }

        #region image setters

        /// <summary>
        /// Setters that store a value do so before raising the notification, so handlers reading
        /// ImageStorage already see the new image.
        /// </summary>
        private void SetImageCurrentZoom(ImageVary image)
        {
            ImageStorage.ImageCurrentZoom = image;
            ImageStorage.OnImageCurrentZoomChanged(image);
        }

        private void SetImageCurrentPartZoom(ImageVary image)
        {
            ImageStorage.OnImageCurrentPartZoomChanged(image);
        }

        private void SetImageCurrentLow(ImageVary image)
        {
            ImageStorage.OnImageCurrentZoomChanged(image);
        }

        private void SetImageOriginalZoom(ImageVary image)
        {
            ImageStorage.ImageOriginalZoom = image;
            ImageStorage.OnImageOriginalZoomChanged(image);
        }

        private void SetImageCurrentFitToScreen(ImageVary image)
        {
            ImageStorage.ImageCurrent = image;
            ImageStorage.OnImageCurrentChanged(image);
        }

        private void SetImageOriginalFitToScreen(ImageVary image)
        {
            ImageStorage.ImageOriginal = image;
            ImageStorage.OnImageOriginalChanged(image);
        }
        #endregion

        private void SetHistogramsImages(HistogramImages images)
        {
            ImageStorage.HistogramImages = images;
            ImageStorage.OnHistogramImagesChanged(images);
        }
        #endregion

        /// <summary>
        /// Progress callback given to HdrImageLoader. It maps phases 0 to 6, 100 and 200 to
        /// translated status texts and publishes each as a ShowProgress event; any other phase
        /// shows the default "Preparing..." text.
        /// </summary>
        private void GetMakeHDRStatus(int phase)
        {
            string status = TranslatorExtension.Translate("Preparing...");
            switch(phase)
            {
                case 0:
                    {
                        status = TranslatorExtension.Translate("Loading Images...");
                        break;
                    }
                case 1:
                    {
                        status = TranslatorExtension.Translate("Detecting Scene Type...");
                        break;
                    }
                case 2:
                    {
                        status = TranslatorExtension.Translate("Detecting Scene Objects...");
                        break;
                    }
                case 3:
                    {
                        status = TranslatorExtension.Translate("Improving Dynamic Range...");
                        break;
                    }
                case 4:
                    {
                        status = TranslatorExtension.Translate("Enhancing Image Structure...");
                        break;
                    }
                case 5:
                    {
                        status = TranslatorExtension.Translate("Improving Colors...");
                        break;
                    }
                case 6:
                    {
                        status = TranslatorExtension.Translate("Final Touches to Make It Awesome...");
                        break;
                    }
                case 100:
                    {
                        status = TranslatorExtension.Translate("Loading...");
                        break;
                    }
                case 200:
                    {
                        status = TranslatorExtension.Translate("Preparing...");
                        break;
                    }
            }

            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo(status, false));
        }

        /// <summary>
        /// Only a new document registers its source files. Each path is added to the cache and
        /// paired with the returned identifier in source order, and the list replaces
        /// BracketsPaths; for 3 paths it holds 3 pairs.
        /// </summary>
        private void AddCacheFilesNames(List<KeyValuePair<string, float>> paths, bool isNewDocument)
        {
            if (!isNewDocument)
            {
                return;
            }

            var bracketKeyValuePairs = new List<KeyValuePair<string, string>>();
            paths.ForEach(x =>
            {
                string guid = CacheManager.AddBrachetToCache(x.Key);
                bracketKeyValuePairs.Add(new KeyValuePair<string, string>(x.Key, guid));
            });
            BracketsPaths = bracketKeyValuePairs;
        }

        /// <summary>
        /// An id of 0 is always accepted; otherwise the id must be strictly greater than the last
        /// accepted one. With 7 last accepted, ids 5 and 7 are dropped and 8 is applied.
        /// </summary>
        private bool CanAcceptLowResRenderResult(IRenderResult renderResult)
        {
            return renderResult.RenderID == 0 || renderResult.RenderID > _lastAcceptedLowResZoomRenderId;
        }

        private void SetLastAcceptedRenderResult(IRenderResult renderResult)
        {
            _lastAcceptedLowResZoomRenderId = renderResult.RenderID;
        }
        #endregion
        #endregion [Methods]
    }
}
