/*
 * The size and softness of a painting tool's brush, as the Brush commands step them: the size in
 * steps of 5 units of the image view from 5 to 500, the softness in steps of 10 percent from a
 * hard edge (0) to a fully soft one (100). A brush starts at 50 units, half soft. Each step hands
 * the new settings to the tool through SettingsChanged; a step past either end changes nothing.
 * The softness commands are shared by the brush tools, so the tool that opens takes them over.
 */
using System;
using Common.Infrastructure.Mediators.Base;
using MiplWrapper;

namespace Common.GLImageView.Models
{
	public class BrushSettingsModel
	{
		#region Fields

		private const int SizeStep = 5;
		private const int MinSize = 5;
		private const int MaxSize = 500;
		private const int SoftnessStep = 10;
		private const int MaxSoftness = 100;

		#endregion

		#region Properties

		public int Size { get; private set; } = 50;

		/// <summary>
		/// Percent.
		/// </summary>
		public int Softness { get; private set; } = 50;

		public event Action<BrushSettingWrapper> SettingsChanged;

		#endregion

		#region Public methods

		public void JoinCommands(CommandMediator increaseSize, CommandMediator decreaseSize,
			CommandMediator increaseSoftness, CommandMediator decreaseSoftness)
		{
			increaseSize.ActionExecute = IncreaseSize;
			decreaseSize.ActionExecute = DecreaseSize;
			increaseSoftness.ActionExecute = IncreaseSoftness;
			decreaseSoftness.ActionExecute = DecreaseSoftness;
		}

		public void IncreaseSize()
		{
			SetValues(Math.Min(MaxSize, Size + SizeStep), Softness);
		}

		public void DecreaseSize()
		{
			SetValues(Math.Max(MinSize, Size - SizeStep), Softness);
		}

		public void IncreaseSoftness()
		{
			SetValues(Size, Math.Min(MaxSoftness, Softness + SoftnessStep));
		}

		public void DecreaseSoftness()
		{
			SetValues(Size, Math.Max(0, Softness - SoftnessStep));
		}

		/// <summary>
		/// The engine takes the softness as a fraction.
		/// </summary>
		public BrushSettingWrapper GetBrushSetting()
		{
			return new BrushSettingWrapper
			{
				Size = Size,
				Softness = Softness / 100f,
			};
		}

		#endregion

		#region Private methods

		private void SetValues(int size, int softness)
		{
			if (size == Size && softness == Softness)
			{
				return;
			}

			Size = size;
			Softness = softness;
			SettingsChanged?.Invoke(GetBrushSetting());
		}

		#endregion
	}
}
