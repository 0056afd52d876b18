/*
 * Reads typed values out of a PListNet property-list tree. Each getter finds the first entry whose
 * key matches in a DictionaryNode and casts its value to the node type the caller asks for.
 * Callers walk a plist by chaining GetDictionaryNode and GetArrayNode, then use a value or list
 * reader at the leaves. Missing keys give null, 0.0 or an empty string rather than an exception.
 */
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.Common
{
    public static class PListParseHelper
    {
        public static DictionaryNode GetDictionaryNode(this DictionaryNode rootNode, String key)
        {
            // Only the first matching entry is used, and a value of another node type gives null
            // through the as cast, just as a missing key does.
            var node = rootNode.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            if(node == null)
            {
                return null;
            }

            else
            {
                return node as DictionaryNode;
            }
        }

        /// <summary>
        /// Unlike GetValueStringNode, rootNode must not be null here, and a missing key reads as
        /// 0.0, so a stored zero and an absent key look the same.
        /// </summary>
        public static double GetValueRealNode(this DictionaryNode rootNode, String key)
        {
            var node = rootNode.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            if (node is null)
            {
                return 0.0;
            }
            else
            {
                return node is IntegerNode i ? (double)i.Value : (double)(node as RealNode).Value;
            }
        }

        public static String GetValueStringNode(this DictionaryNode rootNode, String key)
        {
            // A null dictionary gives an empty string, so the null result of GetDictionaryNode can
            // be passed straight in.
            if (rootNode == null)
            {
                return String.Empty;
            }
            var node = rootNode.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            if (node is null)
            {
                return String.Empty;
            }

            else
            {
                return (node as StringNode).Value;
            }
        }

        public static DictionaryNode SelectNodeFromArray(this ArrayNode arrayNode, String key, String value)
        {
            foreach (var node in arrayNode)
            {
                var dictionaryNode = (DictionaryNode)node;
                // FirstOrDefault over key/value pairs returns a default pair with a null Value
                // when nothing matches, and the next check treats that as no match. The key test
                // runs first, so only the value under the wanted key is read as a string.
                var v = dictionaryNode.Where(d => d.Key == key && ((d.Value as StringNode).Value) == value).FirstOrDefault();
                if (v.Value != null)
                {
                    return dictionaryNode;
                }
            }

            return null;
        }

        public static ArrayNode GetArrayNode(this DictionaryNode rootNode, String key)
        {
            // The null-conditional makes a null dictionary give null, the same result as a missing
            // key or a value that is not an array.
            var arrayNode = rootNode?.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            return arrayNode as ArrayNode;
        }

        public static List<String> GetListStringNode(this ArrayNode arrayNode, String key)
        {
            var list = new List<String>();
            foreach(var n in arrayNode)
            {
                var node = ((DictionaryNode)n).Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
                var s = node as StringNode;
                list.Add(s?.Value ?? String.Empty);
            }
            return list;
        }

        public static List<float> GetListRealNode(this ArrayNode arrayNode, String key)
        {
            var list = new List<float>();
            foreach (var n in arrayNode)
            {
                var node = n;
                var s = node as RealNode;
                list.Add(node is IntegerNode i ? (float)i.Value : (float)s.Value);
            }
            return list;
        }

        public static List<String> GetListStringNode(this ArrayNode arrayNode)
        {
            var list = new List<String>();
            foreach (var n in arrayNode)
            {
                var node = n;
                var s = node as StringNode;
                list.Add(s.Value);
            }
            return list;
        }

        /// <summary>
        /// A missing key reads as false.
        /// </summary>
        public static bool GetValueBooleanNode(this DictionaryNode rootNode, String key)
        {
            var node = rootNode.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            return (node as BooleanNode)?.Value ?? false;
        }

        /// <summary>
        /// A missing key reads as 0.
        /// </summary>
        public static long GetValueLongNode(this DictionaryNode rootNode, String key)
        {
            var node = rootNode.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            return (node as IntegerNode)?.Value ?? 0;
        }

        /// <summary>
        /// A real or integer value as a double, or null when the key is missing.
        /// </summary>
        public static double? GetValue(this DictionaryNode rootNode, String key)
        {
            var node = rootNode.Where(d => d.Key == key).Select(d => d.Value).FirstOrDefault();
            return (node as RealNode)?.Value ?? (node as IntegerNode)?.Value;
        }
    }
}
