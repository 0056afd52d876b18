/*
 * Declares the relays for adjusting the active tool and for finishing each tool's operation, all
 * created and assigned by a derived manager. Adjustments come as separate decrease and increase
 * relays rather than as one relay with a direction argument.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ModesCommandManager
    {
        #region Properties


        public abstract CommandMediator DescreaseBrushSize { get; protected set; }

        public abstract CommandMediator IncreaseBrushSize { get; protected set; }

        /// <summary>
        /// A second size pair with the DnB suffix, kept apart from the general brush pair so that
        /// each pair can have its own handler.
        /// </summary>
        public abstract CommandMediator DescreaseBrushSizeDnB { get; protected set; }

        public abstract CommandMediator IncreaseBrushSizeDnB { get; protected set; }

        public abstract CommandMediator DescreaseBrushSoftness { get; protected set; }

        public abstract CommandMediator IncreaseBrushSoftness { get; protected set; }

        public abstract CommandMediator DescreaseBrushOpacity { get; protected set; }

        public abstract CommandMediator IncreaseBrushOpacity { get; protected set; }


        public abstract CommandMediator ChangeBrushMode { get; protected set; }

        public abstract CommandMediator ChangeEraseMode { get; protected set; }



        /// <summary>
        /// There is one completion relay per tool, so a handler wired to one tool's completion is
        /// not reached through another tool's relay.
        /// </summary>
        public abstract CommandMediator CropDone { get; protected set; }

        public abstract CommandMediator TransformDone { get; protected set; }

        public abstract CommandMediator CloneStampDone { get; protected set; }

        public abstract CommandMediator EraseDone { get; protected set; }

        public abstract CommandMediator BrushDone { get; protected set; }



        public abstract CommandMediator RadialDone { get; protected set; }

        public abstract CommandMediator GradientDone { get; protected set; }

        public abstract CommandMediator DodgeAndBurnDone { get; protected set; }

        public abstract CommandMediator MoveDone { get; protected set; }

        public abstract CommandMediator DecreaseBrushSoftnessCnS { get; protected set; }

        public abstract CommandMediator IncreaseBrushSoftnessCnS { get; protected set; }



        /// <summary>
        /// The only relay here with an argument: its double is passed to the action unchanged,
        /// while its can-execute check ignores it.
        /// </summary>
        public abstract ParametricCommandMediator<double> CropRotate { get; protected set; }



        public abstract CommandMediator ResetCropControl { get; protected set; }



        public abstract CommandMediator ChangeDodgeBurnBrushMode { get; protected set; }

        #endregion
    }
}
