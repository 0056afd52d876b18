/*
 * A tool that paints the mask of the current layer or filter through the document's brush
 * service: the brush, the linear gradient and the radial gradient. Opening the tool makes a brush
 * for the current layout; choosing another layout while it is open saves what was painted on the
 * first and makes a brush for the other, and a change of history step makes the brush again on
 * the restored document. Leaving the tool, by its Done command or by any other navigation,
 * refreshes the layout's cached mask, saves the change as one history step when there is one,
 * stops showing the mask in the result and frees the brush. While the brush exists, showing or
 * hiding the mask (the ShowMask event) shows or hides the painted layout's mask in the result.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Core.Services;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators.Base;
using Prism.Events;

namespace Common.GLImageView.Models
{
	public abstract class MaskToolModule : ToolModule
	{
		#region Fields

		private SubscriptionToken _layoutChangedToken;
		private SubscriptionToken _stepChangingToken;
		private SubscriptionToken _showMaskToken;

		/// <summary>
		/// Set while a brush exists for the layout in the brush service's IDLayer.
		/// </summary>
		private bool _isBrushCreated;

		#endregion

		#region Constructors

		protected MaskToolModule(NavigationToViewEnum module, CommandMediator doneCommand)
			: base(module)
		{
			if (doneCommand != null)
			{
				doneCommand.ActionExecute = Done;
				doneCommand.FunctionCanExecute = CanDone;
			}
		}

		#endregion

		#region Properties

		protected BrushService BrushService => Document?.BrushService;

		/// <summary>
		/// Whether the brush made since the tool opened has changed the mask.
		/// </summary>
		protected abstract bool HasChanges { get; }

		#endregion

		#region Protected methods

		/// <summary>
		/// Records the change in the history, through the brush service's save for this tool.
		/// </summary>
		protected abstract void Save();

		/// <summary>
		/// Gives the new brush what the tool holds for it.
		/// </summary>
		protected abstract void OnBrushCreated();

		/// <summary>
		/// The layers panel's mask preview follows the painting.
		/// </summary>
		protected void UpdateMask()
		{
			if (_isBrushCreated)
			{
				Document.LayersManager.LayoutMaskUpdate(BrushService.IDLayer);
			}
		}

		protected override void OnEnter()
		{
			_layoutChangedToken = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
			_stepChangingToken = _eventAggregator.GetEvent<CurrentStepChanging>().Subscribe(OnCurrentStepChanging, ThreadOption.UIThread);
			_showMaskToken = _eventAggregator.GetEvent<ShowMask>().Subscribe(OnShowMask, ThreadOption.UIThread);

			CreateBrush();
		}

		protected override void OnLeave()
		{
			_eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedToken);
			_eventAggregator.GetEvent<CurrentStepChanging>().Unsubscribe(_stepChangingToken);
			_eventAggregator.GetEvent<ShowMask>().Unsubscribe(_showMaskToken);

			SaveBrush();
			// The mask shown in the result goes with the tool.
			if (_isBrushCreated)
			{
				BrushService.StopReceiveMask();
			}
			FreeBrush();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// No brush is made without a document or a current layout.
		/// </summary>
		private void CreateBrush()
		{
			ILayout layout = Document?.LayersService?.GetCurrentLayout();
			if (layout == null)
			{
				return;
			}

			BrushService.CreateMiplBrushController(layout);
			_isBrushCreated = true;
			OnBrushCreated();
		}

		private void OnShowMask(bool isShow)
		{
			if (!_isBrushCreated)
			{
				return;
			}
			if (isShow)
			{
				BrushService.StartReceiveMask();
			}
			else
			{
				BrushService.StopReceiveMask();
			}
		}

		private void SaveBrush()
		{
			if (!_isBrushCreated || !HasChanges)
			{
				return;
			}

			Document.LayersManager.LayoutMaskUpdate(BrushService.IDLayer, false, true);
			Save();
		}

		private void FreeBrush()
		{
			if (!_isBrushCreated)
			{
				return;
			}

			_isBrushCreated = false;
			BrushService.FreeResources();
		}

		/// <summary>
		/// Choosing the layout already painted keeps its brush.
		/// </summary>
		private void OnCurrentLayoutChanged(ILayout layout)
		{
			if (_isBrushCreated && layout != null && layout.ID == BrushService.IDLayer)
			{
				return;
			}

			SaveBrush();
			FreeBrush();
			CreateBrush();
		}

		/// <summary>
		/// The step being restored replaces what was painted since the last step.
		/// </summary>
		private void OnCurrentStepChanging()
		{
			FreeBrush();
			CreateBrush();
		}

		#endregion
	}
}
