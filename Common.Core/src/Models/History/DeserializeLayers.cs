/*
 * Turns a history-step property list into a HistoryLayers list without touching the document.
 * ParseState reads the active layer index, an optional hidden initial layer and the Layers array.
 * GetHistoryLayerInfo extracts each entry's mask, layer and state GUIDs and keeps the raw node for
 * the later rebuild. The first array entry also supplies the step's preferred canvas size.
 */
using Common.Core.DataModels.History;
using Common.Core.Helpers;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using RealNode = PListNet.Nodes.RealNode;

namespace Common.Core.Models.History
{
    internal class DeserializeLayers
    {
        #region Public Properties

        public Size PreferredStateCanvasSize { get; private set; }

        public HistoryLayers HistoryLayers { get; private set; }

        #endregion


        #region Public Methods

        public DocumentErrorsEnum Deserialize(DictionaryNode rootNode)
        {
            return ParseState(rootNode);
        }

        #endregion

        #region Private Methods

        private DocumentErrorsEnum ParseState(DictionaryNode rootNode)
        {
            HistoryLayers = new HistoryLayers();
            // ActiveLayerIndex is read as a long and narrowed to int.
            HistoryLayers.CurrentLayerPos = (int)PListParseHelper.GetValueLongNode(rootNode, "ActiveLayerIndex");

            var layers = new List<HistoryLayerInfo>();

            var initialLayer = PListParseHelper.GetDictionaryNode(rootNode, "InitialLayerDictionary");
            
            // The initial layer is listed only when it is hidden, and then it comes first, ahead
            // of the array's entries.
            if (initialLayer != null && PListParseHelper.GetValueBooleanNode(initialLayer, "Hidden"))
            {
               layers.Add(GetHistoryLayerInfo(initialLayer));
            }
            
            var arrayNode = PListParseHelper.GetArrayNode(rootNode, "Layers");

            for (int i = 0; i < arrayNode.Count; i++)
            {
                var layerNode = arrayNode[i] as DictionaryNode;
                // Only the first array entry, where i is 0, sets PreferredStateCanvasSize.
                layers.Add(GetHistoryLayerInfo(layerNode, i == 0));
            }

            HistoryLayers.Layers = layers;

            // This path always reports NoErrors.
            return DocumentErrorsEnum.NoErrors;
        }

        private HistoryLayerInfo GetHistoryLayerInfo(DictionaryNode layerNode, bool needToGetPreferredCanvasSize = false)
        {
            var historyLayerInfo = new HistoryLayerInfo();

            historyLayerInfo.Node = layerNode;

            var preferredCanvasSize = PListParseHelper.GetValueStringNode(layerNode, "PreferredCanvasSize");

            if (needToGetPreferredCanvasSize)
            {
                PreferredStateCanvasSize = CommonHelper.ParseSizeFromString(preferredCanvasSize);
            }

            var historyMaskName = PListParseHelper.GetValueStringNode(layerNode, "HistoryMaskName");

            // Only a mask name whose stem parses as a GUID sets MaskGuid; otherwise MaskGuid keeps
            // its default.
            if (!string.IsNullOrEmpty(historyMaskName) && Guid.TryParse(Path.GetFileNameWithoutExtension(historyMaskName), out var maskGuid))
            {
                historyLayerInfo.MaskGuid = maskGuid;
            }

            var uuidSNode = PListParseHelper.GetValueStringNode(layerNode, "LayerUUID");
            // A missing or unparseable GUID leaves ID or State at its default.
            if (Guid.TryParse(uuidSNode, out var uuid))
            {
                historyLayerInfo.ID = uuid;
            }


            var layerStateSNode = PListParseHelper.GetValueStringNode(layerNode, "Identifier");
            if (Guid.TryParse(layerStateSNode, out var state))
            {
                historyLayerInfo.State = state;
            }

            return historyLayerInfo;
        }

        #endregion
    }
}
