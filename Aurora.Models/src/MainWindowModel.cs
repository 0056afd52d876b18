/*
 * Routes the main window's menu and keyboard actions to command managers that are read once, at
 * construction, from a shared mediator container. Each Execute method forwards to one command, and
 * each CanExecute method returns that command's own answer, sometimes narrowed by the module
 * NavigationManager reports as current. Brush size and brush mode actions pick between the Brush
 * and DodgeAndBurn command variants according to that module. Space key changes are filtered so
 * that only real transitions are published as events. The FullScreen command's action is replaced
 * with a toggle that opens or closes a HandWindow showing the current image document.
 */
using System.Runtime.CompilerServices;
using Common.Core.Interfaces;
using Common.Hand.UserControls;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Prism.Events;

namespace Aurora.Models
{
    using Aurora.Core.Documents;
    using System;
    using System.Windows;

    /// <summary>
    /// Holds no image state of its own; every decision comes from the command managers, the current
    /// navigation module or the fullscreen window field.
    /// </summary>
    public class MainWindowModel
    {
        #region Fields

        /// <summary>
        /// The command manager fields are assigned only in Init, which the constructor runs, so
        /// they are set before any public method can be called; no method checks them for null.
        /// </summary>
        private ContentCommandManager _contentCommands;
        private FilesCommandManager _fileCommands;
        private HistoryCommandManager _historyCommands;
        private ModesCommandManager _modesCommands;
        private ToolsCommandManager _toolsCommands;
        private ImageCommandManager _imageCommands;
        private PanelsVisibiltyCommandManager _panelsVisibilityCommands;
        private BatchCommandManager _batchCommands;
        private MaskCommandManager _maskCommands;

        /// <summary>
        /// Used only by SetSpacePressed, to publish the space key down and up events.
        /// </summary>
        protected IEventAggregator _eventAggregator;

        /// <summary>
        /// Read from Application.Current.MainWindow once, during Init; FullScreenView creates the
        /// fullscreen window on this window's dispatcher and passes the window to HandWindow.
        /// </summary>
        private Window _mainWindow;
        /// <summary>
        /// Non-null exactly while a fullscreen window is open; it is cleared both by the toggle and
        /// by the window's Closed handler, and FullScreenView uses it to decide whether to open or
        /// close.
        /// </summary>
        private HandWindow _fullscreenWindow;
        /// <summary>
        /// Nullable so that the first call always publishes: null equals neither true nor false, so
        /// even a first SetSpacePressed(false) raises the key-up event.
        /// </summary>
        private bool? _isSpaceKeyPressed;
        #endregion

        public MainWindowModel()
        {
            // All command managers and the fullscreen hook are wired here, so the model must be
            // created after the mediator container and the application's main window are set.
            this.Init();
        }

        /// <summary>
        /// The Execute and CanExecute pairs below forward straight to one command each and add no
        /// checks of their own, unless a comment says otherwise.
        /// </summary>
        public void CompareExecute()
        {
            this._contentCommands.Compare.Execute();
        }

        public bool CompareCanExecute()
        {
            bool compareCommandCanExecute = this._contentCommands.Compare.CanExecute();

            return compareCommandCanExecute;
        }
        
        public void QuickCompareExecute()
        {
            this._contentCommands.QuickCompare.Execute();
        }

        public bool QuickCompareCanExecute()
        {
            bool quickCompareCommandCanExecute = this._contentCommands.QuickCompare.CanExecute();

            return quickCompareCommandCanExecute;
        }

        public void ZoomInExecute()
        {
            this._contentCommands.ZoomIn.Execute();
        }

        public bool ZoomInCanExecute()
        {
            bool zoomInCommandCanExecute = this._contentCommands.ZoomIn.CanExecute();

            return zoomInCommandCanExecute;
        }

        public void ZoomOutExecute()
        {
            this._contentCommands.ZoomOut.Execute();
        }

        public bool ZoomOutCanExecute()
        {
            bool zoomOutCommandCanExecute = this._contentCommands.ZoomOut.CanExecute();

            return zoomOutCommandCanExecute;
        }

        public void FitToScreenExecute()
        {
            this._contentCommands.FitToScreen.Execute();
        }

        public bool FitToScreenCanExecute()
        {
            bool fitToScreenCommandCanExecute = this._contentCommands.FitToScreen.CanExecute();

            return fitToScreenCommandCanExecute;
        }

        public void Zoom100Execute()
        {
            this._contentCommands.Zoom100.Execute();
        }

        public bool Zoom100CanExecute()
        {
            bool zoom100CommandCanExecute = this._contentCommands.Zoom100.CanExecute();

            return zoom100CommandCanExecute;
        }

        /// <summary>
        /// Init sets FullScreenView as this command's ActionExecute, so this command belongs to the
        /// fullscreen toggle in this class.
        /// </summary>
        public void FullScreenExecute()
        {
            this._contentCommands.FullScreen.Execute();
        }

        public bool GetFullScreenCanExecute()
        {
            return this._contentCommands.FullScreen.CanExecute();
        }

        public void OpenFilesExecute()
        {
            this._fileCommands.Open.Execute();
        }

        public bool OpenFilesCanExecute()
        {
            bool openCommandCanExecute = this._fileCommands.Open.CanExecute();

            return openCommandCanExecute;
        }

        public void SaveFileExecute()
        {
            this._fileCommands.Save.Execute();
        }

        public bool SaveFileCanExecute()
        {
            bool saveCommandCanExecute = this._fileCommands.Save.CanExecute();

            return saveCommandCanExecute;
        }
        
        public void PrintExecute()
        {
            this._fileCommands.Print.Execute();
        }

        public bool PrintCanExecute()
        {
            bool printCommandCanExecute = this._fileCommands.Print.CanExecute();

            return printCommandCanExecute;
        }

        public void ExportExecute()
        {
            this._fileCommands.Export.Execute();
        }

        public bool ExportCanExecute()
        {
            // Reads the Export command's state, despite the local variable's name.
            bool printCommandCanExecute = this._fileCommands.Export.CanExecute();

            return printCommandCanExecute;
        }

        /// <summary>
        /// Runs Close with no availability check; this class has no matching CanExecute for it.
        /// </summary>
        public void CloseCommand()
        {
            this._fileCommands.Close.Execute();
        }
        
        public void BatchProcessingExecute()
        {
            this._batchCommands.ShowBatch.Execute();
        }

        public bool BatchProcessingCanExecute()
        {
            bool batchCommandCanExecute = this._batchCommands.ShowBatch.CanExecute();

            return batchCommandCanExecute;
        }

        public void UndoExecute()
        {
            this._historyCommands.Undo.Execute();
        }

        public bool UndoCanExecute()
        {
            bool undoCommandCanExecute = this._historyCommands.Undo.CanExecute();

            return undoCommandCanExecute;
        }

        public void RedoExecute()
        {
            this._historyCommands.Redo.Execute();
        }

        public bool RedoCanExecute()
        {
            bool redoCommandCanExecute = this._historyCommands.Redo.CanExecute();

            return redoCommandCanExecute;
        }

        /// <summary>
        /// Chooses the command by the current module: Brush uses DescreaseBrushSize and
        /// DodgeAndBurn uses DescreaseBrushSizeDnB. In any other module, for example Crop, the call
        /// does nothing.
        /// </summary>
        public void DiscreaseBrushSizeExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();

            if (currentModule == NavigationToViewEnum.Brush)
            {
                this._modesCommands.DescreaseBrushSize.Execute();
            }
            else if (currentModule == NavigationToViewEnum.DodgeAndBurn)
            {
                this._modesCommands.DescreaseBrushSizeDnB.Execute();
            }
        }

        /// <summary>
        /// True only when the module is Brush or DodgeAndBurn and the DescreaseBrushSize command
        /// also allows it; both values are computed before they are combined.
        /// </summary>
        public bool DiscreaseBrushSizeCanExecute()
        {
            bool brushCommandsCanExecute = this.BrushCommandsCanExecute();
            bool decreaseBrushSizeCommandCanExecute = this._modesCommands.DescreaseBrushSize.CanExecute();

            bool discreaseBrushSizeCanExecute = brushCommandsCanExecute && decreaseBrushSizeCommandCanExecute;

            return discreaseBrushSizeCanExecute;
        }

        /// <summary>
        /// Same module dispatch as the decrease action: Brush runs IncreaseBrushSize, DodgeAndBurn
        /// runs IncreaseBrushSizeDnB, and any other module does nothing.
        /// </summary>
        public void IncreaseBrushSizeExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();

            if (currentModule == NavigationToViewEnum.Brush)
            {
                this._modesCommands.IncreaseBrushSize.Execute();
            }
            else if(currentModule == NavigationToViewEnum.DodgeAndBurn)
            {
                this._modesCommands.IncreaseBrushSizeDnB.Execute();
            }
        }

        /// <summary>
        /// Combines the Brush or DodgeAndBurn module gate with the IncreaseBrushSize command's own
        /// answer.
        /// </summary>
        public bool IncreaseBrushSizeCanExecute()
        {
            bool brushCommandsCanExecute = this.BrushCommandsCanExecute();
            bool increaseBrushSizeCommandCanExecute = this._modesCommands.IncreaseBrushSize.CanExecute();

            bool increaseBrushSizeCanExecute = brushCommandsCanExecute && increaseBrushSizeCommandCanExecute;

            return increaseBrushSizeCanExecute;
        }

        /// <summary>
        /// Unlike brush size, softness has no per-module variant; the same command runs in every
        /// module, and only the matching CanExecute applies the module gate.
        /// </summary>
        public void DiscreaseBrushSoftnessExecute()
        {
            this._modesCommands.DescreaseBrushSoftness.Execute();
        }

        public bool DiscreaseBrushSoftnessCanExecute()
        {
            bool brushCommandsCanExecute = this.BrushCommandsCanExecute();
            bool decreaseBrushSoftnessCommandCanExecute = this._modesCommands.DescreaseBrushSoftness.CanExecute();

            bool discreaseBrushSoftnessCanExecute = brushCommandsCanExecute && decreaseBrushSoftnessCommandCanExecute;

            return discreaseBrushSoftnessCanExecute;
        }

        public void IncreaseBrushSoftnessExecute()
        {
            this._modesCommands.IncreaseBrushSoftness.Execute();
        }

        public bool IncreaseBrushSoftnessCanExecute()
        {
            bool brushCommandsCanExecute = this.BrushCommandsCanExecute();
            bool increaseBrushSoftnessCommandCanExecute = this._modesCommands.IncreaseBrushSoftness.CanExecute();

            bool increaseBrushSoftnessCanExecute = brushCommandsCanExecute && increaseBrushSoftnessCommandCanExecute;

            return increaseBrushSoftnessCanExecute;
        }

        /// <summary>
        /// Shared module gate for the size and softness actions; it reads the current module again
        /// on each call, so the result follows navigation changes at once.
        /// </summary>
        private bool BrushCommandsCanExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();
            bool brushCommandsCanExecute = currentModule == NavigationToViewEnum.Brush ||
                                           currentModule == NavigationToViewEnum.DodgeAndBurn;

            return brushCommandsCanExecute;
        }

        public void InvertMaskExecute()
        {
            this._maskCommands.InvertMask.Execute();
        }

        public bool InvertMaskCanExecute()
        {
            bool maskCommandCanExecute = this._maskCommands.InvertMask.CanExecute();

            return maskCommandCanExecute;
        }

        /// <summary>
        /// Brush runs ChangeBrushMode and DodgeAndBurn runs ChangeDodgeBurnBrushMode; other modules
        /// fall through the switch and nothing runs.
        /// </summary>
        public void ChangeBrushModeExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();

            switch (currentModule)
            {
                case NavigationToViewEnum.Brush:
                    this._modesCommands.ChangeBrushMode.Execute();
                    break;
                case NavigationToViewEnum.DodgeAndBurn:
                    this._modesCommands.ChangeDodgeBurnBrushMode.Execute();
                    break;
            }
        }

        /// <summary>
        /// Depends only on the module and not on either mode command's CanExecute. For example,
        /// Brush gives true and Gradient gives false, the same result as BrushCommandsCanExecute.
        /// </summary>
        public bool ChangeBrushModeCanExecute()
        {
            bool changeBrushModeCanExecute = false;

            var currentModule = NavigationManager.Instance.GetCurrentModule();
            switch (currentModule)
            {
                case NavigationToViewEnum.Brush:
                    changeBrushModeCanExecute = true;
                    break;
                case NavigationToViewEnum.DodgeAndBurn:
                    changeBrushModeCanExecute = true;
                    break;
            }

            return changeBrushModeCanExecute;
        }

        /// <summary>
        /// Narrower than the other brush gates: mask visibility is offered only in Brush, not in
        /// DodgeAndBurn.
        /// </summary>
        public bool ShowHideMaskCanExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();
            bool showHideMaskCanExecute = currentModule == NavigationToViewEnum.Brush;

            return showHideMaskCanExecute;
        }

        /// <summary>
        /// Runs the mask command whatever the module; any module restriction comes only from
        /// ShowHideMaskCanExecute.
        /// </summary>
        public void ShowHideMaskExecute()
        {
            this._maskCommands.SwitchMaskVisibility.Execute();
        }

        public void MoveExecute()
        {
            this._toolsCommands.Move.Execute();
        }

        public bool MoveCanExecute()
        {
            bool moveCommandCanExecute = false;

            return moveCommandCanExecute;
        }

        public void BrushExecute()
        {
            this._toolsCommands.Brush.Execute();
        }

        public bool BrushCanExecute()
        {
            bool brushCommandCanExecute = this._toolsCommands.Brush.CanExecute();

            return brushCommandCanExecute;
        }

        public void CropExecute()
        {
            this._toolsCommands.Crop.Execute();
        }

        public bool CropCanExecute()
        {
            bool cropCommandCanExecute = this._toolsCommands.Crop.CanExecute();

            return cropCommandCanExecute;
        }

        public void GradientExecute()
        {
            this._toolsCommands.Gradient.Execute();
        }

        public bool GradientCanExecute()
        {
            bool gradientCommandCanExecute = this._toolsCommands.Gradient.CanExecute();

            return gradientCommandCanExecute;
        }

        public void RadialExecute()
        {
            this._toolsCommands.Radial.Execute();
        }

        public bool RadialCanExecute()
        {
            bool radialCommandCanExecute = this._toolsCommands.Radial.CanExecute();

            return radialCommandCanExecute;
        }

        public void ChangePanelsVisibilityExecute()
        {
            this._panelsVisibilityCommands.PanelsVisibilityChange.Execute();
        }

        /// <summary>
        /// Runs the clipping toggle with no availability check; this class has no matching
        /// CanExecute for it.
        /// </summary>
        public void ShowHideClippingExecute()
        {
            this._toolsCommands.ShowHideClipping.Execute();
        }

        public bool ChangePanelsVisibilityCanExecute()
        {
            bool panelsVisibilityCommandCanExecute = this._panelsVisibilityCommands.PanelsVisibilityChange.CanExecute();

            return panelsVisibilityCommandCanExecute;
        }

        /// <summary>
        /// Finishes whichever tool mode is active by running that module's Done command. Modules
        /// with no case in the switch are ignored, so the call is a no-op outside these six.
        /// </summary>
        public void CloseModeExecute()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();

            switch (currentModule)
            {
                case NavigationToViewEnum.Brush:
                    this._modesCommands.BrushDone.Execute();
                    break;
                case NavigationToViewEnum.Radial:
                    this._modesCommands.RadialDone.Execute();
                    break;
                case NavigationToViewEnum.Gradient:
                    this._modesCommands.GradientDone.Execute();
                    break;
                case NavigationToViewEnum.Move:
                    this._modesCommands.MoveDone.Execute();
                    break;
                case NavigationToViewEnum.Crop:
                    this._modesCommands.CropDone.Execute();
                    break;
                case NavigationToViewEnum.DodgeAndBurn:
                    this._modesCommands.DodgeAndBurnDone.Execute();
                    break;
            }
        }

        public void PickerExecute()
        {
            this._toolsCommands.ColorPicker.Execute();
        }

        /// <summary>
        /// Reads the color picker command's state, despite the local variable's name.
        /// </summary>
        public bool PickerCanExecute()
        {
            bool clippingCanExecute = this._toolsCommands.ColorPicker.CanExecute();

            return clippingCanExecute;
        }

        public void RotateRightExecute()
        {
            this._imageCommands.RotateRight.Execute();
        }

        public bool CanRotateRightExecute()
        {
            bool rotateRightCanExecute = this._imageCommands.RotateRight.CanExecute();

            return rotateRightCanExecute;
        }

        public void RotateLeftExecute()
        {
            this._imageCommands.RotateLeft.Execute();
        }

        public bool CanRotateLeftExecute()
        {
            bool rotateLeftCanExecute = this._imageCommands.RotateLeft.CanExecute();

            return rotateLeftCanExecute;
        }

        /// <summary>
        /// Publishes only on a change of state. For example, the calls true, true, true, false
        /// publish one SpaceKeyDownEvent and then one SpaceKeyUpEvent; the repeated true calls
        /// return early.
        /// </summary>
        public void SetSpacePressed(bool isPressed)
        {
            if (_isSpaceKeyPressed == isPressed)
            {
                return;
            }

            // The stored state is updated before publishing, so a handler that calls back into
            // this method with the same value returns early and does not publish again.
            _isSpaceKeyPressed = isPressed;
            if (isPressed)
            {
                _eventAggregator.GetEvent<SpaceKeyDownEvent>().Publish();
            }
            else
            {
                _eventAggregator.GetEvent<SpaceKeyUpEvent>().Publish();
            }
        }
        #region Private methods

        /// <summary>
        /// Takes the event aggregator, the main window and every command manager from shared
        /// singletons; the managers are the same instances other parts of the program reach through
        /// the mediator.
        /// </summary>
        private void Init()
        {
            this._eventAggregator = EventContainer.EventInstance.EventAggregator;

            this._mainWindow = Application.Current.MainWindow;

            // One mediator lookup supplies all nine managers; the fields keep those references for
            // the life of the model.
            ICommonCommandMediatorContainer commandContainer =
                CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            this._contentCommands = commandContainer.ContentCommands;
            this._fileCommands = commandContainer.FilesCommands;
            this._historyCommands = commandContainer.HistoryCommands;
            this._modesCommands = commandContainer.ModesCommands;
            this._toolsCommands = commandContainer.ToolsCommands;
            this._imageCommands = commandContainer.ImageCommands;
            this._panelsVisibilityCommands = commandContainer.PanelsVisibilityCommands;
            this._batchCommands = commandContainer.BatchCommands;
            this._maskCommands = commandContainer.MaskCommands;

            // Replaces the FullScreen command's action with this model's toggle, so fullscreen
            // handling belongs to this instance. A second MainWindowModel would take the action
            // over in the same way.
            this._contentCommands.FullScreen.ActionExecute = this.FullScreenView;
        }

        /// <summary>
        /// Toggles fullscreen: if a fullscreen window exists it is closed, otherwise a new one is
        /// created and shown.
        /// </summary>
        private void FullScreenView()
        {
            if (this._fullscreenWindow != null)
            {
                // Closing runs on the fullscreen window's own dispatcher. Closing the window also
                // triggers FullscreenWindowOnClosed, which resets fullscreen mode in
                // NavigationManager and clears the field.
                this._fullscreenWindow.Dispatcher.Invoke((() =>
                {
                    this._fullscreenWindow.Close();
                    this._fullscreenWindow = null;
                }));
            }
            else
            {
                // The new window is built on the main window's dispatcher, so the toggle can be
                // run from a call that is not on the UI thread.
                _mainWindow.Dispatcher.Invoke(() =>
                {
                    // The window gets the main window and the image document current at this
                    // moment; a later document change does not replace the document passed in
                    // here.
                    this._fullscreenWindow =
                        new HandWindow(this._mainWindow, AuroraImageDocumentContainer.Instance.CurrentImageDocument);

                    // Fullscreen mode is set before the window is shown, and
                    // FullscreenWindowOnClosed resets it when the window closes.
                    NavigationManager.Instance.SetFullscreenModeAurora(true);

                    // Subscribing to Closed means a window closed some other way than the toggle
                    // still resets the mode and the field, so the next toggle opens a new window
                    // instead of trying to close an old one.
                    this._fullscreenWindow.Closed += this.FullscreenWindowOnClosed;
                    this._fullscreenWindow.Show();
                });
            }
        }

        /// <summary>
        /// Runs on every close of the fullscreen window, whether it came from the toggle or
        /// elsewhere. It leaves the field null, which FullScreenView reads as meaning that no
        /// fullscreen window is open.
        /// </summary>
        private void FullscreenWindowOnClosed(object sender, EventArgs eventArgs)
        {
            NavigationManager.Instance.SetFullscreenModeAurora(false);
            this._fullscreenWindow = null;
        }
        #endregion
    }
}
