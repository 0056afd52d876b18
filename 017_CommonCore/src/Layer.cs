namespace Common.Core
{
    public class Layer
    {
    }
}
