/*
 * Serialization hook that adds data to a PListNet dictionary node, maps filter types to
 * identifiers and lists cached file names.
 */
using System.Collections.Generic;
using PListNet.Nodes;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces;

public interface ISerializeSpecific
{
    void AdditionData(DictionaryNode node);
    string SerializeFilterIdentifier(Common.Infrastructure.Enums.Filters filterType);
    List<string> CachedFilesNames { get; }
}
