/*
 * The history relays; the toolbar's mediator model gives them the document's history as handlers.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraHistoryCommandManager : HistoryCommandManager
    {
        public override CommandMediator Undo { get; protected set; } = new CommandMediator();
        public override CommandMediator Redo { get; protected set; } = new CommandMediator();
        public override ParametricCommandMediator<string> HistoryStep { get; protected set; } = new ParametricCommandMediator<string>();
    }
}
