/*
 * Declares undo and redo relays plus a history-step relay whose action receives a string; derived
 * classes assign all three.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class HistoryCommandManager
    {
        #region Properties

        public abstract CommandMediator Undo { get; protected set; }

        public abstract CommandMediator Redo { get; protected set; }

        public abstract ParametricCommandMediator<string> HistoryStep { get; protected set; }

        #endregion
    }
}
