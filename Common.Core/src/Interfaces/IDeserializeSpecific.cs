/*
 * Deserialization hook that restores the product-specific part of a document from a PListNet
 * dictionary node, maps stored identifiers to filter types, loads images of the document and
 * reports what made the last load fail.
 */
using PListNet.Nodes;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Interfaces;

public interface IDeserializeSpecific
{
    DocumentErrorsEnum LoadInitial(DictionaryNode node, IImageDocument document);
    Common.Infrastructure.Enums.Filters DeserializeFilterIdentifier(string filterIdentifier);
    MiplImage LoadImage(string fileName);
    string ErrorInfo { get; }
}
