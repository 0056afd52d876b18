using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Класс ViewModel синхронизации отображения между Model и View чекбокса
    /// </summary>
    public class CheckboxViewModel : BaseEffectViewModel
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model">Модель</param>
        public CheckboxViewModel(EffectModel model) : base(model)
        {
        }
    }
}
