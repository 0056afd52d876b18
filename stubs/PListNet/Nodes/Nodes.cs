/*
 * Stand-in for PListNet's node classes (PListNet.Nodes), written for this program: a tree of
 * dictionaries, arrays and typed values with the members the program calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

namespace PListNet.Nodes
{
    public abstract class PNode
    {
    }

    public abstract class PNode<T> : PNode
    {
        protected PNode(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }

    /// <summary>
    /// The library's DictionaryNode is a full IDictionary&lt;string, PNode&gt;; this one has only
    /// Count, the indexer, Add, ContainsKey, TryGetValue and enumeration. Each lookup scans the
    /// list.
    /// </summary>
    public class DictionaryNode : PNode, IEnumerable<KeyValuePair<string, PNode>>
    {
        private readonly List<KeyValuePair<string, PNode>> _items = new List<KeyValuePair<string, PNode>>();

        public int Count => _items.Count;

        public PNode this[string key]
        {
            get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException(key);
            set
            {
                var index = _items.FindIndex(i => i.Key == key);
                if (index < 0)
                {
                    _items.Add(new KeyValuePair<string, PNode>(key, value));
                }
                else
                {
                    _items[index] = new KeyValuePair<string, PNode>(key, value);
                }
            }
        }

        public void Add(string key, PNode value) => Add(new KeyValuePair<string, PNode>(key, value));

        public void Add(KeyValuePair<string, PNode> item)
        {
            if (ContainsKey(item.Key))
            {
                throw new ArgumentException("An item with the same key has already been added: " + item.Key);
            }

            _items.Add(item);
        }

        public bool ContainsKey(string key) => _items.Any(i => i.Key == key);

        public bool TryGetValue(string key, out PNode value)
        {
            var index = _items.FindIndex(i => i.Key == key);
            value = index < 0 ? null : _items[index].Value;
            return index >= 0;
        }

        public IEnumerator<KeyValuePair<string, PNode>> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The library's ArrayNode is a full IList&lt;PNode&gt;; this one has only Count, the indexer,
    /// Add and enumeration, with no Insert, Remove or Clear.
    /// </summary>
    public class ArrayNode : PNode, IEnumerable<PNode>
    {
        private readonly List<PNode> _items = new List<PNode>();

        public int Count => _items.Count;

        public PNode this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public void Add(PNode item) => _items.Add(item);

        public IEnumerator<PNode> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StringNode : PNode<string>
    {
        public StringNode(string value) : base(value)
        {
        }
    }

    public class IntegerNode : PNode<long>
    {
        public IntegerNode(long value) : base(value)
        {
        }
    }

    public class RealNode : PNode<double>
    {
        public RealNode(double value) : base(value)
        {
        }
    }

    public class BooleanNode : PNode<bool>
    {
        public BooleanNode(bool value) : base(value)
        {
        }
    }

    public class DateNode : PNode<DateTime>
    {
        public DateNode(DateTime value) : base(value)
        {
        }
    }

    public class DataNode : PNode<byte[]>
    {
        public DataNode(byte[] value) : base(value)
        {
        }
    }

    public class NullNode : PNode
    {
    }

    /// <summary>
    /// A binary-format fill byte; loading never makes one. GetSchema is the XML-serialization
    /// member the library's nodes have, and like the library's it gives no schema.
    /// </summary>
    public class FillNode : PNode
    {
        public XmlSchema GetSchema() => null;
    }
}
