/*
 * Rebuilds the live layer stack from parsed history-step nodes by driving the layers manager and
 * the cache manager. AddLayer creates a layer for a history entry and stamps the entry's history
 * ID on it. SetLayerMask and SetLayerValues then bring an existing layer in line with its node,
 * changing only what differs. CheckLayerPos, DeleteWasteLayers and GetActiveLayer work on the
 * layer order and match layers to entries by history ID or state GUID. Images come from compressed
 * cache data when the cache has it, otherwise from the file itself.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace Common.Core.Models.History
{
    internal class LayerParserModel
    {
        #region Private Fields

        private readonly ICacheManager _cacheManager;
        private readonly IHistoryLayersManager _layersManager;
        private readonly IDeserializeSpecific _deserializeSpecific;

        /// <summary>
        /// Canvas size recorded in the step, passed unchanged with every transform that
        /// SetLayerValues restores.
        /// </summary>
        private readonly Size _preferredStateCanvasSize;

        #endregion

        #region .ctor

        /// <summary>
        /// All three services are required, and a null one throws ArgumentNullException; the canvas
        /// size is a value type and is taken as given.
        /// </summary>
        public LayerParserModel(ICacheManager cacheManager, IHistoryLayersManager layersManager, IDeserializeSpecific deserializeSpecific, Size preferredStateCanvasSize)
        {
            _cacheManager = cacheManager ?? throw new ArgumentNullException(nameof(cacheManager));
            _layersManager = layersManager ?? throw new ArgumentNullException(nameof(layersManager));
            _deserializeSpecific = deserializeSpecific ?? throw new ArgumentNullException(nameof(deserializeSpecific));
            _preferredStateCanvasSize = preferredStateCanvasSize;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the layer for one history entry just after the layer with layerPreviousID. It
        /// returns an error code instead of throwing when the image cannot be used. On success the
        /// new layer carries the entry's history ID, so later matching finds it.
        /// </summary>
        public DocumentErrorsEnum AddLayer(HistoryLayerInfo historyLayer, uint layerPreviousID)
        {
            // With no layers at all there is nothing to insert after, so the call stops with
            // ShowNotRaw.
            if (_layersManager.Layers.Count == 0)
            {
                return DocumentErrorsEnum.ShowNotRaw;
            }

            var previewKey = PListParseHelper.GetValueStringNode(historyLayer.Node, "TexturePath");
            var historyTextureName = PListParseHelper.GetValueStringNode(historyLayer.Node, "HistoryTextureName");
            ILayer layer = null;

            // An entry with neither a preview key nor a saved texture name has no pixels of its
            // own and becomes an adjustment layer.
            if (string.IsNullOrEmpty(previewKey) && string.IsNullOrEmpty(historyTextureName))
            {
                layer = _layersManager.AddAdjustmentLayerAfterLayer(layerPreviousID, null);
            }
            else
            {
                string pathToFile = string.Empty;

                if (!string.IsNullOrEmpty(previewKey))
                {
                    pathToFile = _cacheManager.GetPathFileByKey(previewKey);
                }

                // The cache key wins; the saved texture resource is used only when there is no key
                // or the cache has no file for it.
                if (string.IsNullOrEmpty(pathToFile))
                {
                    pathToFile = _cacheManager.GetFullPathToResource(historyTextureName);
                }

                // Raw files are rejected before loading when raw support is off, and this case
                // reports ShowTrialExpire rather than ShowNotRaw.
                if (!ValidateRaw(pathToFile))
                {
                    return DocumentErrorsEnum.ShowTrialExpire;
                }

                // A failed load yields null and is reported as ShowNotRaw, and no layer has been
                // added at that point.
                var miplImage = LoadImage(pathToFile);
                if (miplImage == null)
                {
                    return DocumentErrorsEnum.ShowNotRaw;
                }

                layer = _layersManager.AddImageLayerAfterLayer(new AddImageLayerParameters(miplImage, Path.GetFileName(pathToFile), pathToFile, layerPreviousID, false));

                // A saved texture name flags the new layer as having a modified original texture,
                // whether or not a preview key was also present.
                if (!string.IsNullOrEmpty(historyTextureName))
                {
                    ((Layer)layer).SetLayerOriginalTextureModyfied();
                }
            }

            ((Layer)layer).SetHistoryId(historyLayer.ID);

            return DocumentErrorsEnum.NoErrors;
        }

        /// <summary>
        /// Brings a layer's mask in line with the node's HistoryMaskName, whose file name without
        /// extension is the mask GUID. Mask bytes are read only when that GUID differs from the
        /// layer's current MaskState, so an unchanged mask is not reloaded.
        /// </summary>
        public void SetLayerMask(DictionaryNode layerNode, ILayout layer)
        {
            var historyMaskName = PListParseHelper.GetValueStringNode(layerNode, "HistoryMaskName");

            // With no mask name in the step, an existing mask is removed and the mask state is
            // reset to Guid.Empty; a layer without a mask is left alone.
            if (string.IsNullOrEmpty(historyMaskName))
            {
                if (layer.Mask != null)
                {
                    _layersManager.SetMask(layer, null);
                    ((Layer)layer).SetMaskStateFromHistory(Guid.Empty);
                }
                return;
            }

            //Получаем путь к файлу маски слоя.
            List<byte> data = null;

            // A name whose stem is not a GUID leaves data null and the mask state untouched.
            if (Guid.TryParse(Path.GetFileNameWithoutExtension(historyMaskName), out var maskPreviewKey))
            {
                if(!layer.MaskState.Equals(maskPreviewKey))
                    data = _cacheManager.GetMaskFromResources(maskPreviewKey);
                else
                    return;
                ((Layer)layer).SetMaskStateFromHistory(maskPreviewKey);
            }

            // Nothing is done when no bytes were read and the layer has no mask. Otherwise the
            // manager gets the bytes read.
            if (data == null && layer.Mask == null) return;

            _layersManager.SetMask(layer, data);
        }

        /// <summary>
        /// Removes every layer whose state GUID or history ID matches no entry of the step. It
        /// walks a snapshot list, so removals do not shift the indices being visited.
        /// </summary>
        public void DeleteWasteLayers(List<HistoryLayerInfo> historyLayers)
        {
            var layers = _layersManager.Layers.ToList();

            // The bottom layer is never removed, and neither is the layer above it when the bottom
            // one is hidden. Example: with four layers and a hidden bottom layer, only indices 2
            // and 3 are checked.
            int startPosition = layers.Count > 0 && layers[0].IsHidden ? 2 : 1;

            for (int i = startPosition; i < layers.Count; i++)
            {
                // A layer survives if any entry matches it on either key. The keys are filled from
                // the Identifier and LayerUUID strings.
                var isLayerHasState = historyLayers
                    .FirstOrDefault(x => x.State == layers[i].State || x.ID == layers[i].HistoryId) != null;

                if (!isLayerHasState)
                {
                    DeleteLayer(layers[i]);
                }
            }
        }

        /// <summary>
        /// Maps the saved active-layer index onto the current list and returns null only when there
        /// are no layers.
        /// </summary>
        public ILayer GetActiveLayer(int layerPos)
        {
            ILayer layer = null;
            var currentLayerPos = layerPos;

            var layers = _layersManager?.Layers?.ToList();
            if (layers != null && layers.Any())
            {
                // With a hidden bottom layer the saved index is shifted up by one. Example: saved
                // index 1 with a hidden first layer selects layers[2].
                if (layers.First().IsHidden)
                {
                    currentLayerPos = currentLayerPos + 1;
                }

                //Выставляем по умолчанию самый нижний слой
                layer = layers.First();

                // An index that is still out of range after the shift falls back to the bottom
                // layer chosen above.
                if (currentLayerPos >= 0 && currentLayerPos < layers.Count)
                {
                    layer = layers[currentLayerPos];
                }
            }

            return layer;
        }

        /// <summary>
        /// Moves a layer to its saved position by targeting the ID of the layer now at that index;
        /// an out-of-range position leaves the order unchanged.
        /// </summary>
        public void CheckLayerPos(ILayer currentLayer, int layerHistoryPos)
        {
            var layers = _layersManager.Layers.ToList();
            // IndexOf gives -1 for a layer not in the list, which never equals a valid saved
            // position, so the move is still requested.
            var currentLayerPos = layers.IndexOf(currentLayer);

            if (currentLayerPos != layerHistoryPos)
            {
                if (layerHistoryPos < layers.Count && layerHistoryPos >= 0)
                {
                    _layersManager.MoveLayer(currentLayer.ID, layers[layerHistoryPos].ID);
                }
            }
        }

        /// <summary>
        /// Applies each key of a layer node to the layer, calling the manager only when the saved
        /// value differs from the current one. Keys not listed below are ignored. Each value is
        /// cast with as and read directly, so a node of the wrong type throws
        /// NullReferenceException.
        /// </summary>
        public void SetLayerValues(DictionaryNode layerNode, Layer layer, bool isFirstLayer)
        {
            foreach (var row in layerNode)
            {
                switch (row.Key)
                {
                    case "Name":
                        var layerName = ((row.Value as StringNode)).Value;
                        if(layerName != layer.Name)
                            _layersManager.SetLayerName(layer.ID, layerName);
                        break;

                    case "Enabled":
                        // A saved true enables the layer and a saved false disables it, through
                        // the manager, which tells the engine.
                        var isEnabled = ((row.Value as BooleanNode)).Value;
                        
                        //отключено при открытии
                        if (isEnabled && layer.LayerEnabled != LayerEnabledEnum.Enabled)
                            _layersManager.SetLayerEnabled(layer.ID, true);
                        
                        //отключено после открытия
                        if (!isEnabled && layer.LayerEnabled != LayerEnabledEnum.DisabledInParameters)
                            _layersManager.SetLayerEnabled(layer.ID, false);
                        break;

                    case "Hidden":
                        if (((row.Value as BooleanNode)).Value != layer.IsHidden)
                            continue; //LayerHiden является нативным св-вом слоя и из истории не меняется
                        break;

                    case "EffectsAmount":
                        var coeff = ((row.Value as RealNode)).Value;
                        if(coeff != layer.FiltersAmount)
                            _layersManager.SetFiltersAmount(layer.ID, coeff);
                        break;

                    case "Amount":
                        var amount = ((row.Value as RealNode)).Value;
                        if(amount != layer.Opacity)
                            _layersManager.SetLayerOpacity(layer.ID, amount);
                        break;

                    case "BlendModeIdentifier":
                        var needEnum = Enum.TryParse(((row.Value as StringNode)).Value, out BlendModeEnum blendMode);
                        if(needEnum && blendMode != layer.BlendMode)
                            _layersManager.SetLayerBlendMode(layer.ID, blendMode);
                        break;

                    case "BlendModeModified":
                        var bBlendMode = ((row.Value as BooleanNode)).Value;
                        if(bBlendMode != layer.IsBlendModeChanged)
                            layer.IsBlendModeChanged = bBlendMode;
                        break;

                    case "Transform":
                        var matrixNode = (row.Value as DictionaryNode);
                        // Starting from Identity keeps the default for any component missing from
                        // the node.
                        Matrix matrix = Matrix.Identity;
                        foreach (var matrixRow in matrixNode)
                        {
                            switch (matrixRow.Key)
                            {
                                case "m11":
                                    matrix.M11 = ((matrixRow.Value as RealNode)).Value;
                                    break;
                                // The saved m12 goes into M21 and m21 goes into M12, so the
                                // off-diagonal terms are read transposed relative to WPF's Matrix.
                                case "m12":
                                    matrix.M21 = ((matrixRow.Value as RealNode)).Value;
                                    break;
                                case "m21":
                                    matrix.M12 = ((matrixRow.Value as RealNode)).Value;
                                    break;
                                case "m22":
                                    matrix.M22 = ((matrixRow.Value as RealNode)).Value;
                                    break;
                                case "tX":
                                    matrix.OffsetX = ((matrixRow.Value as RealNode)).Value;
                                    break;
                                case "tY":
                                    matrix.OffsetY = ((matrixRow.Value as RealNode)).Value;
                                    break;
                            }
                        }

                        // The recorded canvas size and the caller's isFirstLayer flag go to the
                        // manager along with the matrix.
                        var parameters = new SetTransformMatrixParameters
                        {
                            LayerID = layer.ID,
                            Matrix = matrix,
                            IsOriginalLayer = isFirstLayer,
                            TransformFromDoc = true,
                            PreferredCanvasSize = _preferredStateCanvasSize
                        };
                        _layersManager.SetTransformMatrixFromDocument(parameters);
                        break;
                    // A missing or non-GUID LayerUUID or Identifier leaves the layer's current
                    // history ID or state as it was.
                    case "LayerUUID":
                        var uuidNodeValue = (row.Value as StringNode)?.Value;
                        if (Guid.TryParse(uuidNodeValue, out var historyId))
                        {
                            layer.SetHistoryId(historyId);
                        }
                        break;
                    case "Identifier":
                        var stateNode = (row.Value as StringNode)?.Value;
                        if (Guid.TryParse(stateNode, out var state))
                        {
                            layer.SetStateFromHistory(state);
                        }
                        break;
                }
            }
        }


        #endregion

        #region Private Methods

        private void SetLayerIsPresetChange(ILayer layer, bool isPresetChanged)
        {
            ((Layer)layer).IsPresetChanged = isPresetChanged;
        }

        private void SetLayerIsWorkspaceChanged(ILayer layer, bool isWorkspaceChanged)
        {
            ((Layer)layer).IsWorkspaceChanged = isWorkspaceChanged;
        }

        private void SetLayerWorkspaceIdentifier(ILayer layer, string workspaceIdentifier)
        {
            ((Layer)layer).SetWorkspaceId(workspaceIdentifier);
        }

        private void DeleteLayer(ILayer currentLayer)
        {
            _layersManager.RemoveLayer(currentLayer.ID);
        }

        /// <summary>
        /// Prefers compressed data the cache holds for this path. It falls back to decoding the
        /// file through the deserializer when the cache has none.
        /// </summary>
        private MiplImage LoadImage(string fileName)
        {
            var data = _cacheManager.GetCompressData(fileName);
            if (data == null)
            {
                return _deserializeSpecific.LoadImage(fileName);
            }

            return new MiplImage(data);
        }

        /// <summary>
        /// Rejects raw files only when raw support is disabled. The extension is lowercased before
        /// the check, and any file passes when the permission is granted.
        /// </summary>
        private bool ValidateRaw(string pathToFile)
        {
            var extension = Path.GetExtension(pathToFile);
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.RawSupport))
            {
                if (ImageFileTypes.IsRawExtension(extension?.ToLower()))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
