using Aurora.Filters.Models;
using Common.MVVM;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Класс ViewModel синхронизации отображения между Model и View тумблера
    /// </summary>
    public class ToggleButtonViewModel : BaseEffectViewModel
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model">Модель</param>
        public ToggleButtonViewModel(EffectModel model) : base(model)
        {
        }
    }
}
