/*
 * Declares the relays for showing and closing the batch view, which only derived classes assign,
 * through protected setters.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class BatchCommandManager
    {
        #region Properties

        public abstract CommandMediator ShowBatch { get; protected set; }

        public abstract CommandMediator CloseBatch { get; protected set; }
        #endregion
    }
}
