/*
 * The mask relays over the current document's masks service: clear, invert, fill, copy and paste
 * act on the current layer or filter, and show, hide and switch pass whether the mask is shown.
 */
using System;
using Aurora.Core.Documents;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;
using Prism.Events;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraMaskCommandManager : MaskCommandManager
    {
        /// <summary>
        /// The manager's own record of whether the mask is shown; it is never read back from the
        /// masks service, so SwitchMaskVisibility flips this flag, not the service's state.
        /// </summary>
        private bool _isMaskShown;

        public AuroraMaskCommandManager()
        {
            // Each of these five relays runs its action on the current layout's ID and can execute
            // only while a current layout exists.
            ClearMask = OnCurrentLayout((masks, id) => masks.ClearMask(id));
            InvertMask = OnCurrentLayout((masks, id) => masks.InvertMask(id));
            FillMask = OnCurrentLayout((masks, id) => masks.FillMask(id));
            CopyMask = OnCurrentLayout((masks, id) => masks.CopyMask(id));
            // This replaces the can-execute set by OnCurrentLayout, so copy is enabled by the
            // masks service's CanCopy alone, with == true turning a null document into false;
            // executing still does nothing without a current layout.
            CopyMask.FunctionCanExecute = () => Document?.MasksService.CanCopy == true;
            PasteMask = OnCurrentLayout((masks, id) => masks.PasteMask(id));
            ShowMask = new CommandMediator { ActionExecute = () => SetMaskShown(true) };
            HideMask = new CommandMediator { ActionExecute = () => SetMaskShown(false) };
            // Passes the opposite of the recorded flag, e.g. after ShowMask it passes false and so
            // hides the mask.
            SwitchMaskVisibility = new CommandMediator { ActionExecute = () => SetMaskShown(!_isMaskShown) };
            // Every navigation leaves the mask tool, which stops showing the mask; so the flag goes too.
            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(module => _isMaskShown = false, ThreadOption.UIThread);
        }

        public override CommandMediator ClearMask { get; protected set; }
        public override CommandMediator InvertMask { get; protected set; }
        public override CommandMediator FillMask { get; protected set; }
        public override CommandMediator CopyMask { get; protected set; }
        public override CommandMediator PasteMask { get; protected set; }
        public override CommandMediator ShowMask { get; protected set; }
        public override CommandMediator HideMask { get; protected set; }
        public override CommandMediator SwitchMaskVisibility { get; protected set; }

        /// <summary>
        /// Read on every use, so each relay acts on whichever document is current when it runs, not
        /// when the manager was built.
        /// </summary>
        private static IImageDocument Document => AuroraImageDocumentContainer.Instance.CurrentImageDocument;

        private static CommandMediator OnCurrentLayout(Action<IMasksService, uint> action)
        {
            return new CommandMediator
            {
                ActionExecute = () =>
                {
                    // A null document or a missing current layout makes the relay do nothing.
                    var layout = Document?.LayersManager.CurrentLayout;
                    if (layout != null)
                    {
                        action(Document.MasksService, layout.ID);
                    }
                },
                FunctionCanExecute = () => Document?.LayersManager.CurrentLayout != null
            };
        }

        private void SetMaskShown(bool isShown)
        {
            // The flag is set before the service call, so it changes even when no document is open
            // and nothing is shown.
            _isMaskShown = isShown;
            Document?.MasksService.ShowMask(isShown);
        }
    }
}
