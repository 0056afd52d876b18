namespace Common.Core.Interfaces
{
    public interface ICropAdjustment
    {
    }
}
