using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace QUAREFEN.Workspace.ViewModel
{
    /// <summary>
    /// Basis aller ViewModels: meldet geänderte Eigenschaften.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Wird ausgelöst, wenn sich eine Eigenschaft ändert.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Meldet die Änderung der Eigenschaft <paramref name="propertyName"/>; ohne Angabe die
        /// der aufrufenden Eigenschaft.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Meldet die Änderung der Eigenschaft, die der Ausdruck nennt, z. B. <c>() => Message</c>.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var member = (MemberExpression)property.Body;
            OnPropertyChanged(member.Member.Name);
        }
    }
}
