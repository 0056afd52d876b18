/*
 * Collects the command mediators for editing-mode actions, each as an override of a
 * ModesCommandManager property: brush size, softness and opacity steps, mode switches, each tool's
 * Done action, and crop rotation and reset. One component registers a handler on a mediator and
 * another invokes it. They reach each other only because the property hands both of them the same
 * object. Most getters build that object on first read, and a few properties are left for their
 * setter to fill.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraModesCommandManager : ModesCommandManager
    {
        #region Mediates commands
        /// <summary>
        /// Backing fields start null; each is filled either by its property's first read or by the
        /// protected setter.
        /// </summary>
        private CommandMediator _descreaseBrushSize;
        private CommandMediator _increaseBrushSize;
        private CommandMediator _descreaseBrushSizeDnB;
        private CommandMediator _increaseBrushSizeDnB;
        private CommandMediator _descreaseBrushSoftness;
        private CommandMediator _increaseBrushSoftness;
        private CommandMediator _descreaseBrushOpacity;
        private CommandMediator _increaseBrushOpacity;
        private CommandMediator _changeBrushMode;
        private CommandMediator _changeEraseMode;
        private CommandMediator _cropDone;
        private CommandMediator _brushDone;
        private CommandMediator _radialDone;
        private CommandMediator _gradientDone;
        private CommandMediator _dodgeAndBurnDone;
        private CommandMediator _moveDone;
        private CommandMediator _decreaseBrushSoftnessCnS;
        private CommandMediator _increaseBrushSoftnessCnS;

        private ParametricCommandMediator<double> _cropRotate;

        private CommandMediator _resetCropControl;

        private CommandMediator _changeDodgeBurnBrushMode;
        #endregion

        #region public properties

        /// <summary>
        /// The first read stores a new CommandMediator and every later read returns that instance,
        /// so handlers attached through one reference are reached through any other. Storing a
        /// mediator through the protected setter replaces it for later readers but leaves earlier
        /// holders on the old one. Storing null makes the next read create a fresh, empty mediator.
        /// </summary>
        public override CommandMediator DescreaseBrushSize
        {
            get { return _descreaseBrushSize ?? (_descreaseBrushSize = new CommandMediator()); }
            protected set { _descreaseBrushSize = value; }
        }

        public override CommandMediator IncreaseBrushSize
        {
            get { return _increaseBrushSize ?? (_increaseBrushSize = new CommandMediator()); }
            protected set { _increaseBrushSize = value; }
        }


        /// <summary>
        /// The DnB pair keeps mediators separate from the plain size pair, so invoking
        /// IncreaseBrushSizeDnB does not reach handlers registered on IncreaseBrushSize, and the
        /// reverse.
        /// </summary>
        public override CommandMediator DescreaseBrushSizeDnB
        {
            get { return _descreaseBrushSizeDnB ?? (_descreaseBrushSizeDnB = new CommandMediator());}
            protected set { _descreaseBrushSizeDnB = value; }
    }

        public override CommandMediator IncreaseBrushSizeDnB
        {
            get { return _increaseBrushSizeDnB ?? (_increaseBrushSizeDnB = new CommandMediator());}
            protected set { _increaseBrushSizeDnB = value; }
        }

        public override CommandMediator DescreaseBrushSoftness
        {
            get { return _descreaseBrushSoftness ?? (_descreaseBrushSoftness = new CommandMediator()); }
            protected set { _descreaseBrushSoftness = value; }
        }

        public override CommandMediator IncreaseBrushSoftness
        {
            get { return _increaseBrushSoftness ?? (_increaseBrushSoftness = new CommandMediator()); }
            protected set { _increaseBrushSoftness = value; }
        }

        public override CommandMediator DescreaseBrushOpacity
        {
            get { return _descreaseBrushOpacity ?? (_descreaseBrushOpacity = new CommandMediator()); }
            protected set { _descreaseBrushOpacity = value; }
        }

        public override CommandMediator IncreaseBrushOpacity
        {
            get { return _increaseBrushOpacity ?? (_increaseBrushOpacity = new CommandMediator()); }
            protected set { _increaseBrushOpacity = value; }
        }

        public override CommandMediator ChangeBrushMode
        {
            get { return _changeBrushMode ?? (_changeBrushMode = new CommandMediator()); }
            protected set { _changeBrushMode = value; }
        }

        public override CommandMediator ChangeEraseMode
        {
            get { return _changeEraseMode ?? (_changeEraseMode = new CommandMediator()); }
            protected set { _changeEraseMode = value; }
        }

        public override CommandMediator CropDone
        {
            get { return _cropDone ?? (_cropDone = new CommandMediator()); }
            protected set { _cropDone = value; }
        }

        public override CommandMediator BrushDone
        {
            get { return _brushDone ?? (_brushDone = new CommandMediator()); }
            protected set { _brushDone = value; }
        }

        public override CommandMediator RadialDone
        {
            get { return _radialDone ?? (_radialDone = new CommandMediator()); }
            protected set { _radialDone = value; }
        }

        public override CommandMediator GradientDone
        {
            get { return _gradientDone ?? (_gradientDone = new CommandMediator()); }
            protected set { _gradientDone = value; }
        }

        public override CommandMediator DodgeAndBurnDone
        {
            get { return _dodgeAndBurnDone ?? (_dodgeAndBurnDone = new CommandMediator());}
            protected set { _dodgeAndBurnDone = value; }
        }

        /// <summary>
        /// Auto-property with no lazy default: it reads as null until the protected setter assigns
        /// a mediator, and dereferencing it before then throws a NullReferenceException.
        /// </summary>
        public override CommandMediator CloneStampDone { get; protected set; }

        public override CommandMediator MoveDone
        {
            get { return _moveDone ?? (_moveDone = new CommandMediator());}
            protected set { _moveDone = value; }
        }

        /// <summary>
        /// Unlike the lazily built properties, this getter returns the backing field as it is, so
        /// the value stays null until the protected setter stores one; IncreaseBrushSoftnessCnS
        /// below behaves the same way.
        /// </summary>
        public override CommandMediator DecreaseBrushSoftnessCnS
        {
            get { return _decreaseBrushSoftnessCnS; }
            protected set { _decreaseBrushSoftnessCnS = value; }
        }

        public override CommandMediator IncreaseBrushSoftnessCnS
        {
            get { return _increaseBrushSoftnessCnS; }
            protected set { _increaseBrushSoftnessCnS = value; }
        }

        /// <summary>
        /// TransformDone and EraseDone, like CloneStampDone, are auto-properties that hold null
        /// until assigned through their protected setters.
        /// </summary>
        public override CommandMediator TransformDone { get; protected set; }
        public override CommandMediator EraseDone { get; protected set; }
        /// <summary>
        /// The parametric mediator passes a double along with each invocation, so one instance
        /// serves every rotation value instead of one mediator per value.
        /// </summary>
        public override ParametricCommandMediator<double> CropRotate
        {
            get { return _cropRotate ?? (_cropRotate = new ParametricCommandMediator<double>()); }
            protected set { _cropRotate = value; }
        }

        public override CommandMediator ResetCropControl
        {
            get { return _resetCropControl ?? (_resetCropControl = new CommandMediator()); }
            protected set { _resetCropControl = value; }
        }

        public override CommandMediator ChangeDodgeBurnBrushMode
        {
            get { return _changeDodgeBurnBrushMode ?? (_changeDodgeBurnBrushMode = new CommandMediator());}
            protected set { _changeDodgeBurnBrushMode = value; }
        }
        #endregion

        /// <summary>
        /// Internal constructor: only code in the declaring assembly can create an instance, and
        /// outside code works with instances handed to it.
        /// </summary>
        internal AuroraModesCommandManager()
        {
        }
    }
}
