/*
 * The batch relays; the load dialog's view model gives them the batch navigation as handlers.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraBatchCommandManager : BatchCommandManager
    {
        public override CommandMediator ShowBatch { get; protected set; } = new CommandMediator();
        public override CommandMediator CloseBatch { get; protected set; } = new CommandMediator();
    }
}
