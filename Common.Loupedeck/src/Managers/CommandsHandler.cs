/*
 * Turns console command messages into calls on the application's command managers, which are
 * fetched once from the command mediator when the singleton is first used. ExecuteCommand parses
 * the message name into LoupedeckCommands and dispatches it. Most cases run a command only when
 * CanExecute allows it. HSL reset cases first switch the HSL panel to the matching tab and then
 * hand the message to AdjustmentsHandler, and preset cases pass on a numeric parameter. The three
 * HSL* methods wrap the panel tab commands and serve both the mode and the reset cases.
 */
using Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Enums;
using Prism.Events;
using System;

namespace Common.Loupedeck.Managers
{

    internal class CommandsHandler
    {
        private static readonly object syncRoot = new object();
        /// <summary>
        /// Kept alongside the managers because crop is confirmed by publishing an event, not
        /// through a command.
        /// </summary>
        private IEventAggregator _eventAggregator;
        private ContentCommandManager _contentCommands;
        private FilesCommandManager _fileCommands;
        private HistoryCommandManager _historyCommands;
        private PresetsCommandManager _presetsCommands;
        private PanelsVisibiltyCommandManager _panelsCommands;
        private ToolsCommandManager _toolsCommands;
        private ModesCommandManager _modesCommands;

        private static CommandsHandler _instance;
        /// <summary>
        /// Same double-checked lazy creation as the other singletons, so the constructor's lookups
        /// run once, inside the lock.
        /// </summary>
        public static CommandsHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new CommandsHandler();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// All manager references are read here, once, on first Instance access; a manager replaced
        /// in the mediator later is not seen.
        /// </summary>
        private CommandsHandler()
        {
            Init();
        }

        private void Init()
        {
            // The common container is asked for once, and every manager below is a property of
            // that one object.
            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _contentCommands = mediator.ContentCommands;
            _fileCommands = mediator.FilesCommands;
            _historyCommands = mediator.HistoryCommands;
            _presetsCommands = mediator.PresetsCommands;
            _panelsCommands = mediator.PanelsVisibilityCommands;
            _toolsCommands = mediator.ToolsCommands;
            _modesCommands = mediator.ModesCommands;
        }

        public void ExecuteCommand(LoupedeckRecievedData data)
        {
            // LoupedeckDataHandler already routes only Command messages here; this check stops a
            // direct caller from running an adjustment message as a command.
            if(data.Type != LoupedeckCommandType.Command) return;
            // Name must match a LoupedeckCommands member exactly, case included, and unknown names
            // end here. Enum.TryParse also accepts a numeric string, which selects the member with
            // that value.
            if (!Enum.TryParse(data.Name , out LoupedeckCommands command)) return;

            switch (command)
            {
                // Guarded cases ask CanExecute first, so a press made while the action is
                // unavailable does nothing.
                case LoupedeckCommands.Export:
                    if (_fileCommands.Export.CanExecute()) _fileCommands.Export.Execute();
                    break;
                case LoupedeckCommands.Redo:
                    if (_historyCommands.Redo.CanExecute()) _historyCommands.Redo.Execute();
                    break;
                case LoupedeckCommands.Undo:
                    if(_historyCommands.Undo.CanExecute()) _historyCommands.Undo.Execute();
                    break;
                case LoupedeckCommands.FullScreen:
                    if (_contentCommands.FullScreen.CanExecute()) _contentCommands.FullScreen.Execute();
                    break;
                // The Hue tab is shown first, then AdjustmentsHandler resets the effect named by
                // the message. All eight hue slots share this path and differ only in the message
                // passed on, and the saturation and luminance groups below keep the same order.
                case LoupedeckCommands.ResetColorHue1:
                case LoupedeckCommands.ResetColorHue2:
                case LoupedeckCommands.ResetColorHue3:
                case LoupedeckCommands.ResetColorHue4:
                case LoupedeckCommands.ResetColorHue5:
                case LoupedeckCommands.ResetColorHue6:
                case LoupedeckCommands.ResetColorHue7:
                case LoupedeckCommands.ResetColorHue8:
                    HSLSetHueVisible();
                    AdjustmentsHandler.Instance.ResetEffect(data);
                    break;
                case LoupedeckCommands.ResetColorSat1:
                case LoupedeckCommands.ResetColorSat2:
                case LoupedeckCommands.ResetColorSat3:
                case LoupedeckCommands.ResetColorSat4:
                case LoupedeckCommands.ResetColorSat5:
                case LoupedeckCommands.ResetColorSat6:
                case LoupedeckCommands.ResetColorSat7:
                case LoupedeckCommands.ResetColorSat8:
                    HSLSetSaturationVisible();
                    AdjustmentsHandler.Instance.ResetEffect(data);
                    break;
                case LoupedeckCommands.ResetColorLum1:
                case LoupedeckCommands.ResetColorLum2:
                case LoupedeckCommands.ResetColorLum3:
                case LoupedeckCommands.ResetColorLum4:
                case LoupedeckCommands.ResetColorLum5:
                case LoupedeckCommands.ResetColorLum6:
                case LoupedeckCommands.ResetColorLum7:
                case LoupedeckCommands.ResetColorLum8:
                    HSLSetLuminanceVisible();
                    AdjustmentsHandler.Instance.ResetEffect(data);
                    break;

                // Global adjustments are reset without touching the HSL panel tab.
                case LoupedeckCommands.ResetContrast:
                case LoupedeckCommands.ResetExposure:
                case LoupedeckCommands.ResetShadows:
                case LoupedeckCommands.ResetWhites:
                case LoupedeckCommands.ResetBlacks:
                case LoupedeckCommands.ResetVibrance:
                case LoupedeckCommands.ResetTint:
                case LoupedeckCommands.ResetTemperature:
                case LoupedeckCommands.ResetSaturation:
                case LoupedeckCommands.ResetHighlights:
                case LoupedeckCommands.ResetClarity:
                case LoupedeckCommands.ResetColorContrast:
                case LoupedeckCommands.ResetPolarizing:
                case LoupedeckCommands.ResetHDRDenoise:
                    AdjustmentsHandler.Instance.ResetEffect(data);
                    break;
                // CommandParameters must be an integer string: "3" selects preset 3, while "" or
                // "abc" fails TryParse and the press is ignored. SetPreset runs without a
                // CanExecute check.
                case LoupedeckCommands.ApplyDevelopPreset:
                    if (int.TryParse(data.CommandParameters, out var preset))
                        _presetsCommands.SetPreset.Execute(preset);
                    break;
                // Parsed the same way as above, but the number selects a preset group instead of a
                // preset.
                case LoupedeckCommands.ApplyPresetGroup:
                    if (int.TryParse(data.CommandParameters, out var presetGroup))
                        _presetsCommands.SelectGroup.Execute(presetGroup);
                    break;
                // Mode buttons only switch the HSL tab and change no value.
                case LoupedeckCommands.ModeHue:
                    HSLSetHueVisible();
                    break;
                case LoupedeckCommands.ModeSaturation:
                    HSLSetSaturationVisible();
                    break;
                case LoupedeckCommands.ModeLuminance:
                    HSLSetLuminanceVisible();
                    break;
                case LoupedeckCommands.BeforeAfter:
                    if (_contentCommands.Compare.CanExecute()) _contentCommands.Compare.Execute();
                    break;
                case LoupedeckCommands.Brush:
                    if (_toolsCommands.Brush.CanExecute()) _toolsCommands.Brush.Execute();
                    break;
                // Apply cases use the mode managers' Done commands, while opening a tool uses the
                // tools manager.
                case LoupedeckCommands.BrushApply:
                    if (_modesCommands.BrushDone.CanExecute()) _modesCommands.BrushDone.Execute();
                    break;
                case LoupedeckCommands.GradientMask:
                    if (_toolsCommands.Gradient.CanExecute()) _toolsCommands.Gradient.Execute();
                    break;
                case LoupedeckCommands.GradientApply:
                    if (_modesCommands.GradientDone.CanExecute()) _modesCommands.GradientDone.Execute();
                    break;
                case LoupedeckCommands.RadialMask:
                    if (_toolsCommands.Radial.CanExecute()) _toolsCommands.Radial.Execute();
                    break;
                case LoupedeckCommands.RadialApply:
                    if (_modesCommands.RadialDone.CanExecute()) _modesCommands.RadialDone.Execute();
                    break;
                case LoupedeckCommands.ZoomIn:
                    if (_contentCommands.ZoomIn.CanExecute()) _contentCommands.ZoomIn.Execute();
                    break;
                case LoupedeckCommands.ZoomOut:
                    if (_contentCommands.ZoomOut.CanExecute()) _contentCommands.ZoomOut.Execute();
                    break;
                case LoupedeckCommands.ChangeZoomMode:
                    if (_contentCommands.ChangeZoomMode.CanExecute()) _contentCommands.ChangeZoomMode.Execute();
                    break;
                case LoupedeckCommands.Crop:
                    if (_toolsCommands.Crop.CanExecute()) _toolsCommands.Crop.Execute();
                    break;
                case LoupedeckCommands.ApplyCrop:
                    // Crop is confirmed by publishing CropExecuteEvent with true to its
                    // subscribers, not by a command, so no CanExecute gate applies.
                    _eventAggregator.GetEvent<CropExecuteEvent>().Publish(true);
                    break;
                case LoupedeckCommands.ResetCropSize:
                    // Runs without a CanExecute check, unlike most cases.
                    _modesCommands.ResetCropControl.Execute();
                    break;
                // Members of LoupedeckCommands that have no case here are ignored.
                default:
                    break;
            }
        }
        /// <summary>
        /// Shared by ModeHue and the hue reset cases; the two methods below do the same for
        /// saturation and luminance.
        /// </summary>
        public void HSLSetHueVisible()
        {
            _panelsCommands.HSLSetHueVisible.Execute();
        }
        public void HSLSetSaturationVisible()
        {
            _panelsCommands.HSLSetSaturationVisible.Execute();
        }
        public void HSLSetLuminanceVisible()
        {
            _panelsCommands.HSLSetLuminanceVisible.Execute();
        }
    }
}
