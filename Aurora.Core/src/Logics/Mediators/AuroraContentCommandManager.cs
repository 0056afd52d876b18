/*
 * The image view's relays; the image view gives the zoom and compare ones their handlers, and the
 * main window model the full-screen one.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraContentCommandManager : ContentCommandManager
    {
        public override CommandMediator Compare { get; protected set; } = new CommandMediator();
        public override CommandMediator QuickCompare { get; protected set; } = new CommandMediator();
        public override CommandMediator ZoomIn { get; protected set; } = new CommandMediator();
        public override CommandMediator ZoomOut { get; protected set; } = new CommandMediator();
        public override CommandMediator FullScreen { get; protected set; } = new CommandMediator();
        public override CommandMediator FitToScreen { get; protected set; } = new CommandMediator();
        public override CommandMediator Zoom100 { get; protected set; } = new CommandMediator();
        public override CommandMediator ChangeZoomMode { get; protected set; } = new CommandMediator();
    }
}
