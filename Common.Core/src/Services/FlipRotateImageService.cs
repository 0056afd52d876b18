/*
 * Flips and rotates the document's image through the flip-rotate manager and records each turn as
 * one translated history step. After the manager has changed the orientation, the new orientation
 * reaches the stored images, the brush and the layers, whose masks and previews are turned by the
 * change, then the image size is updated, the current state is rendered and the UI is told.
 * Flipping is allowed as long as the last RotateAbilityChangeEvent allowed rotation; before any
 * such event it is.
 */
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Events;
using System;

namespace Common.Core.Services
{
    public class FlipRotateImageService
    {
        private readonly IEventAggregator _eventAggregator;
        private HistoryService _historyService;
        private IImageDocument _document;
        private bool _isRotateAbility;

        //CTOR
        public FlipRotateImageService(HistoryService historyService, IImageDocument document)
        {
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (document == null) throw new ArgumentNullException(nameof(document));
            _historyService = historyService;
            _document = document;
            _isRotateAbility = true;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<RotateAbilityChangeEvent>().Subscribe(OnRotateAbilityChanged);
        }

        public bool GetCanFlip()
        {
            return _isRotateAbility;
        }

        //Flip Horizontal
        public void FlipHorizontal()
        {
            _document.FlipRotateImageManager.FlipHorizontal();
            ApplyFlipRotate();
            _historyService.AddStep(TranslatorExtension.Translate("Flip Horizontal: Apply"), null, true);
        }

        //Flip Vertical
        public void FlipVertical()
        {
            _document.FlipRotateImageManager.FlipVertical();
            ApplyFlipRotate();
            _historyService.AddStep(TranslatorExtension.Translate("Flip Vertical: Apply"), null, true);
        }

        //Rotate Clockwise
        public void RotateCW()
        {
            _document.FlipRotateImageManager.RotateCW();
            ApplyFlipRotate();
            _historyService.AddStep(TranslatorExtension.Translate("Rotate Right: Apply"), null, true);
        }

        //Rotate Counterclockwise
        public void RotateCCW()
        {
            _document.FlipRotateImageManager.RotateCCW();
            ApplyFlipRotate();
            _historyService.AddStep(TranslatorExtension.Translate("Rotate Left: Apply"), null, true);
        }

        /// <summary>
        /// The same order as a history step that changes the orientation: the size is updated
        /// before the UI is told, and the render comes between them.
        /// </summary>
        private void ApplyFlipRotate()
        {
            var flipRotateImageManager = _document.FlipRotateImageManager;
            var flipRotateInfo = flipRotateImageManager.FlipRotateInfo;

            _document.SetImageOrientation(flipRotateInfo);
            _document.BrushService.SetImageOrientation(flipRotateInfo);
            _document.LayersManager.SetImageOrientation(flipRotateInfo, true);
            flipRotateImageManager.UpdateImageSize();
            _document.LayersManager.ForceRenderCurrentState(false);
            flipRotateImageManager.RaiseUIUpdate();
        }

        private void OnRotateAbilityChanged(bool isRotateAbility)
        {
            _isRotateAbility = isRotateAbility;
        }
    }
}
