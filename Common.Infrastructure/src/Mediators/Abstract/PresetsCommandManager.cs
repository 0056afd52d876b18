/*
 * Declares the preset relays a derived manager must supply: setting a preset and choosing a group
 * pass an int to their action, while stepping to the next or previous item takes no argument.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PresetsCommandManager
    {
        #region Presets

        public abstract ParametricCommandMediator<int> SetPreset { get; protected set; }

        public abstract ParametricCommandMediator<int> SelectGroup { get; protected set; }

        public abstract CommandMediator SelectNext { get; protected set; }

        public abstract CommandMediator SelectPrevious { get; protected set; }
        #endregion
    }
}
