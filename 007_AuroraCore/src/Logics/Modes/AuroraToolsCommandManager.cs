/*
 * Exposes the tool-selection mediators for brush, crop, move, gradient, radial, clipping and the
 * color picker as overrides of ToolsCommandManager properties. Brush, Crop, Move, Gradient and
 * Radial lazily create navigation model objects, which the field type shows are CommandMediator
 * subclasses. ShowHideClipping and ColorPicker create plain mediators. CloneNStamp, Erase and
 * Transform are auto-properties and stay null until their protected setters assign them.
 */
using Common.Core.Models.Navgation;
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
            get { return _showClipping ?? (_showClipping = new CommandMediator()); }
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
        }

    }
}
