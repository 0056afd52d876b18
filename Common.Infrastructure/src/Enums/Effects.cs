/*
 * Kinds of control or data that an effect parameter uses.
 */
namespace Common.Infrastructure.Enums
{
	public enum Effects
	{
		Slider        = 0,
		Combobox      = 1,
		Checkbox      = 2,
		ToggleButton  = 3,
		OptionalData  = 4,
	}
}
