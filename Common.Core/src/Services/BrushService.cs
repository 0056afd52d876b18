/*
 * Wraps the brush manager for the brush, mask and gradient tools and decides when a finished edit
 * becomes a history step. Creating a controller resets a stroke flag and may store the layout
 * name, and Stroke sets the flag. SaveBrush records a step only when at least one stroke happened,
 * while the gradient save methods always record one. Labels use the stored layout name or a name
 * passed in by the caller.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using MiplWrapper;
using System;
using System.Windows;

namespace Common.Core.Services
{
    public class BrushService
    {
        private HistoryService _historyService;
        private BrushManager _brushManager;

        /// <summary>
        /// Source of the history labels. Only CreateMiplBrushController(ILayout) sets it, so after
        /// CreateMiplBrushControllerWithoutName the previous layout's name is still used.
        /// </summary>
        private string _layoutName;
        /// <summary>
        /// False after any controller creation and true after the first Stroke; SaveBrush and
        /// IsBrushExist both read it.
        /// </summary>
        private bool _isStroke;

        public uint IDLayer => _brushManager.IDLayer;

        //CTOR
        public BrushService(HistoryService historyService, BrushManager brushManager)
        {
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (brushManager == null) throw new ArgumentNullException(nameof(brushManager));
            _historyService = historyService;
            _brushManager = brushManager;
        }

        //Begin Update
        public void BeginUpdate()
        {
            _brushManager.BeginUpdate();
        }

        //End Update
        public void EndUpdate()
        {
            _brushManager.EndUpdate();
        }

        //Create MiplBrushController
        public void CreateMiplBrushController(ILayout layout)
        {
            _isStroke = false;
            _layoutName = layout.Name;
            _brushManager.CreateMiplBrushController(layout);
        }

        public void CreateMiplBrushControllerWithoutName(ILayout layout)
        {
            _isStroke = false;
            _brushManager.CreateMiplBrushController(layout);
        }
        //Set Brush Setting
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _brushManager.SetBrushSetting(brushSetting);
        }

        //Set Mask Setting
        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            _brushManager.SetMaskSetting(maskSetting);
        }

        //Force Density Feather Applying
        public void ForceDensityFeatherApplying()
        {
            _brushManager.ForceDensityFeatherApplying();
        }


        //Set BrushMode
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushManager.SetBrushMode(brushMode);
        }

        //Start Brush
        public void StartBrush()
        {
            _brushManager.StartBrush();
        }

        //Finish Processing
        public void FinishBrush()
        {
            // Finishing records nothing; history steps come only from SaveBrush or the gradient
            // save methods.
            _brushManager.FinishBrush();
        }

        //Save Linear Gradient
        public void SaveLinearGradient()
        {
            // The gradient saves don't check the stroke flag, so each call adds a step even when
            // no brush stroke was made.
            var name = string.Format(TranslatorExtension.Translate("{0}: Gradient Mask Applied"), _layoutName);
            _historyService.AddStep(name, null, true);
        }

        //Save Radial Gradient
        public void SaveRadialGradient()
        {
            var name = string.Format(TranslatorExtension.Translate("{0}: Gradient Mask Applied"), _layoutName);
            // Uses the same label as the linear gradient, so the history shows no difference
            // between the two kinds.
            _historyService.AddStep(name, null, true);
        }

        //Save Brush
        public void SaveBrush()
        {
            //if there are no strokes, there is no need to save
            if (!_isStroke)
                return;

            //History
            var name = string.Format(TranslatorExtension.Translate("{0}: Strokes Finished"), _layoutName);
            _historyService.AddStep(name, null, true);
        }

        /// <summary>
        /// Applies the same stroke check as SaveBrush(), but labels the step with the name passed
        /// in instead of the stored layout name.
        /// </summary>
        public void SaveBrush(string custonLayoutName)
        {
            //if there are no strokes, there is no need to save
            if (!_isStroke)
                return;

            //History
            var name = string.Format(TranslatorExtension.Translate("{0}: Strokes Finished"), custonLayoutName);
            _historyService.AddStep(name, null, true);
        }

        //Cancel Brush
        public void CancelBrush()
        {
            // Cancelling does not reset the stroke flag; only creating a new controller does that.
            _brushManager.CancelBrush();
        }

        //Apply Linear Gradient
        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            // Applying a gradient, previewed or not, records no history; SaveLinearGradient or
            // SaveRadialGradient adds the step.
            _brushManager.ApplyLinearGradient(setting, isPreview);
        }

        //Apply Radial Gradient
        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyRadialGradient(setting, isPreview);
        }

        //Stroke
        public void Stroke(Point point)
        {
            _brushManager.Stroke(point);

            // Only the first stroke changes the flag; later strokes leave it true.
            if (!_isStroke)
            {
                _isStroke = true;
            }
        }

        //Start Receive Mask
        public void StartReceiveMask()
        {
            _brushManager.StartReceiveMask();
        }

        //Stop Receive Mask
        public void StopReceiveMask()
        {
            _brushManager.StopReceiveMask();
        }

        public void FreeResources()
        {
            _brushManager.FreeResources();
        }

        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            _brushManager.SetBrushImageOrientation(flipRotateInfo);
        }

        public bool IsBrushExist()
        {
            // Reports whether Stroke has run since the last controller creation, not whether a
            // controller exists.
            return _isStroke;
        }
    }
}
