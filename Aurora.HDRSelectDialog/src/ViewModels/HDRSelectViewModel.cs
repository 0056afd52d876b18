/*
 * Drives the bracket-selection dialog. Each navigation resets the state, creates a new settings
 * view model and starts loading on a worker thread. The model first checks the paths, then the
 * popup gets the plain names, then the EV-sorted HDRImage list replaces Images and hides the
 * spinner. Last, thumbnails load and the popup gets names with their EV labels. Create stops the
 * load and hands settings read from HdrSettingsViewModel to the model on a background task, and
 * Cancel stops the load and lets the model navigate away. The model's two callbacks come back on
 * worker threads and are handed to the dispatcher before showing a message box or shutting down.
 */
using Aurora.HDRSelectDialog.DataModels;
using Aurora.HDRSelectDialog.Models;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.MessageDialog;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Aurora.HDRSelectDialog.ViewModels
{
    class HDRSelectViewModel : ObservableItem, Common.Core.Interfaces.INavigateAware
    {
        #region Private fields

        private HDRSelectModel _model;
        /// <summary>
        /// Is replaced on every LoadImagesAsync; CancelCommandExecute and CreateCommandExecute read
        /// its token, so they rely on a load having been started first.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private HDRSettingsViewModel _hdrSettingsViewModel;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _createCommand;
        private DelegateCommand<HDRImage> _removeImageFromHRDImagesCommand;
        private ObservableCollection<HDRImage> _images;
        private double _maxImageWidth;
        private double _maxImageHeight;
        private bool _isAlignment;
        private bool _isToneMapping;
        private bool _isMultiImages;
        private bool _isShowSettingsPopup;
        private bool _isSHowLoadingSpinner;
        private bool _isSettingsButtonEnabled;
        /// <summary>
        /// Is true from the moment a merge starts until the next OnNavigateTo clears it; it is one
        /// of the two conditions in CanCreateCommandExecute.
        /// </summary>
        private bool _isCreateHDRExecuting;

        #endregion Private fields

        #region Public fields

        public bool IsChromaticAberrationRemovalVisible =>
            ApplicationHelper.Instance.IsEnabled(PermissionEnum.OpticalCorrection);

        /// <summary>
        /// The English text itself is the translation key, and the embedded newline splits the
        /// tooltip into two lines.
        /// </summary>
        public string DenoiseDescription =>
            ("Turn ON to remove low-light color noise while merging your brackets. \n" +
            "Note: this will increase your processing time.").Translate();

        public ObservableCollection<HDRImage> Images
        {
            get => _images;
            set
            {
                if (_images != value)
                {
                    _images = value;
                    RaisePropertyChanged(() => Images);
                }
            }
        }

        public HDRSettingsViewModel HdrSettingsViewModel
        {
            get => _hdrSettingsViewModel;
            set
            {
                if (_hdrSettingsViewModel != value)
                {
                    _hdrSettingsViewModel = value;
                    RaisePropertyChanged(() => HdrSettingsViewModel);
                }
            }
        }

        /// <summary>
        /// Unlike the settings view model, these setters raise change notification even when the
        /// value is unchanged.
        /// </summary>
        public bool IsToneMapping
        {
            get { return _isToneMapping; }
            set
            {
                _isToneMapping = value;
                RaisePropertyChanged(() => IsToneMapping);
            }
        }

        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                RaisePropertyChanged(() => IsAlignment);
            }
        }

        public bool IsMultiImages
        {
            get => _isMultiImages;
            set
            {
                _isMultiImages = value;
                RaisePropertyChanged(() => IsMultiImages);
            }
        }

        public bool IsShowSettingsPopup
        {
            get => _isShowSettingsPopup;
            set
            {
                _isShowSettingsPopup = value;
                RaisePropertyChanged(() => IsShowSettingsPopup);
            }
        }

        public double MaxImageWidth
        {
            get => _maxImageWidth;
            set
            {
                _maxImageWidth = value;
                RaisePropertyChanged(() => MaxImageWidth);
            }
        }

        public double MaxImageHeight
        {
            get => _maxImageHeight;
            set
            {
                _maxImageHeight = value;
                RaisePropertyChanged(() => MaxImageHeight);
            }
        }

        public bool IsShowLoadingSpinner
        {
            get => _isSHowLoadingSpinner;
            set
            {
                _isSHowLoadingSpinner = value;
                RaisePropertyChanged(() => IsShowLoadingSpinner);
            }
        }

        public bool IsSettingsButtonEnabled
        {
            get => _isSettingsButtonEnabled;
            set
            {
                _isSettingsButtonEnabled = value;
                RaisePropertyChanged(() => IsSettingsButtonEnabled);
            }
        }

        public DelegateCommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute));

        /// <summary>
        /// CanExecute depends on state the command does not watch, so every change to the name list
        /// or the executing flag is followed by a manual RaiseCanExecuteChanged.
        /// </summary>
        public DelegateCommand CreateCommand =>
            _createCommand ?? (_createCommand = new DelegateCommand(
                CreateCommandExecute, CanCreateCommandExecute));

        /// <summary>
        /// Gives true only when the popup holds at least one bracket name and no merge is already
        /// running, so Create stays disabled until the first InitSettings supplies names.
        /// </summary>
        private bool CanCreateCommandExecute()
        {
            var isShowCreateButton = false;

            if (HdrSettingsViewModel != null &&
                HdrSettingsViewModel.ImagesNameList != null &&
                HdrSettingsViewModel.ImagesNameList.Any())
            {
                isShowCreateButton = true;
            }

            return isShowCreateButton && !IsCreateHDRExecuting;
        }

        public DelegateCommand<HDRImage> RemoveImageFromHRDImagesCommand =>
            _removeImageFromHRDImagesCommand ?? (_removeImageFromHRDImagesCommand =
                new DelegateCommand<HDRImage>(RemoveImageFromHRDImagesCommandExecute,
                    RemoveImageFromHRDImagesCommandCanExecute));

        /// <summary>
        /// The setter raises no PropertyChanged; its only effect besides storing the value is to
        /// requery CreateCommand.
        /// </summary>
        public bool IsCreateHDRExecuting
        {
            get => _isCreateHDRExecuting;
            set
            {
                _isCreateHDRExecuting = value;
                CreateCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Public fields

        #region Constructor

        public HDRSelectViewModel()
        {
            Init();
        }

        #endregion Constructor

        #region Interface members

        /// <summary>
        /// Each visit starts over: the previous settings view model and its selections are dropped,
        /// and the spinner stays up until the EV-sorted list exists.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            IsCreateHDRExecuting = false;
            IsShowLoadingSpinner = true;
            IsToneMapping = true;
            Images = new ObservableCollection<HDRImage>();
            HdrSettingsViewModel = new HDRSettingsViewModel();
            // The new settings view model has no name list yet, so this requery disables Create
            // until loading supplies names.
            CreateCommand.RaiseCanExecuteChanged();
            // Returns at once; the rest of the load reaches the UI only through property changes
            // and dispatcher calls.
            LoadImagesAsync();
        }

        public void OnNavigateFrom()
        {
        }

        #endregion Interface members

        #region Private methods

        /// <summary>
        /// Runs once per view model, while OnNavigateTo repeats the per-visit resets; the model and
        /// its callback wiring live as long as this view model.
        /// </summary>
        private void Init()
        {
            HdrSettingsViewModel = new HDRSettingsViewModel();
            Images = new ObservableCollection<HDRImage>();
            IsShowLoadingSpinner = true;
            IsAlignment = Core.Models.Settings.ApplicationSettings.Instance.IsAlignmentEnabled;
            _model = new HDRSelectModel();
            _model.ApplicationClosing += OnApplicationClosing;
            _model.NotificationRequired += OnNotificationRequired;
            // Writes the fields directly, without notification, because no view is bound yet
            // during construction.
            _maxImageWidth = _model.PreviewMaxSize.Width;
            _maxImageHeight = _model.PreviewMaxSize.Height;
        }

        /// <summary>
        /// The model raises this from worker threads, so the dialog is shown through the
        /// dispatcher. The buttons are relabeled as upgrade choices, and only a Yes result opens
        /// the upgrade address.
        /// </summary>
        private void OnNotificationRequired(MessageBoxInfo messageBoxInfo)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (MessageDialogBox.Show(messageBoxInfo.Text, messageBoxInfo.Caption,
                        messageBoxInfo.Buttons, null,
                        "Upgrade Now".Translate(),
                        "Upgrade Later".Translate()) == MessageBoxResult.Yes)
                {
                    UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlUpgrade);
                }
            });
        }

        /// <summary>
        /// A new token source is made for each load; the worker reads its token from the field when
        /// it starts.
        /// </summary>
        private void LoadImagesAsync()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            Task.Run(() =>
            {
                LoadImages(_cancellationTokenSource.Token);
            });
        }

        /// <summary>
        /// Runs on a thread-pool thread as async void, so callers never learn when it ends; every
        /// UI-facing step goes through bindings or InitSettings' dispatcher call.
        /// </summary>
        private async void LoadImages(CancellationToken token)
        {
            IsMultiImages = _model.GetIsMultiImages();
            var areAllPhotosLoaded = false;

            // When the paths check fails, StartLoad has already navigated away through the model's
            // Cancel, so this method just stops.
            await Task.Run(() =>
            {
                areAllPhotosLoaded = _model.StartLoad();
            }, token);

            if (!areAllPhotosLoaded)
            {
                return;
            }

            var imagesInfoNames = _model.GetImagesToLoad().ToList();
            // Feeds the plain names first, so the layout, popup and Create button work before the
            // EV-sorted list exists.
            InitSettings(imagesInfoNames);
            
            IEnumerable<HDRImage> imagesToLoad;
            try
            {
                // Cancellation here returns without hiding the spinner, because the dialog is
                // being left anyway.
                imagesToLoad = _model.GetImagesInfo(token);
                Images = new ObservableCollection<HDRImage>(imagesToLoad);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            IsShowLoadingSpinner = false;
            CreateCommand.RaiseCanExecuteChanged();

            // The second InitSettings swaps in "name (EV x.x)" labels in EV order. A cancelled
            // preview load returns an empty list, which leaves IsMultiImages false and the popup
            // with no reference shot.
            var imagesNames = await LoadImagesPreviews(imagesToLoad, token);
            InitSettings(imagesNames);
        }

        /// <summary>
        /// The model puts bitmaps into the same HDRImage objects, and wrapping them in a new
        /// collection makes the view rebind and show them. The preview size then comes from the
        /// model's thumbnail width. Denoise is offered only once some loaded file proved to be RAW.
        /// </summary>
        private async Task<List<string>> LoadImagesPreviews(
            IEnumerable<HDRImage> images, CancellationToken token)
        {
            return await Task.Factory.StartNew(() =>
            {
                try
                {
                    _model.LoadImagesPreviews(ref images, token);
                    Images = new ObservableCollection<HDRImage>(images);
					var previewSize = _model.PreviewSize;
					MaxImageWidth = previewSize.Width;
					MaxImageHeight = previewSize.Height;
                    HdrSettingsViewModel.IsShowDenoise = _model.IsRawLoaded;
                }
                catch (OperationCanceledException)
                {
                    return new List<string>();
                }

                // Names follow the model's EV-sorted list, so their positions line up with the
                // merge's reference image index.
                return _model.GetImagesNames().ToList();
            }, token);
        }

        /// <summary>
        /// Marshals onto the UI thread because the loading path calls it from workers. With 3
        /// names: IsMultiImages true, ghost reduction shown, button enabled; with 1 name: both
        /// false, and the button is enabled only if optical correction is permitted.
        /// </summary>
        private void InitSettings(List<string> imagesNames)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                IsMultiImages = imagesNames.Count > 1;
                SetPreviewSize(imagesNames);
                HdrSettingsViewModel.SetImagesNames(imagesNames);
                HdrSettingsViewModel.SetShowGhostReduction(imagesNames.Count > 1);
                IsSettingsButtonEnabled = IsChromaticAberrationRemovalVisible ||
                                          imagesNames.Count != 1;
            }));
        }

        private void SetPreviewSize(List<string> imagesNames)
        {
            var size = _model.GetPreviewSize(imagesNames.Count);
            MaxImageWidth = size.Width;
            MaxImageHeight = size.Height;
        }

        /// <summary>
        /// Maps display strings back to numbers by position: Amount is the chosen entry's index in
        /// AmountList cast to the enum, and ImageNumber is the chosen name's index, or -1 if it is
        /// not in the list; with five brackets and the default choice this is 2. Chromatic
        /// aberration removal needs both the permission and the checkbox.
        /// </summary>
        private Common.Core.DataModels.HDRSettings GetHDRSettings()
        {
            return new Common.Core.DataModels.HDRSettings
            {
                Amount = (GhostReductionAmount)HdrSettingsViewModel.AmountList.IndexOf(
                    HdrSettingsViewModel.SelectedAmount),
                ImageNumber =
                    HdrSettingsViewModel.ImagesNameList.IndexOf(
                        HdrSettingsViewModel.SelectedImage),
                IsAlignment = IsAlignment,
                SingleImageHDR = true,
                IsChromaticAberrationRemoval = ApplicationHelper.Instance.IsEnabled(PermissionEnum.OpticalCorrection) && HdrSettingsViewModel.IsChromaticAberrationRemoval,
                IsGhostReduction = HdrSettingsViewModel.IsGhostReduction,
                IsDenoiseEnabled = HdrSettingsViewModel.IsDenoise
            };
        }

        /// <summary>
        /// Stops any load still running before the model navigates back, or to the welcome screen,
        /// or closes the app in plugin mode.
        /// </summary>
        private void CancelCommandExecute()
        {
            if (_cancellationTokenSource.Token.CanBeCanceled)
            {
                _cancellationTokenSource.Cancel();
            }

            _model.Cancel();
        }

        /// <summary>
        /// The flag is set first so the button disables before anything else happens; the load is
        /// cancelled so thumbnails stop competing with the merge.
        /// </summary>
        private void CreateCommandExecute()
        {
            IsCreateHDRExecuting = true;
            var settings = GetHDRSettings();

            if (_cancellationTokenSource.Token.CanBeCanceled)
            {
                _cancellationTokenSource.Cancel();
            }
			
			new Task(() =>
			{
				// The settings were read on the UI thread before the load was cancelled, so they
				// hold the popup's selections.
				_model.Create(settings);
			}).Start();
        }

        /// <summary>
        /// Removes the shot from the model's list and the document first, then from the bound
        /// collection. Requerying disables removal once one shot remains. Rebuilding the names from
        /// the model resets the reference shot to the new middle entry.
        /// </summary>
        private void RemoveImageFromHRDImagesCommandExecute(HDRImage image)
        {
            _model.RemoveImageFromHDRImages(image);
            Images.Remove(image);
            RemoveImageFromHRDImagesCommand.RaiseCanExecuteChanged();
            var imagesNames = _model.GetImagesNames().ToList();
            InitSettings(imagesNames);
        }

        /// <summary>
        /// The model raises this in plugin mode from any thread, so shutdown goes through the
        /// dispatcher.
        /// </summary>
        private void OnApplicationClosing()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }

        /// <summary>
        /// Keeps at least one shot in the set, so removal can never empty the list.
        /// </summary>
        private bool RemoveImageFromHRDImagesCommandCanExecute(HDRImage image)
        {
            return Images.Count > 1;
        }

        #endregion Private methods
    }
}
