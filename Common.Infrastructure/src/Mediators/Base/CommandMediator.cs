/*
 * Relays a command through two settable delegates: Execute runs the action only when one is
 * assigned, and CanExecute reports true whenever no predicate is set.
 */
using System;

namespace Common.Infrastructure.Mediators.Base
{
    public class CommandMediator
    {
        public virtual Action ActionExecute { get; set; }
        public virtual Func<bool> FunctionCanExecute { get; set; }

        public virtual void Execute()
        {
            var executeDelegate = ActionExecute;
            executeDelegate?.Invoke();
        }

        public virtual bool CanExecute()
        {
            var canExecutePredicat = FunctionCanExecute;
            return canExecutePredicat?.Invoke() ?? true;
        }
    }
}
