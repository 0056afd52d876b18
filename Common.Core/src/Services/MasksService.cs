/*
 * Applies mask commands to a layer, adjustment or filter through the mask manager, refreshes the
 * layout's stored mask and its preview through the layers manager, and records each change that
 * alters the mask as one translated history step named after the layout. Copying changes no mask,
 * so it records nothing, and showing or hiding the mask only passes the switch on. CanCopy tells
 * whether the current layout has a mask to copy.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Localizer.Helpers;
using System;

namespace Common.Core.Services
{
    public class MasksService : IMasksService
    {
        private HistoryService _historyService;
        private MaskManager _maskManager;
        private ILayersManager _layersManager;

        //CTOR
        public MasksService(HistoryService historyService, MaskManager maskManager, ILayersManager layersManager)
        {
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (maskManager == null) throw new ArgumentNullException(nameof(maskManager));
            if (layersManager == null) throw new ArgumentNullException(nameof(layersManager));
            _historyService = historyService;
            _maskManager = maskManager;
            _layersManager = layersManager;
        }

        public bool CanCopy => _layersManager.CurrentLayout?.Mask != null;

        //Clear Mask
        public void ClearMask(uint idLayout)
        {
            _maskManager.ClearMask(idLayout);
            UpdateLayoutMask(idLayout);
            AddStep("{0}: Mask Cleared", idLayout);
        }

        //Invert Mask
        public void InvertMask(uint idLayout)
        {
            _maskManager.InvertMask(idLayout);
            UpdateLayoutMask(idLayout);
            AddStep("{0}: Mask Inverted", idLayout);
        }

        //Fill Mask
        public void FillMask(uint idLayout)
        {
            _maskManager.FillMask(idLayout);
            UpdateLayoutMask(idLayout);
            AddStep("{0}: Mask Filled", idLayout);
        }

        //Copy Mask
        public void CopyMask(uint idLayout)
        {
            _maskManager.CopyMask(idLayout);
        }

        //Paste Mask
        public void PasteMask(uint idLayout)
        {
            _maskManager.PasteMask(idLayout);
            UpdateLayoutMask(idLayout);
            AddStep("{0}: Mask Pasted", idLayout);
        }

        //Show Mask
        public void ShowMask(bool isShow)
        {
            _maskManager.ShowMask(isShow);
        }

        /// <summary>
        /// Reads the changed mask back into the layout, caches it under its new state and
        /// refreshes its thumbnail. It waits for the read, so the step that follows names the mask.
        /// </summary>
        private void UpdateLayoutMask(uint idLayout)
        {
            _layersManager.LayoutMaskUpdate(idLayout, false, true).Wait();
        }

        private void AddStep(string format, uint idLayout)
        {
            var name = string.Format(TranslatorExtension.Translate(format), GetLayoutName(idLayout));
            _historyService.AddStep(name, null, true);
        }

        /// <summary>
        /// The current layout when it is the one edited, otherwise the layer with that ID.
        /// </summary>
        private string GetLayoutName(uint idLayout)
        {
            var layout = _layersManager.CurrentLayout;
            if (layout == null || layout.ID != idLayout)
            {
                layout = _layersManager.GetLayer(idLayout);
            }

            return layout?.Name;
        }
    }
}
