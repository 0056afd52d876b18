/*
 * Records a layer in history by its id, its state guid, its mask guid and its property-list node.
 */
using PListNet.Nodes;
using System;

namespace Common.Core.DataModels.History
{
    internal class HistoryLayerInfo
    {
        public Guid ID { get; set; }
        public Guid State { get; set; }
        public DictionaryNode Node { get; set; }
        public Guid MaskGuid { get; set; }
    }
}
