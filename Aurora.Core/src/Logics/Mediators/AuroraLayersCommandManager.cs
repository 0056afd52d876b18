/*
 * The layers relays; the layers menu and panel act on the layers service themselves, so nothing
 * runs these.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraLayersCommandManager : LayersCommandManager
    {
        public override CommandMediator Add { get; protected set; } = new CommandMediator();
        public override CommandMediator AddImage { get; protected set; } = new CommandMediator();
        public override CommandMediator AddStamped { get; protected set; } = new CommandMediator();
        public override CommandMediator MergeVisible { get; protected set; } = new CommandMediator();
        public override CommandMediator MergeAll { get; protected set; } = new CommandMediator();
    }
}
