/*
 * Declares parameterless mask relays that a derived manager supplies. Show, hide and switch
 * visibility are three separate relays, so a handler wired to one is not reached through the
 * others.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class MaskCommandManager
    {
        #region Commands
        public abstract CommandMediator ClearMask { get; protected set; }

        public abstract CommandMediator InvertMask { get; protected set; }

        public abstract CommandMediator FillMask { get; protected set; }

        public abstract CommandMediator CopyMask { get; protected set; }

        public abstract CommandMediator PasteMask { get; protected set; }

        public abstract CommandMediator ShowMask { get; protected set; }

        public abstract CommandMediator HideMask { get; protected set; }

        public abstract CommandMediator SwitchMaskVisibility { get; protected set; }
        #endregion
    }
}
