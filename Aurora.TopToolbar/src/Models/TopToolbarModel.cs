/*
 * Carries out the toolbar's actions on the open document and reports back what changed. Zoom and
 * compare act on the document's view state, undo, redo and history steps on its history, Apply in
 * plug-in mode exports the image back to the host, and the panel, batch and crop buttons run the
 * shared command relays. The document arrives with NewDocumentCreated; its view state reports
 * the zoom, and the aggregator reports the history, the compare state the image view shows and
 * finished exports. Purchase opens the store page; the program holds no licence, so it runs as an
 * unlicensed copy (a trial).
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.ExportDialog.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;

namespace Aurora.TopToolbar.Models
{
    public class TopToolbarModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;
        private IImageState _imageState;
        private bool _isSharePopupOpen;

        /// <summary>
        /// The quick-compare state last asked for here or reported from outside.
        /// </summary>
        private bool _isQuickCompareVisible;

        #endregion

        #region Delegates

        public Action PopupShareClosed { get; set; }
        public Action<bool> CompareIsStateChanged { get; set; }
        public Action<ZoomModeEnum> ZoomModeChanged { get; set; }
        public Action<double> ZoomScaleChanged { get; set; }
        public Action<double> FitToScreenScaleChanged { get; set; }
        /// <summary>
        /// A compare toggle for the toolbar to carry out. Compare asked for elsewhere goes through
        /// the image view's Compare relay and comes back as CompareIsStateChanged, so the model
        /// raises nothing here.
        /// </summary>
        public Action ImageCompareTrigger { get; set; }
        public Action<bool> QuickCompareIsChanging { get; set; }
        public Action<IEnumerable<IHistoryStepInfo>> HistoryStepsListChanged { get; set; }
        public Action<string> HistoryCurrentStepChanged { get; set; }
        public Action ExportFinished { get; set; }
        public Action TrialChanged { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// No licence is held or bought during the run, so TrialChanged has nothing to report.
        /// </summary>
        public bool IsTrial => true;

        #endregion

        #region Constructors

        /// <summary>
        /// The subscriptions are weak, so the owner keeps the model alive.
        /// </summary>
        public TopToolbarModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ImageCompareVisibilityChangedEvent>().Subscribe(OnCompareVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabled, ThreadOption.UIThread);
            _eventAggregator.GetEvent<StepsChanged>().Subscribe(OnHistoryStepsChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentStepChanged>().Subscribe(OnHistoryCurrentStepChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ExportFinished>().Subscribe(OnExportFinished, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        #endregion

        #region Zoom and compare

        public void ZoomModeExecute(ZoomModeEnum zoomMode)
        {
            _imageState?.ZoomModeChange(zoomMode);
        }

        public void ZoomValueChange(double scale)
        {
            _imageState?.ZoomScaleChange(scale);
        }

        public void ZoomIn()
        {
            _imageState?.ZoomScaleStepChange(true);
        }

        public void ZoomOut()
        {
            _imageState?.ZoomScaleStepChange(false);
        }

        /// <summary>
        /// The image view shows the original and reports the state back.
        /// </summary>
        public void ImageCompareExecute(bool isVisible)
        {
            _imageState?.SetIsCompareVisible(isVisible);
        }

        public void ImageQuickCompareExecute(bool isVisible)
        {
            _isQuickCompareVisible = isVisible;
            _eventAggregator.GetEvent<ImageQuickCompareVisibilityChangedEvent>().Publish(isVisible);
        }

        /// <summary>
        /// Takes a quick-compare state reported from outside; false when it is the state already
        /// known, as it is when the report is the echo of ImageQuickCompareExecute.
        /// </summary>
        public bool AcceptQuickCompareState(bool isVisible)
        {
            if (_isQuickCompareVisible == isVisible)
            {
                return false;
            }

            _isQuickCompareVisible = isVisible;
            return true;
        }

        #endregion

        #region History

        public void UndoInHistory()
        {
            _document?.HistoryService?.Undo();
        }

        public void RedoInHistory()
        {
            _document?.HistoryService?.Redo();
        }

        public void HistoryStepChange(string stepGuid)
        {
            _document?.HistoryService?.ToStep(stepGuid);
        }

        #endregion

        #region Panels, batch, crop, share

        public void PresetsPanelVisibilityChange()
        {
            Mediator.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
        }

        public void RightPanelVisibilityChange()
        {
            Mediator.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        public void ShowBatch()
        {
            Mediator.BatchCommands.ShowBatch.Execute();
        }

        public bool CanShowBatch()
        {
            return Mediator.BatchCommands.ShowBatch.CanExecute();
        }

        /// <summary>
        /// Checking the toggle opens crop mode; unchecking it finishes the crop.
        /// </summary>
        public void SetCropMode(bool? isChecked)
        {
            if (isChecked == true)
            {
                Mediator.ToolsCommands.Crop.Execute();
            }
            else
            {
                Mediator.ModesCommands.CropDone.Execute();
            }
        }

        /// <summary>
        /// The popup closes by itself when the module changes.
        /// </summary>
        public void ShowPopup(bool isOpen)
        {
            _isSharePopupOpen = isOpen;
        }

        #endregion

        #region Plug-in and purchase

        /// <summary>
        /// The host gets the image at its result path; ExportFinished follows.
        /// </summary>
        public async Task ExportToPlugin()
        {
            if (_document == null)
            {
                return;
            }

            await new ExportDialogModel(_document).ExportImagePlugin();
        }

        public void Purchase()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlPurchase);
        }

        #endregion

        #region Private methods

        private static ICommonCommandMediatorContainer Mediator => CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

        /// <summary>
        /// The toolbar follows the new document's view state from its present values on.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            if (_imageState != null)
            {
                _imageState.ScaleChanged -= OnScaleChanged;
                _imageState.FitToScreenScaleChanged -= OnFitToScreenScaleChanged;
                _imageState.ZoomModeChanged -= OnZoomModeChanged;
            }

            _document = document;
            _imageState = document?.ImageStorage?.ImageState;
            if (_imageState == null)
            {
                return;
            }

            _imageState.ScaleChanged += OnScaleChanged;
            _imageState.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _imageState.ZoomModeChanged += OnZoomModeChanged;

            OnFitToScreenScaleChanged(_imageState.GetFitToScreenScale());
            OnScaleChanged(_imageState.ImageStateInfo.Scale);
            OnZoomModeChanged(_imageState.ImageStateInfo.ZoomMode);
        }

        private void OnScaleChanged(double scale)
        {
            ZoomScaleChanged?.Invoke(scale);
        }

        private void OnFitToScreenScaleChanged(double scale)
        {
            FitToScreenScaleChanged?.Invoke(scale);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void OnCompareVisibilityChanged(bool isVisible)
        {
            CompareIsStateChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// A tool that does not allow quick compare ends it.
        /// </summary>
        private void OnQuickCompareEnabled(bool isEnabled)
        {
            if (!isEnabled && _isQuickCompareVisible)
            {
                QuickCompareIsChanging?.Invoke(false);
            }
        }

        private void OnHistoryStepsChanged(IEnumerable<IHistoryStepInfo> steps)
        {
            HistoryStepsListChanged?.Invoke(steps);
        }

        private void OnHistoryCurrentStepChanged(string stepGuid)
        {
            HistoryCurrentStepChanged?.Invoke(stepGuid);
        }

        private void OnExportFinished()
        {
            ExportFinished?.Invoke();
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            if (_isSharePopupOpen)
            {
                _isSharePopupOpen = false;
                PopupShareClosed?.Invoke();
            }
        }

        #endregion
    }
}
