/*
 * Binds a lens-correction filter to two groups of sliders and to two commands that show or hide
 * grid lines on the model. The transform group covers vertical, horizontal, rotate, scale, aspect
 * and the offsets. The optical group covers distortion, red and blue chromatic aberration, and
 * vignette. The constructor builds all sliders through Init. The two public reset methods each
 * return one group to defaults, so they must run only after construction, when the sliders exist.
 */
using Aurora.Filters.ViewModels.BaseEffects;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Common.Localizer;
using Prism.Commands;

namespace Aurora.Filters.ViewModels.Filters
{
    public class LensCorrectionViewModel : BaseFilterViewModel
    {
        #region private members

        private LensCorrection _model;
        private DelegateCommand _gridLinesShowCommand;
        private DelegateCommand _gridLinesCollapseCommand;

        #endregion prviate members;
        #region commands

        /// <summary>
        /// Created lazily on first read and then cached, so every binding gets the same command
        /// instance. The collapse command works the same way.
        /// </summary>
        public DelegateCommand GridLinesShowCommand
        {
            get
            {
                return _gridLinesShowCommand ?? (_gridLinesShowCommand = new DelegateCommand(GridLinesShowCommandExecute));
            }
        }

        public DelegateCommand GridLinesCollapseCommand
        {
            get
            {
                return _gridLinesCollapseCommand ?? (_gridLinesCollapseCommand = new DelegateCommand(GridLinesCollapseCommandExecute));
            }
        }

        #endregion commands
        #region .ctor

        public LensCorrectionViewModel (LensCorrection model)
        {
            _model = model;
            Init();
        }

        #endregion .ctor

        #region public overriden methods
        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion  public overriden methods

        #region properties

        public SliderViewModel Vertical { get; set; }
        public SliderViewModel Horizontal { get; set; }
        public SliderViewModel Rotate { get; set; }
        public SliderViewModel Scale { get; set; }
        public SliderViewModel Aspect { get; set; }

        public SliderViewModel OffsetX { get; set; }
        public SliderViewModel OffsetY { get; set; }
        public SliderViewModel Distortion { get; set; }
        public SliderViewModel ChromaticAberrationR { get; set; }
        public SliderViewModel ChromaticAberrationB { get; set; }
        public SliderViewModel Vignette { get; set; }

        #endregion properties

        #region private methods
        /// <summary>
        /// Every slider must be assigned here, because both reset methods call into them without
        /// null checks.
        /// </summary>
        private void Init ()
        {
            Vertical = new SliderViewModel(_model.Vertical);
            Horizontal = new SliderViewModel(_model.Horizontal);
            Rotate = new SliderViewModel(_model.Rotate);
            Scale = new SliderViewModel(_model.Scale);
            Aspect = new SliderViewModel(_model.Aspect);

            OffsetX = new SliderViewModel (_model.OffsetX);
            OffsetY = new SliderViewModel (_model.OffsetY);
            Distortion = new SliderViewModel (_model.Distortion);
            ChromaticAberrationR = new SliderViewModel (_model.ChromaticAberrationR);
            ChromaticAberrationB = new SliderViewModel (_model.ChromaticAberrationB);
            Vignette = new SliderViewModel (_model.Vignette);
        }

        #endregion private methods

        #region private command methods

        /// <summary>
        /// Both grid commands pass a fixed flag to the same model method, true to show and false to
        /// hide, and keep no state here.
        /// </summary>
        private void GridLinesShowCommandExecute()
        {
            _model.ShowOrHideGridLines(true);
        }

        private void GridLinesCollapseCommandExecute()
        {
            _model.ShowOrHideGridLines(false);
        }

        #endregion private command methods

        #region Public methods

        /// <summary>
        /// Resets only the optical sliders and leaves the transform group untouched. Each slider
        /// restores its own default value.
        /// </summary>
        public void ResetLensCorrection()
        {
            Distortion.SetDefaultValue();
            ChromaticAberrationR.SetDefaultValue();
            ChromaticAberrationB.SetDefaultValue();
            Vignette.SetDefaultValue();
        }

        /// <summary>
        /// Resets the seven geometry sliders, including both offsets. Distortion, chromatic
        /// aberration and vignette keep their values.
        /// </summary>
        public void ResetTransform()
        {
            Vertical.SetDefaultValue();
            Horizontal.SetDefaultValue();
            Rotate.SetDefaultValue();
            Scale.SetDefaultValue();
            Aspect.SetDefaultValue();
            OffsetX.SetDefaultValue();
            OffsetY.SetDefaultValue();
        }

        #endregion Public methods
    }
}
