/*
 * Connects the dialog to the shared image document container. It checks and reads the bracket
 * paths, sorts them by EV into HDRImage entries, loads their thumbnails, works out preview sizes
 * for the layout and passes the merge settings on. It reports back only through two delegate
 * fields: NotificationRequired for message boxes and ApplicationClosing for plugin mode.
 * _hdrImages is filled by GetImagesInfo and then read by GetImagesNames and changed by
 * RemoveImageFromHDRImages, so names stay empty until GetImagesInfo has run.
 */
using Aurora.Core.Documents;
using Aurora.HDRSelectDialog.DataModels;
using Common.Core.DataModels;
using Common.Core.MiplModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.Plugin;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Size = System.Drawing.Size;

namespace Aurora.HDRSelectDialog.Models
{
    class HDRSelectModel
    {
        #region Protected Fields

        protected readonly IEventAggregator _eventAggregator;
        protected readonly IPluginManager _pluginManager;

        #endregion Protected Fields

        #region Private Fields

        /// <summary>
        /// Every thumbnail loader gets these open flags.
        /// </summary>
        private const ImageOpenFlagWrapper PreviewOpenFlags = (ImageOpenFlagWrapper)96;

        /// <summary>
        /// Keeps the EV order set in GetImagesInfo, and the names and reference index depend on
        /// that order.
        /// </summary>
        private List<HDRImage> _hdrImages;
        private ImageResizing _resizer;

        #endregion Private Fields

        #region Private properties

        /// <summary>
        /// These layout limits feed GetPreviewSize; PreviewMaxSize shows the first two to the view
        /// model.
        /// </summary>
        private int _previewMaxWidth => 660;
        private int _previewMaxHeight => 350;
        private int _imagesMaxInRow => 4;
        private int _imagesInnerMargin => 6;

        #endregion Private properties

        #region Public properties

        /// <summary>
        /// Both are invoked on whatever thread the caller runs, so subscribers must marshal to the
        /// UI thread themselves.
        /// </summary>
        public Action<MessageBoxInfo> NotificationRequired;
        public Action ApplicationClosing;

        public Size PreviewMaxSize => new Size(_previewMaxWidth, _previewMaxHeight);

        public Size PreviewSize { get; private set; }

        public bool IsRawLoaded { get; private set; }

        #endregion Public properties

        #region Constructor

        public HDRSelectModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;
            _resizer = new ImageResizing();
            Init();
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Besides the dialog's Cancel button, load failures also call this. In plugin mode it only
        /// asks the host to close; otherwise it returns to the previous module when the current
        /// document has a path, or to the welcome screen when it has none.
        /// </summary>
        public void Cancel()
        {
            if (_pluginManager.IsPluginMode)
            {
                ApplicationClosing?.Invoke();
                return;
            }

            if (!string.IsNullOrEmpty(AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePath))
            {
                NavigationManager.Instance.NavigateToPreviousModule();
            }
            else
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Welcome);
            }
        }

        /// <summary>
        /// Takes the image list from the container, not from _hdrImages; removals reach it through
        /// RemoveImagePathFromDocument.
        /// </summary>
        public void Create(HDRSettings settings)
        {
            var imagesPathsWithEv = AuroraImageDocumentContainer.Instance.GetImagesWithEV();
            AuroraImageDocumentContainer.Instance.CreateImage(imagesPathsWithEv,
                CreateMiplSettings(settings));
        }

        /// <summary>
        /// Sorts the container's paths by EV, stores that order on the current document and makes
        /// entries without bitmaps. The token is checked before the loop and after each entry. The
        /// list kept in _hdrImages is the same instance that is returned.
        /// </summary>
        public IEnumerable<HDRImage> GetImagesInfo(CancellationToken token)
        {
            var imagesPathsWithEv = HdrWrapper.SortPathsByEV(AuroraImageDocumentContainer.Instance.GetImagesToLoad().ToList());
            AuroraImageDocumentContainer.Instance.CurrentImageDocument.ImagePathsWithEV = imagesPathsWithEv;
            var images = new List<HDRImage>();
            token.ThrowIfCancellationRequested();

            foreach (var pair in imagesPathsWithEv)
            {
                var image = new HDRImage
                {
                    Image = null,
                    Path = pair.Key,
                    EV = GetEV(pair.Value),
                    IsLoaded = false
                };

                images.Add(image);
                token.ThrowIfCancellationRequested();
            }

            _hdrImages = images;
            return _hdrImages;
        }

        /// <summary>
        /// The thumbnail width is twice the one-column preview width from GetPreviewSize(1), with
        /// -1 passed as the height; with 660 max width and a 6 margin, one column allows
        /// floor(654/1) = 654 before the resizer applies the image's own size.
        /// </summary>
        public void LoadImagesPreviews(ref IEnumerable<HDRImage> imagesToLoad, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var imageSize = GetPreviewSize(1);
            PreviewSize = new Size(imageSize.Width * 2, -1);
            AuroraImageDocumentContainer.Instance.GetImagesToLoadSize();
            var isAnyRawLoaded = false;

            // A copy, since the dialog's remove button takes brackets out of the list while their
            // thumbnails load.
            foreach (var image in imagesToLoad.ToList())
            {
                try
                {
                    var thumbnailLoader = new ThumbnailLoader(image.Path, PreviewSize, PreviewOpenFlags);
                    thumbnailLoader.LoadImage();
                    var bitmapImage = thumbnailLoader.GetImage();
                    image.Image = bitmapImage;
                    image.IsLoaded = true;

                    if (thumbnailLoader.IsRaw)
                    {
                        isAnyRawLoaded = true;
                    }
                }
                catch (Exception e)
                {
                    Cancel();
                    RaiseNotificationRequired(new MessageBoxInfo(e.Message,
                        ApplicationHelper.Instance.AppName, MessageBoxButton.OK));
                    break;
                }

                // Cancellation throws to the caller here, so IsRawLoaded and the RAW permission
                // check are skipped.
                token.ThrowIfCancellationRequested();
            }

            IsRawLoaded = isAnyRawLoaded;

            // Without the Raw permission, a single RAW file among the brackets makes it leave the
            // dialog and ask a Yes/No question; the view model treats Yes as the upgrade choice.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.Raw) && isAnyRawLoaded)
            {
                Cancel();
                var message = "The photo you are trying to open is a RAW file, which is supported in Aurora HDR only."
                        .Translate();
                RaiseNotificationRequired(new MessageBoxInfo(message,
                        ApplicationHelper.Instance.AppName, MessageBoxButton.YesNo));
            }
        }

        /// <summary>
        /// On a failed path check it navigates away itself, so callers only need to stop.
        /// </summary>
        public bool StartLoad()
        {
            var areAllPhotosLoaded =
                AuroraImageDocumentContainer.Instance.CheckImagesPath();

            if (!areAllPhotosLoaded)
            {
                Cancel();
            }
            return areAllPhotosLoaded;
        }

        public bool GetIsMultiImages()
        {
            return AuroraImageDocumentContainer.Instance.GetIsMultiImages();
        }

        public IEnumerable<string> GetImagesToLoad()
        {
            return AuroraImageDocumentContainer.Instance.GetImagesToLoad();
        }

        /// <summary>
        /// Builds labels in _hdrImages order from the file name without extension plus the EV
        /// label; for example a path ending in IMG_1.jpg with EV 0 gives "IMG_1 (EV 0.0)".
        /// </summary>
        public IEnumerable<string> GetImagesNames()
        {
            var names = new List<string>();

            _hdrImages.ToList().ForEach(x => {
                names.Add($"{Path.GetFileNameWithoutExtension(x.Path)} ({x.EV})");
            });

            return names;
        }

        /// <summary>
        /// The path is removed from the document even when the entry is not in _hdrImages.
        /// </summary>
        public void RemoveImageFromHDRImages(HDRImage image)
        {
            if (_hdrImages.Contains(image))
            {
                _hdrImages.Remove(image);
            }

            AuroraImageDocumentContainer.Instance.RemoveImagePathFromDocument(image.Path);
        }

        /// <summary>
        /// Uses at most 4 columns and splits the width left after margins evenly among them,
        /// rounding down. For 3 images: floor((660 - 18) / 3) = 214; for 6 images, 4 columns:
        /// floor((660 - 24) / 4) = 159. The resizer then fits the largest image size into that
        /// width and the 350 height.
        /// </summary>
        public Size GetPreviewSize(int imagesCount)
        {
            var maxImageSize =
               AuroraImageDocumentContainer.Instance.GetImagesToLoadSize();
            var columnsCount = Math.Min(imagesCount, _imagesMaxInRow);
            var maxPossibleTotalImageWidth = (int)
                Math.Floor((_previewMaxWidth - (columnsCount * _imagesInnerMargin)) /
                            (double)columnsCount);

            return _resizer.GetMaxImageSize(maxImageSize,
                maxPossibleTotalImageWidth, _previewMaxHeight);
        }

        #endregion Public methods

        #region Private methods

        private void Init()
        {
            _hdrImages = new List<HDRImage>();
        }

        private string GetEV(float ev)
        {
            // Uses one decimal place in the current culture: -2 becomes "EV -2.0", 0.333 becomes
            // "EV 0.3".
            return $"EV {ev:0.0}";
        }

        private void RaiseNotificationRequired(MessageBoxInfo messageBoxInfo)
        {
            NotificationRequired?.Invoke(messageBoxInfo);
        }

        /// <summary>
        /// Copies the dialog settings into the wrapper type; the ghost amount goes over as the
        /// enum's integer value. SingleImageHDR is always true here and Cancel is always false.
        /// </summary>
        private HDRSettingWrapper CreateMiplSettings(HDRSettings settings)
        {
            return new HDRSettingWrapper
            {
                Alignment = settings.IsAlignment,
                Cancel = false,
                ChromaticAberrations = settings.IsChromaticAberrationRemoval,
                Deghost = settings.IsGhostReduction,
                DeghostAmount = (int) settings.Amount,
                DeghostReferenceImageIndex = settings.ImageNumber,
                Denoise = settings.IsDenoiseEnabled,
                SingleImageHDR = true
            };
        }

        #endregion Private methods
    }
}
