using Aurora.Filters.Models;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Класс ViewModel синхронизации отображения между Model и View выбора цвета
    /// </summary>
    public class ColorboxViewModel : BaseEffectViewModel
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model">Модель</param>
        public ColorboxViewModel(EffectModel model) : base(model)
        {
        }
    }
}
