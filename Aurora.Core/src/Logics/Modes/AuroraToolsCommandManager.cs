/*
 * Exposes the tool-selection mediators for brush, crop, move, gradient, radial, clipping and the
 * color picker as overrides of ToolsCommandManager properties. Brush, Crop, Move, Gradient and
 * Radial lazily create navigation model objects, which the field type shows are CommandMediator
 * subclasses. ShowHideClipping shows or hides the current document's clipped pixels and ColorPicker
 * creates a plain mediator. CloneNStamp, Erase and Transform are auto-properties and stay null
 * until their protected setters assign them.
 */
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Models.Navgation;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraToolsCommandManager : ToolsCommandManager
    {
        #region Mediate commands

        private CommandMediator _brush;
        private CommandMediator _crop;
        private CommandMediator _gradient;
        private CommandMediator _move;
        private CommandMediator _panelsVisibility;
        private CommandMediator _radial;
        private CommandMediator _picker;
        private CommandMediator _showClipping;

        #endregion

        /// <summary>
        /// Whether the current document shows its clipped pixels; a new document starts without.
        /// </summary>
        private bool _isClippingShown;

        #region Public properties

        /// <summary>
        /// The first read stores a BrushNavigationModel and later reads return it; because the
        /// property is typed as CommandMediator, callers see only the mediator members unless they
        /// cast.
        /// </summary>
        public override CommandMediator Brush
        {
            get { return _brush ?? (_brush = new BrushNavigationModel()); }
            protected set { _brush = value; }
        }

        public override CommandMediator Crop
        {
            get { return _crop ?? (_crop = new CropNavigationModel()); }
            protected set { _crop = value; }
        }

        public override CommandMediator Move
        {
            get { return _move ?? (_move = new MoveNavigationModel()); }
            protected set { _move = value; }
        }

        public override CommandMediator Gradient
        {
            get { return _gradient ?? (_gradient = new GradientNavigationModel()); }
            protected set { _gradient = value; }
        }

        public override CommandMediator Radial
        {
            get { return _radial ?? (_radial = new RadialNavigationModel()); }
            protected set { _radial = value; }
        }

        public override CommandMediator CloneNStamp { get; protected set; }
        public override CommandMediator Erase { get; protected set; }

        public override CommandMediator Transform { get; protected set; }

        public override CommandMediator ShowHideClipping
        {
            get { return _showClipping ?? (_showClipping = new CommandMediator { ActionExecute = SwitchClipping }); }
            protected set { _showClipping = value; }
        }

        public override CommandMediator ColorPicker
        {
            get { return _picker ?? (_picker = new CommandMediator()); }
            protected set { _picker = value; }
        }

        #endregion

        /// <summary>
        /// Internal constructor: only the declaring assembly can create the manager.
        /// </summary>
        internal AuroraToolsCommandManager()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => PublishClipping(false));
        }

        /// <summary>
        /// Flips the state: the hot and the cold pixels of the current document follow it, and the
        /// menu's check mark hears it.
        /// </summary>
        private void SwitchClipping()
        {
            var layersService = AuroraImageDocumentContainer.Instance.CurrentImageDocument.LayersService;
            layersService.SetShowHotPixels(!_isClippingShown);
            layersService.SetShowColdPixels(!_isClippingShown);
            PublishClipping(!_isClippingShown);
        }

        private void PublishClipping(bool isShown)
        {
            _isClippingShown = isShown;
            EventContainer.EventInstance.EventAggregator.GetEvent<ClippingVisibilityChangedEvent>().Publish(isShown);
        }

    }
}
