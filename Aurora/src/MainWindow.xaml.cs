/*
 * The program's main window. It hosts the toolbar the start made and the HDR select module's
 * view, becomes the application's main window before it makes MainWindowModel, and shows the view
 * of the module each NavigationToModuleEvent names: the start screen for Open, the sign-in stand-in
 * for Login, the HDR select view for HDRSelectDialog, the batch module's three
 * screens for the batch modules, nothing while a document loads (Empty), and the editor for every
 * other module. The presets, right, layers, histogram and image-info panels follow their
 * visibility events; the histogram and image-info panels show the current document's histogram
 * and facts, again with each histogram it renders. ShowProgress and HideProgress show and hide
 * the progress display. Keys go
 * to MainWindowModel's Execute and CanExecute pairs, except while a text box has the focus; Space
 * down and up are passed on as they happen. Closing the window goes through the Files Close relay,
 * which asks about unsaved changes first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Aurora.HDRSelectDialog;
using Aurora.Models;
using Aurora.TopToolbar.Views;
using Common.BatchProcessing;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Prism.Events;

namespace Aurora
{
    public partial class MainWindow : Window
    {
        private readonly HDRSelectModule _hdrSelectModule;
        private readonly BatchProcessingModule _batchModule;
        private readonly MainWindowModel _model;
        private readonly Dictionary<(Key, ModifierKeys), (Action Execute, Func<bool> CanExecute)> _keys;
        /// <summary>
        /// Set while the Files Close relay runs, so the close it makes passes.
        /// </summary>
        private bool _isClosingThroughRelay;

        public MainWindow(TopToolbarView toolbar)
        {
            InitializeComponent();
            // The start screen has just bound the relay; File > Exit, Ctrl+Q and the plug-in's
            // Cancel run it as the window's own close does.
            var close = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close;
            var closeApplication = close.ActionExecute;
            close.ActionExecute = () =>
            {
                _isClosingThroughRelay = true;
                closeApplication();
                _isClosingThroughRelay = false;
            };
            ToolbarHost.Content = toolbar;
            _hdrSelectModule = new HDRSelectModule();
            Views.Children.Add(_hdrSelectModule.View);
            _batchModule = new BatchProcessingModule();
            Views.Children.Add(_batchModule.LoadView);
            Views.Children.Add(_batchModule.HdrPropertiesView);
            Views.Children.Add(_batchModule.ProcessView);

            Application.Current.MainWindow = this;
            _model = new MainWindowModel();
            _keys = CreateKeys(_model);

            var events = EventContainer.EventInstance.EventAggregator;
            events.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            events.GetEvent<ShowProgress>().Subscribe(OnShowProgress, ThreadOption.UIThread);
            events.GetEvent<HideProgress>().Subscribe(() => Progress.Visibility = Visibility.Collapsed, ThreadOption.UIThread);
            events.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(isVisible => PresetsPanel.Visibility = ToVisibility(isVisible), ThreadOption.UIThread);
            events.GetEvent<RightPanelVisibilityChanged>().Subscribe(isVisible => RightPanel.Visibility = ToVisibility(isVisible), ThreadOption.UIThread);
            events.GetEvent<LayersVisibilityChangedEvent>().Subscribe(isVisible => LayersPanel.Visibility = ToVisibility(isVisible), ThreadOption.UIThread);
            events.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(isVisible => HistogramPanel.Visibility = ToVisibility(isVisible), ThreadOption.UIThread);
            events.GetEvent<ImageInfoVisibilityChangedEvent>().Subscribe(isVisible => ImageInfoPanel.Visibility = ToVisibility(isVisible), ThreadOption.UIThread);
            events.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
        }

        private static Dictionary<(Key, ModifierKeys), (Action, Func<bool>)> CreateKeys(MainWindowModel m)
        {
            Func<bool> always = () => true;
            return new Dictionary<(Key, ModifierKeys), (Action, Func<bool>)>
            {
                [(Key.O, ModifierKeys.Control)] = (m.OpenFilesExecute, m.OpenFilesCanExecute),
                [(Key.S, ModifierKeys.Control)] = (m.SaveFileExecute, m.SaveFileCanExecute),
                [(Key.E, ModifierKeys.Control)] = (m.ExportExecute, m.ExportCanExecute),
                [(Key.P, ModifierKeys.Control)] = (m.PrintExecute, m.PrintCanExecute),
                [(Key.Q, ModifierKeys.Control)] = (m.CloseCommand, always),
                [(Key.B, ModifierKeys.Control | ModifierKeys.Shift)] = (m.BatchProcessingExecute, m.BatchProcessingCanExecute),
                [(Key.Z, ModifierKeys.Control)] = (m.UndoExecute, m.UndoCanExecute),
                [(Key.Z, ModifierKeys.Control | ModifierKeys.Shift)] = (m.RedoExecute, m.RedoCanExecute),
                [(Key.OemPlus, ModifierKeys.Control)] = (m.ZoomInExecute, m.ZoomInCanExecute),
                [(Key.OemMinus, ModifierKeys.Control)] = (m.ZoomOutExecute, m.ZoomOutCanExecute),
                [(Key.D0, ModifierKeys.Control)] = (m.FitToScreenExecute, m.FitToScreenCanExecute),
                [(Key.D1, ModifierKeys.Control)] = (m.Zoom100Execute, m.Zoom100CanExecute),
                [(Key.F, ModifierKeys.None)] = (m.FullScreenExecute, m.GetFullScreenCanExecute),
                [(Key.Oem5, ModifierKeys.None)] = (m.CompareExecute, m.CompareCanExecute),
                [(Key.Q, ModifierKeys.None)] = (m.QuickCompareExecute, m.QuickCompareCanExecute),
                [(Key.OemCloseBrackets, ModifierKeys.None)] = (m.IncreaseBrushSizeExecute, m.IncreaseBrushSizeCanExecute),
                [(Key.OemOpenBrackets, ModifierKeys.None)] = (m.DiscreaseBrushSizeExecute, m.DiscreaseBrushSizeCanExecute),
                [(Key.OemCloseBrackets, ModifierKeys.Shift)] = (m.IncreaseBrushSoftnessExecute, m.IncreaseBrushSoftnessCanExecute),
                [(Key.OemOpenBrackets, ModifierKeys.Shift)] = (m.DiscreaseBrushSoftnessExecute, m.DiscreaseBrushSoftnessCanExecute),
                [(Key.X, ModifierKeys.None)] = (m.ChangeBrushModeExecute, m.ChangeBrushModeCanExecute),
                [(Key.I, ModifierKeys.Control)] = (m.InvertMaskExecute, m.InvertMaskCanExecute),
                [(Key.M, ModifierKeys.None)] = (m.ShowHideMaskExecute, m.ShowHideMaskCanExecute),
                [(Key.V, ModifierKeys.None)] = (m.MoveExecute, m.MoveCanExecute),
                [(Key.B, ModifierKeys.None)] = (m.BrushExecute, m.BrushCanExecute),
                [(Key.C, ModifierKeys.None)] = (m.CropExecute, m.CropCanExecute),
                [(Key.G, ModifierKeys.None)] = (m.GradientExecute, m.GradientCanExecute),
                [(Key.R, ModifierKeys.None)] = (m.RadialExecute, m.RadialCanExecute),
                [(Key.I, ModifierKeys.None)] = (m.PickerExecute, m.PickerCanExecute),
                [(Key.J, ModifierKeys.None)] = (m.ShowHideClippingExecute, always),
                [(Key.Tab, ModifierKeys.None)] = (m.ChangePanelsVisibilityExecute, m.ChangePanelsVisibilityCanExecute),
                [(Key.Enter, ModifierKeys.None)] = (m.CloseModeExecute, always),
                [(Key.OemCloseBrackets, ModifierKeys.Control)] = (m.RotateRightExecute, m.CanRotateRightExecute),
                [(Key.OemOpenBrackets, ModifierKeys.Control)] = (m.RotateLeftExecute, m.CanRotateLeftExecute),
            };
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.FocusedElement is TextBoxBase)
            {
                return;
            }

            if (e.Key == Key.Space)
            {
                _model.SetSpacePressed(true);
                e.Handled = true;
                return;
            }

            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (_keys.TryGetValue((key, Keyboard.Modifiers), out var command) && command.CanExecute())
            {
                command.Execute();
                e.Handled = true;
            }
        }

        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                _model.SetSpacePressed(false);
            }
        }

        /// <summary>
        /// A close from the title bar or Alt+F4 is put off and made again through the relay, once
        /// the window is no longer closing; a window already closed by then is left alone.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_isClosingThroughRelay)
            {
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(CloseThroughRelay));
            }

            base.OnClosing(e);
        }

        private void CloseThroughRelay()
        {
            if (!IsVisible)
            {
                return;
            }

            _model.CloseCommand();
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            if (module == NavigationToViewEnum.None)
            {
                return;
            }

            UIElement shown = module == NavigationToViewEnum.Open ? LoadDialog
                : module == NavigationToViewEnum.Login ? SignIn
                : module == NavigationToViewEnum.HDRSelectDialog ? _hdrSelectModule.View
                : module == NavigationToViewEnum.BatchProcessingLoad ? _batchModule.LoadView
                : module == NavigationToViewEnum.BatchProcessingHdrProperties ? _batchModule.HdrPropertiesView
                : module == NavigationToViewEnum.BatchProcessingProcess ? (UIElement)_batchModule.ProcessView
                : module == NavigationToViewEnum.Empty ? null
                : (UIElement)Editor;
            foreach (UIElement view in Views.Children)
            {
                view.Visibility = ToVisibility(view == shown);
            }
        }

        /// <summary>
        /// Histograms come from the render, off the UI thread.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            var storage = document.ImageStorage;
            storage.HistogramImagesChanged += images => Dispatcher.BeginInvoke(new Action(() => ShowImageData(storage)));
            ShowImageData(storage);
        }

        /// <summary>
        /// The size is read each time, as turning and cropping change it.
        /// </summary>
        private void ShowImageData(IImageStorage storage)
        {
            var info = storage.ImageInfo;
            HistogramPanel.Source = storage.HistogramImages?.HistogramCurvesGray;
            ImageInfoPanel.ItemsSource = new[]
            {
                InfoLine("File".Translate(), info.FileName),
                InfoLine("Size".Translate(), $"{info.CurrentImageSize.Width} x {info.CurrentImageSize.Height}"),
                InfoLine("Original size".Translate(), $"{info.ImageSize.Width} x {info.ImageSize.Height}"),
                InfoLine("Camera".Translate(), $"{info.CameraName} {info.CameraModel}"),
                InfoLine("ISO".Translate(), info.IsoSpeed),
                InfoLine("Shutter".Translate(), info.ShutterSpeed),
                InfoLine("Aperture".Translate(), $"f/{info.FNumber}"),
                InfoLine("Focal length".Translate(), $"{info.FocalLength} mm"),
                InfoLine("Focal length (35 mm)".Translate(), $"{info.FocalLength35mm} mm"),
                InfoLine("EV range".Translate(), $"{info.MinEV} .. {info.MaxEV}"),
                InfoLine("Brackets".Translate(), info.OriginalImagesCount)
            };
        }

        private static KeyValuePair<string, string> InfoLine(string label, object value)
        {
            return new KeyValuePair<string, string>(label, value?.ToString());
        }

        private void OnShowProgress(ProgressInfo progress)
        {
            ProgressText.Text = progress.Message;
            ProgressBar.IsIndeterminate = progress.IsIndeterminate;
            ProgressBar.Value = progress.IsProgressPercent ? progress.ProgressPercent
                : progress.ProgressTotal > 0 ? 100.0 * progress.ProgressCurrent / progress.ProgressTotal : 0;
            Progress.Visibility = Visibility.Visible;
        }

        private static Visibility ToVisibility(bool isVisible)
        {
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
