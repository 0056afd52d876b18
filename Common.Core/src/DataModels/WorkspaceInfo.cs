/*
 * Describes one workspace layout and turns it to and from a property-list dictionary. Loaded
 * workspaces come from a DictionaryNode, new ones from a name and a list of layer identifiers. The
 * standard flag is never written to or read from the dictionary; it comes only from the
 * constructor.
 */
using Common.Infrastructure.Common;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;

namespace Common.Core.DataModels
{
    public class WorkspaceInfo
    {
        public string Name { get; private set; }
        public string Identifier { get; private set; }
        public int Order { get; private set; }
        public bool Editable { get; private set; }
        public bool Expanded { get; private set; }
        public List<string> IdentifierLayers { get; private set; }
        public bool IsStandard { get; private set; }

        /// <summary>
        /// Every serialized value is read from the node, while IsStandard comes only from the
        /// caller.
        /// </summary>
        public WorkspaceInfo(DictionaryNode node, bool isStandard)
        {
            IsStandard = isStandard;
            this.SetDictionaryNode(node);
        }

        /// <summary>
        /// A new workspace gets a fresh Guid identifier, order 0, and is editable and expanded. The
        /// caller's list is kept by reference, not copied.
        /// </summary>
        public WorkspaceInfo(string name, List<string> identifierLayers)
        {
            Name = name;
            Identifier = Guid.NewGuid().ToString();
            Order = 0;
            Editable = true;
            Expanded = true;
            IdentifierLayers = identifierLayers;
            IsStandard = false;
        }

        public DictionaryNode GetDictionaryNode()
        {
            // The keys written here are the same six that SetDictionaryNode reads, so a written
            // node can be loaded again.
            DictionaryNode node = new DictionaryNode();

            node.Add(new KeyValuePair<String, PNode>("Editable", new BooleanNode(Editable)));
            node.Add(new KeyValuePair<String, PNode>("Expanded", new BooleanNode(Expanded)));
            node.Add(new KeyValuePair<String, PNode>("Identifier", new StringNode(Identifier)));

            ArrayNode arrayNode = new ArrayNode();
            // A null IdentifierLayers makes this loop throw NullReferenceException.
            foreach (string id in IdentifierLayers)
            {
                arrayNode.Add(new StringNode(id));
            }
            node.Add(new KeyValuePair<String, PNode>("IdentifierLayers", arrayNode));

            node.Add(new KeyValuePair<String, PNode>("Name", new StringNode(Name)));
            node.Add(new KeyValuePair<String, PNode>("Order", new IntegerNode(Order)));

            return node;
        }

        /// <exception cref="FormatException">Throws when couldn't cast parameter onto needed type.</exception>
        private void SetDictionaryNode(DictionaryNode node)
        {
            try
            {
                Identifier = PListParseHelper.GetValueStringNode(node, "Identifier");
                Name = PListParseHelper.GetValueStringNode(node, "Name");
                // Property-list integers arrive as long and are narrowed to int with a plain cast.
                Order = (int)PListParseHelper.GetValueLongNode(node, "Order");
                Editable = PListParseHelper.GetValueBooleanNode(node, "Editable");
                Expanded = PListParseHelper.GetValueBooleanNode(node, "Expanded");
                ArrayNode array = PListParseHelper.GetArrayNode(node, "IdentifierLayers");
                IdentifierLayers = PListParseHelper.GetListStringNode(array);
            }
            catch
            {
                // Any parse failure passes through unchanged and leaves the properties already
                // read in place.
                throw;
            }
        }
    }

}
