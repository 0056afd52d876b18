/*
 * What a layer and a filter share as layouts: the ID, the mask bytes and mask image, opacity,
 * blend mode and enabled state, and three Guids. State changes on every edit and MaskState on
 * every mask change, both as new Guids, or are set back from a history step; HistoryId names the
 * layout in history steps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core
{
	public abstract class Layout
	{
		protected Layout(uint id)
		{
			ID = id;
			State = Guid.NewGuid();
			HistoryId = Guid.NewGuid();
		}

		public uint ID { get; }
		public List<byte> Mask { get; set; }
		public BitmapSource ImageMask { get; set; }
		public double Opacity { get; set; } = 1;
		public BlendModeEnum BlendMode { get; set; } = BlendModeEnum.BlendNormal;
		public bool IsBlendModeChanged { get; set; }
		public LayerEnabledEnum LayerEnabled { get; set; } = LayerEnabledEnum.Enable;
		public Guid State { get; private set; }
		public Guid MaskState { get; private set; }
		public Guid HistoryId { get; protected set; }

		public void ChangeState()
		{
			State = Guid.NewGuid();
		}

		public void ChangeMaskState()
		{
			MaskState = Guid.NewGuid();
		}

		public void SetStateFromHistory(Guid state)
		{
			State = state;
		}

		public void SetMaskStateFromHistory(Guid maskState)
		{
			MaskState = maskState;
		}
	}
}
