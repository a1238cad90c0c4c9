using System;
using System.Windows.Input;

namespace QUAREFEN.Workspace.ViewModel
{
    /// <summary>
    /// Ein Befehl, der eine Aktion ausführt, optional nur wenn eine Bedingung erfüllt ist.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        /// <param name="execute">Die auszuführende Aktion; erhält den Befehlsparameter</param>
        /// <param name="canExecute">Bedingung für die Ausführung; ohne sie ist der Befehl immer ausführbar</param>
        public Command(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Wird ausgelöst, wenn sich die Ausführbarkeit geändert haben kann (siehe <see cref="RefreshCanExecute"/>).
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        /// <summary>
        /// Lässt die gebundenen Steuerelemente die Ausführbarkeit neu abfragen.
        /// </summary>
        public void RefreshCanExecute()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
