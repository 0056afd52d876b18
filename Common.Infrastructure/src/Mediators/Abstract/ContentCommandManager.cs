/*
 * Declares the parameterless relays for comparing and zooming the displayed image. Each is
 * abstract with a protected setter, so only a derived manager creates them. Any caller can still
 * read one and set its delegates.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ContentCommandManager
    {
        public abstract CommandMediator Compare { get; protected set; }

        public abstract CommandMediator QuickCompare { get; protected set; }

        public abstract CommandMediator ZoomIn { get; protected set; }

        public abstract CommandMediator ZoomOut { get; protected set; }

        public abstract CommandMediator FullScreen { get; protected set; }

        public abstract CommandMediator FitToScreen { get; protected set; }

        public abstract CommandMediator Zoom100 { get; protected set; }

        public abstract CommandMediator ChangeZoomMode { get; protected set; }
    }
}
