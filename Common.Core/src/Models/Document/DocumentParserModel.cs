/*
 * Copies eight bundle and version strings from a parsed plist dictionary into the document's
 * DocumentInfo, reading each one by key through PListParseHelper. It does nothing when the
 * document or its DocumentInfo is null.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    internal class DocumentParserModel
    {
        public void SetDocumentInfo(DictionaryNode node, IImageDocument document)
        {
            // A missing document or info object ends the call quietly instead of raising an error.
            if (document == null)
                return;

            var documentInfo = document.DocumentInfo;
            if (documentInfo == null)
                return;

            // Each field is assigned on every call with whatever the helper returns for its key.
            documentInfo.CFBundleIdentifier = PListParseHelper.GetValueStringNode(node, "CFBundleIdentifier");
            documentInfo.CFBundleInfoDictionaryVersion = PListParseHelper.GetValueStringNode(node, "CFBundleInfoDictionaryVersion");
            documentInfo.CFBundleName = PListParseHelper.GetValueStringNode(node, "CFBundleName");
            documentInfo.CFBundlePackageType = PListParseHelper.GetValueStringNode(node, "CFBundlePackageType");
            documentInfo.CFBundleShortVersionString = PListParseHelper.GetValueStringNode(node, "CFBundleShortVersionString");
            documentInfo.CFBundleVersion = PListParseHelper.GetValueStringNode(node, "CFBundleVersion");
            documentInfo.MPMainBundleIdentifier = PListParseHelper.GetValueStringNode(node, "MPMainBundleIdentifier");
            documentInfo.DocumentVersion = PListParseHelper.GetValueStringNode(node, "DocumentVersion");
        }
    }
}
