/*
 * Relays a command that carries a typed argument: Execute hands the parameter to the action if one
 * is set. The predicate takes no argument and defaults to true, so availability cannot depend on
 * the parameter.
 */
using System;

namespace Common.Infrastructure.Mediators.Base
{
    public class ParametricCommandMediator<T>
    {
        public virtual Action<T> ActionExecute { get; set; }
        public virtual Func<bool> FunctionCanExecute { get; set; }

        public virtual void Execute(T parameter)
        {
            var executeDelegate = ActionExecute;
            executeDelegate?.Invoke(parameter);
        }

        public virtual bool CanExecute()
        {
            var canExecutePredicat = FunctionCanExecute;
            return canExecutePredicat?.Invoke() ?? true;
        }
    }
}
