/*
 * Dropdown view model that adds the list of choices the view shows to what BaseEffectViewModel
 * supplies. Values is set from the constructor. Assigning the same list instance again raises no
 * notification, and items added to the list itself are not announced, since it is a plain List.
 */
using Aurora.Filters.Models;
using System.Collections.Generic;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// ViewModel класс синхронизации отображения между Model и View комбобокса
    /// </summary>
    public class ComboboxViewModel : BaseEffectViewModel
    {
        #region Base implementation

        private List<string> _values;
        /// <summary>
        /// Элементы выпадающего списка комбобокса
        /// </summary>
        public List<string> Values
        {
            get => _values;
            set
            {
                if (_values != value)
                {
                    _values = value;
                    RaisePropertyChanged(() => Values);
                }
            }
        }

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="model">Модель</param>
        /// <param name="values">Коллекция элементов</param>
        public ComboboxViewModel(EffectModel model, List<string> values) : base(model)
        {
            Values = values;
        }
    }
}
