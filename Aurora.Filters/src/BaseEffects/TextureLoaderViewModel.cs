/*
 * Loads a texture image for a filter. When the view model is built, the path stored in
 * OptionalDataModel is turned into a preview image. LoadTexture asks for a file with an open
 * dialog, and Loading stores the path, commits it and loads the new preview. IsShowProcessing is
 * true while that work runs on a thread-pool task, and a reset from the model clears the image.
 */
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Prism.Commands;

using Common.MVVM;
using Aurora.Filters.Models.Effects;
using Common.Infrastructure.Common;
using Common.Core.Containers;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// ViewModel класс загрузки текстуры
    /// </summary>
    public class TextureLoaderViewModel : ObservableItem
    {
        #region Notification Properties

        private bool _isShowProcessing;
        /// <summary>
        /// Признак отображения процесса загрузки
        /// </summary>
        public bool IsShowProcessing
        {
            get => _isShowProcessing;
            set
            {
                if (_isShowProcessing != value)
                {
                    _isShowProcessing = value;
                    RaisePropertyChanged(() => IsShowProcessing);
                }
            }
        }

        private BitmapSource _image;
        /// <summary>
        /// Загруженное изображение
        /// </summary>
        public BitmapSource Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(() => Image);
                }
            }
        }

        #endregion

        #region Fields

        protected OptionalDataModel _model;

        private uint _parentID;

        #endregion

        #region .ctor

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model">Модель данных</param>
        public TextureLoaderViewModel(OptionalDataModel model)
        {
            _model = model;
            
            _parentID = _model.ParentFilter.GetDTO().ID;
            
            //set default values
            _image = LoadingPreview(_model.OptionalData as string);

            // Subscribed after the initial preview has been written straight to the _image field,
            // so no Image notification is raised for that first value. Resets empty Image, while
            // change notifications do nothing here.
            _model.OptionalDataChanged += NotifyValueChanged;
            _model.OptionalDataReset += NotifyValueReset;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Загрузить текстуру
        /// </summary>
        public void LoadTexture()
        {
            string path = GetTextureFilePath();
            // GetTextureFilePath returns an empty string when the dialog is cancelled, so
            // cancelling leaves the texture and model untouched.
            if (path != string.Empty)
            {
                Loading(path);
            }
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Returns whatever FiltersPreviewCollection gives for the path; the constructor also calls
        /// it with null when OptionalData holds no string.
        /// </summary>
        private BitmapSource LoadingPreview(string pathToTexture)
        {
            return AppStorages.FiltersPreviewCollection.GetImageExpanded(pathToTexture);
        }

        // When raise OptionalDataReset event
        private void NotifyValueReset()
        {
            Image = null;
        }

        // When raise OptionalDataChanged event
        private void NotifyValueChanged()
        {
        }

        private string GetTextureFilePath()
        {
            using (var dialog = OpenFileDialogHelper.CreateOpenFileDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return dialog.FileName;
                }
            }

            return string.Empty;
        }

        private void Loading(string imagePath)
        {
            // Everything inside runs on a thread-pool task, so LoadTexture returns before the
            // model is updated. IsShowProcessing is set before the commit and cleared after the
            // preview has loaded.
            Task.Run(() =>
            {
                IsShowProcessing = true;

                _model.OptionalData = imagePath;
                _model.UpdateValue();

                Image = LoadingPreview(imagePath);

                IsShowProcessing = false;
            });

        }

        #endregion
    }
}
