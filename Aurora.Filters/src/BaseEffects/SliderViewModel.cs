using Common.Filters.Interfaces;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Класс ViewModel синхронизации отображения между Model и View ползунка
    /// </summary>
    public class SliderViewModel : BaseEffectViewModel
    {
        #region Base implementation

        /// <summary>
        /// Центр всех обозначений слайдера
        /// </summary>
        public double Medium => (Minimum + Maximum) / 2;

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model">Модель</param>
        public SliderViewModel(IEffectModel model) : base(model)
        {
        }
    }
}
