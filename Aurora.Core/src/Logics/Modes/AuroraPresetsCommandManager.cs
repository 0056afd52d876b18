/*
 * Supplies the mediators for preset actions: applying a preset and choosing a group, both with an
 * integer argument, and stepping to the next or previous entry without one. Each getter creates
 * its mediator on first read and keeps returning it, so the code that invokes a command and the
 * code that handles it use the same instance.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraPresetsCommandManager: PresetsCommandManager
    {
        #region Mediates commands
        private ParametricCommandMediator<int> _setPreset;
        private ParametricCommandMediator<int> _selectGroup;
        private CommandMediator _selectNext;
        private CommandMediator _selectPrevious;
        #endregion

        #region Public properties

        /// <summary>
        /// The int argument travels with each invocation, so one mediator serves every preset
        /// value.
        /// </summary>
        public override ParametricCommandMediator<int> SetPreset
        {
            get { return _setPreset ?? (_setPreset = new ParametricCommandMediator<int>()); }
            protected set { _setPreset = value; }
        }

        public override ParametricCommandMediator<int> SelectGroup
        {
            get { return _selectGroup ?? (_selectGroup = new ParametricCommandMediator<int>()); }
            protected set { _selectGroup = value; }
        }

        public override CommandMediator SelectNext
        {
            get { return _selectNext ?? (_selectNext = new CommandMediator()); }
            protected set { _selectNext = value; }
        }

        public override CommandMediator SelectPrevious
        {
            get { return _selectPrevious ?? (_selectPrevious = new CommandMediator()); }
            protected set { _selectPrevious = value; }
        }

        #endregion
    }
}
