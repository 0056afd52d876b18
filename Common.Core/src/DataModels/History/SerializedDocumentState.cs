/*
 * Pairs a property-list dictionary of document state with the path of the file it belongs to.
 */
using PListNet.Nodes;

namespace Common.Core.DataModels.History
{
    internal class SerializedDocumentState
    {
        public DictionaryNode StateNode { get; set; }
        public string PathToStateFile { get; set; }
    }
}
