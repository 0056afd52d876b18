/*
 * Applies a saved history step from a property-list file to an open document. SetHistoryStep reads
 * the root dictionary. ParseState then stops render queuing, marks the document as loading, and
 * applies canvas size, orientation and crop before rebuilding layers. The first entry of "Layers"
 * updates an existing layer, and every further entry adds a new image or adjustment layer after
 * the last one, filled through DeserializeFiltersGroup and the LayerParserModel created in
 * ParseState. At the end the active layer is selected, loading stops, rendering restarts and mask
 * previews are refreshed.
 */
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using PListNet.Nodes;
using System.Drawing;
using System.IO;
using System.Linq;
using Common.Core.DataModels.Parameters;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStep
    {
        /// <summary>
        /// Created anew in each ParseState call with that step's preferred canvas size.
        /// ParseLayerData depends on it, so layers can be parsed only after ParseState has set it.
        /// </summary>
        private IImageDocument _document;
        private LayerParserModel _layerParserModel;
        /// <summary>
        /// Cleared at the start of each SetHistoryStep. Set to the file extension when ValidateRaw
        /// refuses a raw image.
        /// </summary>
        public string ErrorInfo { get; private set; }

        public DeserializeHistoryStep(IImageDocument document)
        {
            if (document == null)
            {
                throw new System.ArgumentNullException(nameof(document));
            }
            _document = document;
        }

        public DocumentErrorsEnum SetHistoryStep(string pathToStep)
        {
            ErrorInfo = string.Empty;
            var node = PListHelper.GetRootNodeFromFile(pathToStep);
            return ParseState(node);
        }

        /// <summary>
        ///   Установить ориентацию изображения
        /// </summary>
        /// <returns>true - если ориентация была изменена</returns>
        public bool SetImageOrientation(ImageOrientationEnum imageOrientation)
        {
            // Returns false without notifying anyone when the orientation already matches.
            // ParseState uses this result to choose the mask refresh at the end.
            if (_document.FlipRotateImageManager.FlipRotateInfo.GetImageOrientation() == imageOrientation)
            {
                return false;
            }

            // The manager's FlipRotateInfo is updated first because every notification below
            // passes that same object.
            _document.FlipRotateImageManager.SetFlipRotateInfo(imageOrientation);

            //уведомляем всех кого нужно

            _document.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.BrushService.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo);
            _document.LayersManager.SetImageOrientation(_document.FlipRotateImageManager.FlipRotateInfo, true);
            _document.ImageStorage.UpdateImageSize(_document.FlipRotateImageManager.FlipRotateInfo);

            _document.FlipRotateImageManager.RaiseUIUpdate();

            return true;
        }

        /// <summary>
        ///   Установить описание обрезки изображения и указать, что обрезка требуется
        /// </summary>
        /// <returns>true - если обрезка была реализована</returns>
        public bool SetCropDescription(ICropAdjustment cropAdjustment)
        {
            // Returns false when neither the image nor the step has a crop, since there is nothing
            // to do.
            if (_document.ImageStorage.CropAdjustment == null && cropAdjustment == null)
            {
                return false;
            }

            // Crops when the image has no crop yet or when its crop does not equal the step's. An
            // equal crop returns false without doing any work.
            if (_document.ImageStorage.CropAdjustment == null || !_document.ImageStorage.CropAdjustment.Equals(cropAdjustment))
            {
                _document.CropManager.CropImage(cropAdjustment);
                return true;
            }

            return false;
        }

        /// <summary>
        ///   Основной метод. Загружает PList и выполняет остальные действия по загрузке истории.
        /// </summary>
        private DocumentErrorsEnum ParseState(DictionaryNode rootNode)
        {
            // Runs before any layer change so that no render operations are queued while layers
            // are rebuilt; SetDocumentToNormalState restarts them.
            SetDocumentToLoadingState();

            // Cоздаем модель парсера состояния
            StateParserModel stateParserModel = new StateParserModel();

            // Загружаем canvasSize
            var previewCanvasSize = stateParserModel.GetPreferredCanvasSize(rootNode);

            // Rebuilt for every step so that the parser carries this step's canvas size.
            _layerParserModel = new LayerParserModel(_document.CacheManager, _document.LayersManager, _document.DeserializeSpecific, previewCanvasSize);

            // Загружаем ImageOrientation
            ImageOrientationEnum imageOrientEnum = stateParserModel.GetImageOrientation(rootNode);

            // Загружаем CropDescription
            ICropAdjustment adj = stateParserModel.GetCropDescription(rootNode);

            // Orientation and crop are applied before any layer is parsed.
            bool orientationChanged = SetImageOrientation(imageOrientEnum);

            SetCropDescription(adj);

            // Загружаем слои
            long currentLayerPos = rootNode.GetValueLongNode("ActiveLayerIndex");

            DictionaryNode initialLayerNode = rootNode.GetDictionaryNode("InitialLayerDictionary");
            ArrayNode layersArray = rootNode.GetArrayNode("Layers");

            // Загружаем новые истории, которые начинаются с пресета Input
            // Index 0 зарезервирован. Если в истории пресет Input, то создаем два слоя, если нет то создаем один слой (Input - пресет)
            ILayer inputLayer = _document.LayersManager.Layers.First();
            // When the input layer is hidden, its state comes from "InitialLayerDictionary" and
            // the first entry of "Layers" goes to the second layer. Otherwise the first entry goes
            // to the input layer itself.
            bool hiddenLayer = inputLayer.IsHidden;

            if (hiddenLayer)
            {
                ParseLayerData(initialLayerNode, inputLayer);
            }

            // Entry 0 always updates an existing layer, and each later entry adds a new layer on
            // top. The first failing entry stops the loop and its error is returned, while the
            // layers added so far are kept.
            for (int layerPos = 0; layerPos < layersArray.Count; layerPos++)
            {
                DictionaryNode layerNode = layersArray[layerPos] as DictionaryNode;

                // Загружаем пресет Input для новой Истории
                if (layerPos == 0)
                {
                    if (hiddenLayer)
                    {
                        var layerList = _document.LayersManager.Layers.ToList();
                        ParseLayerData(layerNode, layerList[1]);
                    }
                    else
                    {
                        ParseLayerData(layerNode, inputLayer);
                    }

                    continue;
                }

                // Создаем новый слой
                DocumentErrorsEnum errorEnum = ParseLayer(layerNode);

                if (errorEnum != DocumentErrorsEnum.None)
                {
                    SetDocumentToNormalState((int)currentLayerPos, orientationChanged);
                    return errorEnum;
                }
            }

            // The canvas is resized only when the stored preview size differs from the current
            // image size.
            if (_document.ImageStorage.ImageInfo.ImageSize != previewCanvasSize)
            {
                _document.LayersManager.ChangeCanvasSize(previewCanvasSize);
            }

            // ActiveLayerIndex is read as a long and narrowed to int.
            SetDocumentToNormalState((int)currentLayerPos, orientationChanged);

            return DocumentErrorsEnum.None;
        }

        /// <summary>
        ///   Перевести документ в состояние "Загрузка истории"
        /// </summary>
        private void SetDocumentToLoadingState()
        {
            _document.LayersManager.ProcessingManager.StopAddRenderOperations();

            _document.LayersManager.StartDocumentLoad();
        }

        /// <summary>
        ///   Перевести документ в обычное состояние
        /// </summary>
        private void SetDocumentToNormalState(int currentLayerPos, bool orientationChanged)
        {
            // The layer is selected while the document is still loading, before loading stops and
            // rendering restarts.
            SelectActiveLayer(currentLayerPos);

            _document.LayersManager.StopDocumentLoad();

            _document.LayersManager.ProcessingManager.StartAddRenderOperations();
            _document.LayersManager.ForceRenderCurrentState(true);

            // After a flip or rotation, previews and masks are updated by the orientation
            // difference. Otherwise only the mask thumbnails are refreshed.
            if (orientationChanged)
            {
                _document.LayersManager.UpdatePreviewAndMasksAfterFlipRotate(_document.FlipRotateImageManager.FlipRotateInfo.FlipRotateInfoDifference);
                _document.FlipRotateImageManager.RaiseUIUpdate();
            }
            else
            {
                UpdateAllMask();
            }
        }

        /// <summary>
        ///   Обновление всех масок
        /// </summary>
        private void UpdateAllMask()
        {
            _document.LayersManager.Layers.ToList().ForEach(layer =>
            {
                UpdateMasksPreview(layer);
            });
        }

        /// <summary>
        ///   Обновление мини-превью маски слоя и его фильтров
        /// </summary>
        private void UpdateMasksPreview(ILayer layer)
        {
            // Refreshes the layout of the layer's mask and of every filter mask, skipping layers
            // and filters that have no mask.
            if (layer.Mask != null)
            {
                _document.LayersManager.LayoutMaskUpdate(layer.ID, true, false);
            }

            layer.FiltersGroup.Filters.ToList().ForEach(filter =>
            {
                if (filter.Mask != null)
                {
                    _document.LayersManager.LayoutMaskUpdate(filter.ID, true, false);
                }
            });
        }

        /// <summary>
        /// Выделить активный слой
        /// </summary>
        private void SelectActiveLayer(int layerPos)
        {
            // The stored index does not count a hidden input layer, so it is shifted by one when
            // the first layer is hidden. For example, index 1 with a hidden input layer selects
            // the third layer. An index outside the list, such as 5 with three layers, falls back
            // to the first layer.
            int layersAmount = layerPos;
            var layers = _document.LayersManager.Layers;

            // Не выделяем Input слой, если он скрыт
            if (layers.First().IsHidden)
            {
                layersAmount++;
            }

            ILayer layerForSelect = layers.First();

            if (0 <= layersAmount && layersAmount < layers.Count)
            {
                layerForSelect = _document.LayersManager.Layers.ToList()[layersAmount];
            }

            if (layerForSelect != null)
            {
                _document.LayersManager.SetCurrentLayer(layerForSelect.ID);
            }
        }

        private DocumentErrorsEnum ParseLayerData(DictionaryNode layerNode, ILayer layer)
        {
            // A new DeserializeFiltersGroup per layer builds the group, which then replaces the
            // layer's filters through the layers manager.
            DeserializeFiltersGroup filtersGroupCreator = new DeserializeFiltersGroup(
                _document.CacheManager, _document.NumberGeneratorService, _document.DeserializeSpecific);

            var parsedFiltersGroup = filtersGroupCreator.ParseFiltersGroup(layerNode, layer);

            _document.LayersManager.UpdateFilterGroup((layer.ID), parsedFiltersGroup);
            // The workspace identifier found during parsing is copied to both the layer's group
            // and the layer, and the workspace-changed flag is cleared.
            layer.FiltersGroup.GroupIdentifier = (parsedFiltersGroup as FiltersGroupDTO).GroupIdentifier;
            // Разрешаем изменения в слое, раз уж сняли слой с истории
            (layer as Layer).IsWorkspaceChanged = false;
            (layer as Layer).SetWorkspaceId((parsedFiltersGroup as FiltersGroupDTO).GroupIdentifier);

            // Загружаем значения слоя
            _layerParserModel.SetLayerValues(layerNode, layer as Layer, layer.IsBaseLayer);

            // Загружаем маску слоя
            _layerParserModel.SetLayerMask(layerNode, layer);

            // Always returns None, so failures reach the caller only through ParseLayer.
            return DocumentErrorsEnum.None;
        }

        /// <summary>
        /// Устанавливает состояние слоя
        /// </summary>
        /// <param name="layerNode"></param>
        /// <returns></returns>
        private DocumentErrorsEnum ParseLayer(DictionaryNode layerNode)
        {
            var layers = _document.LayersManager.Layers;

            if (layers.Count == 0)
            {
                return DocumentErrorsEnum.GeneralException;
            }

            // Прямо на последний слой накладываем новый слой
            uint currentLayerIndex = layers.Last().ID;
            // "TexturePath" holds a cache key for the original file, and "HistoryTextureName"
            // holds a resource name. When both are empty, the entry becomes an adjustment layer
            // inserted after the current last layer.
            string origTextureKey = layerNode.GetValueStringNode("TexturePath");
            string pathToTexture = layerNode.GetValueStringNode("HistoryTextureName");

            ILayer layer;

            // Если Adjustment слой
            if (string.IsNullOrEmpty(origTextureKey) && string.IsNullOrEmpty(pathToTexture))
            {
                layer = _document.LayersManager.AddAdjustmentLayerAfterLayer(currentLayerIndex);
            }
            else
            {
                // Если Image слой
                string pathToFile = string.Empty;
                // Значит, что это слой с raw файлом
                if (!string.IsNullOrEmpty(origTextureKey))
                {
                    pathToFile = _document.CacheManager.GetPathFileByKey(origTextureKey);
                }
                
                // Значит, что слой с rgb
                if (string.IsNullOrEmpty(pathToFile))
                {
                    // When there is no original key, or the cache has no path for it, the resource
                    // named in the step is used instead.
                    pathToFile = _document.CacheManager.GetFullPathToResource(pathToTexture);
                }

                // A raw file without the PhotoRaw permission stops loading with DocumentNotLoad,
                // and ErrorInfo keeps the file's extension.
                if (!ValidateRaw(pathToFile))
                {
                    return DocumentErrorsEnum.DocumentNotLoad;
                }
               
                MiplImage miplImage = LoadImage(pathToFile);

                // An image that fails to load becomes GeneralException.
                if (miplImage == null)
                {
                    return DocumentErrorsEnum.GeneralException;
                }
                var addImageLayerParameters = new AddImageLayerParameters(miplImage, Path.GetFileName(pathToFile), pathToFile, currentLayerIndex, false);
                layer = _document.LayersManager.AddImageLayerAfterLayer(addImageLayerParameters);

                // A stored history texture marks the layer's original texture as modified.
                if (!string.IsNullOrEmpty(pathToTexture))
                {
                    (layer as Layer).SetLayerOriginalTextureModyfied();
                }
            }

            return ParseLayerData(layerNode, layer);
        }

        /// <summary>
        ///   Загрузить файл на GPU
        /// </summary>
        /// <param name="fileName">Путь к файлу</param>
        /// <returns>Возвращает MiplImage. n случае ошибки генерирует exception или возвращает null</returns>
        private MiplImage LoadImage(string fileName)
        {
            // Cached compressed data is decoded directly. Otherwise the document's specific
            // service loads the file by its path.
            var data = _document.CacheManager.GetCompressData(fileName);
            if (data == null)
            {
                return _document.DeserializeSpecific.LoadImage(fileName);
            }
            else
            {
                return new MiplImage(data);
            }
        }

        private bool ValidateRaw(string pathToFile)
        {
            var extension = Path.GetExtension(pathToFile);

            // Only checked when the PhotoRaw permission is missing. The extension is lowered
            // before the raw check, so upper-case extensions are matched too.
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.PhotoRaw))
            {
                if (ImageFileTypes.IsRawExtension(extension?.ToLower()))
                {
                    ErrorInfo = extension;
                    return false;
                }
            }
            return true;
        }
    }
}
