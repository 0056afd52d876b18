/*
 * Declares the relays for adding and merging layers, which a derived manager supplies. None
 * carries an argument, so handlers must find their target layer on their own.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class LayersCommandManager
    {
        #region Commands

        public abstract CommandMediator Add { get; protected set; }

        public abstract CommandMediator AddImage { get; protected set; }

        public abstract CommandMediator AddStamped { get; protected set; }

        public abstract CommandMediator MergeVisible { get; protected set; }

        public abstract CommandMediator MergeAll { get; protected set; }
        #endregion
    }
}
