/*
 * Declares one parameterless relay per editing tool for choosing that tool, plus a relay that
 * shows or hides clipping, each created and assigned by a derived manager. Choosing a tool and
 * finishing its work are separate relays. The finishing relays are declared in the modes manager,
 * so wiring a choice relay does not wire completion.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    /// <summary>
    /// Clipping visibility is grouped here with tool choice rather than with the panel relays, so
    /// its handler is wired through this manager.
    /// </summary>
    public abstract class ToolsCommandManager
    {
        #region Properties

        /// <summary>
        /// Brush tool choice.
        /// </summary>  
        public abstract CommandMediator Brush { get; protected set; }

        /// <summary>
        /// Crop tool choice.
        /// </summary> 
        public abstract CommandMediator Crop { get; protected set; }

        /// <summary>
        /// Move tool choice.
        /// </summary> 
        public abstract CommandMediator Move { get; protected set; }

        /// <summary>
        /// Linear gradient tool choice.
        /// </summary>  
        public abstract CommandMediator Gradient { get; protected set; }

        /// <summary>
        /// Radial gradient tool choice.
        /// </summary> 
        public abstract CommandMediator Radial { get; protected set; }

        /// <summary>
        /// Clone & stamp tool choice.
        /// </summary> 
        public abstract CommandMediator CloneNStamp { get; protected set; }

        /// <summary>
        /// Erase tool choice.
        /// </summary>
        public abstract CommandMediator Erase { get; protected set; }

        /// <summary>
        /// Transform tool choice.
        /// </summary> 
        public abstract CommandMediator Transform { get; protected set; }

        /// <summary>
        /// Color picker tool choice.
        /// </summary>  
        public abstract CommandMediator ColorPicker { get; protected set; }

        /// <summary>
        /// Show or Hide clipping mask.
        /// </summary>  
        public abstract CommandMediator ShowHideClipping { get; protected set; }
        #endregion
    }
}
