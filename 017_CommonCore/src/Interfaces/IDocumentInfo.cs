namespace Common.Core.Interfaces
{
    public interface IDocumentInfo
    {
    }
}
