/*
 * Backs the Layers menu's add-adjustment-layer and add-image-layer items. Adding requires two
 * things. First, the last module switch must have gone to a listed module with the layers-features
 * permission enabled. Second, a layers service must have been taken from the current document
 * after a new-document event. Image layers are loaded on a thread-pool task, so the file is read
 * and the layer added off the UI thread.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Aurora.Core.Documents;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.LoadImage.Models;
using Prism.Events;

namespace Aurora.TopMenu.Models
{
    public class LayersMenuModel
    {
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Read from the container's current document on each new-document event, not from the
        /// event argument. It is null until then, or while there is no current document.
        /// </summary>
        private ILayersService _layersService;
        /// <summary>
        /// Combines the module switch with the permission. Both GetCan methods return it, so the
        /// two items never differ.
        /// </summary>
        private bool _isEnabledAddLayers;

        public LayersMenuModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            Init();
        }

        public void AddAdjustmentLayer()
        {
            if (_isEnabledAddLayers && _layersService != null)
            {
                _layersService.AddAdjustmentLayerAfterCurrent();
            }
        }

        /// <summary>
        /// Returns at once, because loading and adding happen later on a background task. The
        /// caller is not told whether the file loaded.
        /// </summary>
        public void AddImageLayer(string pathToFile)
        {
            if (_isEnabledAddLayers && _layersService != null)
            {
                Task.Run(() =>
                {
                    var textureLoader = new TextureLoader();
                    textureLoader.LoadImage(pathToFile, true, false);

                    // A file that fails to load adds no layer and reports nothing.
                    if (textureLoader.Image == null)
                        return;

                    // The layer is named after the file name with its extension; for example, a
                    // path ending in photo.jpg gives a layer named photo.jpg. The full path is
                    // passed along as well.
                    _layersService.AddImageLayerAfterCurrent(textureLoader.Image, Path.GetFileName(pathToFile), pathToFile);
                });
            }
        }

        public bool GetCanAddAdjustmentLayer()
        {
            return _isEnabledAddLayers;
        }

        public bool GetCanAddImageLayer()
        {
            return _isEnabledAddLayers;
        }

        private void Init()
        {
            _isEnabledAddLayers = false;

            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            // The argument is ignored; the service is read from the container instead.
            _layersService = AuroraImageDocumentContainer.Instance.CurrentImageDocument?.LayersService;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum module)
        {
            // Cleared first. VintageCameraModule and VignetteAndBorderModule are absent from this
            // list, so layer items stay disabled there even though the other menus enable their
            // items in those modules.
            _isEnabledAddLayers = false;

            switch (module)
            {
                case NavigationToViewEnum.Editor:
                case NavigationToViewEnum.View3dModule:
                case NavigationToViewEnum.ContentModule:
                case NavigationToViewEnum.ColorModule:
                case NavigationToViewEnum.EnhanceModule:
                case NavigationToViewEnum.LightModule:
                case NavigationToViewEnum.DetailModule:
                case NavigationToViewEnum.ColorAndToneModule:
                case NavigationToViewEnum.RetouchModule:
                case NavigationToViewEnum.MappingsModule:
                    // Within the listed modules the permission decides, so without LayersFreatures
                    // enabled both items stay off.
                    _isEnabledAddLayers = ApplicationHelper.Instance.IsEnabled(PermissionEnum.LayersFreatures);
                    break;
            }

            EnabledAddLayersChanged?.Invoke();
        }

        public System.Action EnabledAddLayersChanged;
    }
}
