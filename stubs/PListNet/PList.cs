/*
 * Stand-in for PListNet's PList, written for this program: loads and saves property lists by
 * turning the node tree into plist-cil objects and back; plist-cil does the reading and writing.
 */
using System;
using System.IO;
using System.Linq;
using Claunia.PropertyList;
using PListNet.Nodes;

namespace PListNet
{
    public enum PListFormat
    {
        Xml,
        Binary
    }

    public static class PList
    {
        public static PNode Load(Stream stream) => FromObject(PropertyListParser.Parse(stream));

        public static void Save(PNode rootNode, Stream outStream, PListFormat format)
        {
            // plist-cil closes the stream it writes to, so it writes to a buffer first.
            var buffer = new MemoryStream();
            if (format == PListFormat.Binary)
            {
                PropertyListParser.SaveAsBinary(ToObject(rootNode), buffer);
            }
            else
            {
                PropertyListParser.SaveAsXml(ToObject(rootNode), buffer);
            }

            var bytes = buffer.ToArray();
            outStream.Write(bytes, 0, bytes.Length);
        }

        private static PNode FromObject(NSObject value)
        {
            switch (value)
            {
                case NSDictionary dictionary:
                    var dictionaryNode = new DictionaryNode();
                    foreach (var pair in dictionary)
                    {
                        dictionaryNode.Add(pair.Key, FromObject(pair.Value));
                    }
                    return dictionaryNode;
                case NSArray array:
                    var arrayNode = new ArrayNode();
                    foreach (var item in array)
                    {
                        arrayNode.Add(FromObject(item));
                    }
                    return arrayNode;
                case NSNumber number when number.isBoolean():
                    return new BooleanNode(number.ToBool());
                case NSNumber number when number.isInteger():
                    return new IntegerNode(number.ToLong());
                case NSNumber number:
                    return new RealNode(number.ToDouble());
                case NSString text:
                    return new StringNode(text.Content);
                case NSDate date:
                    return new DateNode(date.Date);
                case NSData data:
                    return new DataNode(data.Bytes);
                case null:
                    return new NullNode();
                default:
                    throw new PListFormatException("Unsupported property list element: " + value.GetType().Name);
            }
        }

        private static NSObject ToObject(PNode node)
        {
            switch (node)
            {
                case DictionaryNode dictionaryNode:
                    var dictionary = new NSDictionary();
                    foreach (var pair in dictionaryNode)
                    {
                        dictionary.Add(pair.Key, ToObject(pair.Value));
                    }
                    return dictionary;
                case ArrayNode arrayNode:
                    return new NSArray(arrayNode.Select(ToObject).ToArray());
                case BooleanNode booleanNode:
                    return new NSNumber(booleanNode.Value);
                case IntegerNode integerNode:
                    return new NSNumber(integerNode.Value);
                case RealNode realNode:
                    return new NSNumber(realNode.Value);
                case StringNode stringNode:
                    return new NSString(stringNode.Value ?? string.Empty);
                case DateNode dateNode:
                    return new NSDate(dateNode.Value);
                case DataNode dataNode:
                    return new NSData(dataNode.Value);
                default:
                    throw new PListFormatException("Property list node that cannot be written: " + node?.GetType().Name);
            }
        }
    }

    public class PListFormatException : Exception
    {
        public PListFormatException(string message) : base(message)
        {
        }
    }
}
