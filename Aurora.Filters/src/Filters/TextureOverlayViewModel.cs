/*
 * Adapts a TextureOverlay model for its panel. The constructor stores the model, then Init builds
 * one child view model from each of the model's settings: two sliders, a checkbox, the texture
 * loader and two flip toggles. LoadTextureCommand is created on first use and passes the load
 * request to the texture loader. GetModel returns the same model instance it was built with.
 */
using Common.MVVM;
using Common.Localizer.Helpers;

using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;

using Prism.Commands;


namespace Aurora.Filters.ViewModels.Filters
{
    public class TextureOverlayViewModel : BaseFilterViewModel
    {
        #region Fields
        private TextureOverlay _model;

        private DelegateCommand _loadTextureCommand;
        #endregion

        #region Constructors
        public TextureOverlayViewModel(TextureOverlay model)
        {
            _model = model;
            // Init must run after _model is assigned, because every child view model is built from
            // one of the model's members.
            Init();
        }
        #endregion

        #region ViewModels
        public TextureLoaderViewModel Texture { get; set; }
        public SliderViewModel Amount { get; set; }
        public SliderViewModel Zoom { get; set; }
        public CheckboxViewModel KeepAspectRatio { get; set; }
        public ToggleButtonViewModel FlipH { get;set; }
        public ToggleButtonViewModel FlipV { get;set; }
        #endregion

        #region Commands
        public DelegateCommand LoadTextureCommand
        {
            // The command is built on first read and cached, so every binding receives the same
            // instance.
            get { return _loadTextureCommand ?? (_loadTextureCommand = new DelegateCommand(LoadTextureCommandExecute)); }
            private set
            {
                _loadTextureCommand = value;
                RaisePropertyChanged(() => LoadTextureCommand);
            }
        }
        #endregion

        #region Methods
        public override Aurora.Filters.Models.FilterModel GetModel()
        {
            return _model;
        }
        
        private void Init()
        {
            // Each child view model wraps the model's own setting object, so Init must run only
            // once per model.
            Amount = new SliderViewModel(_model.Amount);
            Zoom = new SliderViewModel(_model.Zoom);
            KeepAspectRatio = new CheckboxViewModel(_model.KeepAspectRatio);
            Texture = new TextureLoaderViewModel(_model.Texture);
            FlipH = new ToggleButtonViewModel(_model.FlipH);
            FlipV = new ToggleButtonViewModel(_model.FlipV);
        }
        #endregion

        #region Events functions
        private void LoadTextureCommandExecute()
        {
            // Relies on Init having already created Texture.
            Texture.LoadTexture();
        }
        #endregion
    }
}
