/*
 * The dodge-and-burn tool as a module of the editor. It keeps one DodgeBurnModel for the program's
 * lifetime, follows the open document, and takes the model into the tool when the editor
 * navigates to DodgeBurn and out of it when the editor navigates elsewhere. It registers the image
 * view's settings for the DodgeBurn module: the view draws with a brush, and each stroke it draws
 * goes to the model, which paints it through the document's brush service into the mask of the
 * dodge-and-burn filter. The model's subscriptions are weak, so the module must be kept alive by
 * whoever makes it.
 */
using System.Windows;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.ImageView.Enums;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.DodgeBurn.Models
{
    public class DodgeBurnModule
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private readonly DodgeBurnModel _dodgeBurnModel;

        private IImageDocument _document;

        /// <summary>
        /// True between the model's OnNavigateTo and OnNavigateFrom, so each arrival is paired with
        /// one departure.
        /// </summary>
        private bool _isActive;

        #endregion

        #region Constructors

        public DodgeBurnModule()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _dodgeBurnModel = new DodgeBurnModel();

            // Points stay in the image view's units: the brush works on the zoomed render of the
            // part of the image the view shows. Compare and quick compare follow the toolbar flags
            // the model publishes when the tool opens.
            ControlSettings = new ControlSettings
            {
                ControlType = NavigationToViewEnum.DrawingBrush,
                CoordinateSystem = CoordinateSystemEnum.View,
                StartDraw = OnStartDraw,
                Drawing = _dodgeBurnModel.Stroke,
                StopDraw = _dodgeBurnModel.StopStroke,
                IsCanCompare = false,
                IsCanQuickCompare = true,
            };
            ControlSettingsCollection.Instance.Register(NavigationToViewEnum.DodgeBurn, ControlSettings);

            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        #endregion

        #region Properties

        public ControlSettings ControlSettings { get; }

        #endregion

        #region Private methods

        /// <summary>
        /// A document opened while the tool is open takes the tool's place at once.
        /// </summary>
        private void OnNewDocumentCreated(IImageDocument document)
        {
            if (_isActive)
            {
                Leave();
                _document = document;
                Enter();
                return;
            }

            _document = document;
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            if (module == NavigationToViewEnum.DodgeBurn)
            {
                Enter();
            }
            else
            {
                Leave();
            }
        }

        private void Enter()
        {
            if (_isActive)
            {
                return;
            }

            _isActive = true;
            ((INavigateAware)_dodgeBurnModel).OnNavigateTo(_document);
        }

        private void Leave()
        {
            if (!_isActive)
            {
                return;
            }

            _isActive = false;
            ((INavigateAware)_dodgeBurnModel).OnNavigateFrom();
        }

        /// <summary>
        /// A stroke starts at the point pressed, so a click alone paints a dab.
        /// </summary>
        private void OnStartDraw(Point point)
        {
            _dodgeBurnModel.StartStroke();
            _dodgeBurnModel.Stroke(point);
        }

        #endregion
    }
}
