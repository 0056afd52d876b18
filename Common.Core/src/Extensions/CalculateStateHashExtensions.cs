/*
 * Turns a property-list tree into a string used to compare effect state. Scalars are written in
 * invariant culture, and arrays concatenate the text of their elements. Dictionaries concatenate
 * key and value text, skip their Identifier entry, and contribute nothing when their Enabled flag
 * is false.
 */
using System.Text;
using PListNet;
using PListNet.Nodes;
using System.Globalization;

namespace Common.Core.Extensions
{
	public static class CalculateStateHashExtensions
	{
		private const string IdentifierFieldName = "Identifier";
		private const string FilterEnabledFieldName = "Enabled";

		#region PNode

		/// <summary>
		/// Extension overloads are chosen at compile time, so an element typed as PNode, as in the
		/// array loop, reaches its typed overload only through these runtime checks; other node
		/// types fall back to ToString.
		/// </summary>
		public static string ToHashString(this PNode pNode)
		{
			if (pNode is RealNode)
				return (pNode as RealNode).ToHashString();
			if (pNode is IntegerNode)
				return (pNode as IntegerNode).ToHashString();
			if (pNode is BooleanNode)
				return (pNode as BooleanNode).ToHashString();
			if (pNode is StringNode)
				return (pNode as StringNode).ToHashString();
			if (pNode is NullNode)
				return (pNode as NullNode).ToHashString();
			if (pNode is DateNode)
				return (pNode as DateNode).ToHashString();
			if (pNode is FillNode)
				return (pNode as FillNode).ToHashString();
			if (pNode is DataNode)
				return (pNode as DataNode).ToHashString();

			if (pNode is ArrayNode)
				return (pNode as ArrayNode).ToHashString();
			if (pNode is DictionaryNode)
				return (pNode as DictionaryNode).ToHashString();

			return pNode.ToString();
		}

		#endregion

		#region PNode Types

		public static string ToHashString(this RealNode realNode)
		{
			// Invariant culture keeps the text locale-independent, so 0.5 stays 0.5 instead of
			// 0,5.
			return realNode.Value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ToHashString(this IntegerNode intNode)
		{
			return intNode.Value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ToHashString(this BooleanNode booleanNode)
		{
			return booleanNode.Value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ToHashString(this StringNode booleanNode)
		{
			return booleanNode.Value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ToHashString(this NullNode nullNode)
		{
			return string.Empty;
		}

		public static string ToHashString(this DateNode dateNode)
		{
			return dateNode.Value.ToString(CultureInfo.InvariantCulture);
		}

		public static string ToHashString(this FillNode fillNode)
		{
			return fillNode.GetSchema().ToString();
		}

		public static string ToHashString(this DataNode dataNode)
		{
			return dataNode.Value.ToString();
		}

		#endregion

		#region Collection Types

		public static string ToHashString(this ArrayNode arrayNode)
		{
			StringBuilder strBuilder = new StringBuilder();

			foreach (PNode arrayElement in arrayNode)
			{
				strBuilder.Append(arrayElement.ToHashString());
			}

			return strBuilder.ToString();
		}

		public static string ToHashString(this DictionaryNode dictNode)
		{
			StringBuilder strBuilder = new StringBuilder();
			string result = string.Empty;

			PNode filterEnabled;
			dictNode.TryGetValue(FilterEnabledFieldName, out filterEnabled);

			// Only an explicit BooleanNode false disables the dictionary; a missing or non-boolean
			// Enabled entry counts as enabled.
			if (filterEnabled != null && (filterEnabled is BooleanNode) && (filterEnabled as BooleanNode).Value == false)
				return result;

			// Keys and values are appended in the dictionary's enumeration order with no
			// separators, so {Enabled: true, Amount: 5, Identifier: x} gives EnabledTrueAmount5.
			foreach (var dictNodeElement in dictNode)
			{
				if (dictNodeElement.Key != IdentifierFieldName)
				{
					strBuilder.Append(dictNodeElement.Key);
					strBuilder.Append(dictNodeElement.Value.ToHashString());
				}
			}

			result = strBuilder.ToString();

			return result;
		}

		#endregion

	}
}
