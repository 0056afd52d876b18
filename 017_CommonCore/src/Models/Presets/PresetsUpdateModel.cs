namespace Common.Core.Models.Presets
{
    public class PresetsUpdateModel
    {
    }
}
