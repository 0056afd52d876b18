/*
 * Base class of the program's bindable models: raises PropertyChanged for a property named by a
 * string or by a lambda that reads it.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Common.MVVM
{
    public abstract class ObservableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
