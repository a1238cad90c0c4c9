using System;

namespace QUAREFEN.UpdateSystem
{
    /// <summary>
    /// Ein neuer Zustand des <see cref="Updater"/>s
    /// </summary>
    public class UpdateStateChangedEventArgs : EventArgs
    {
        public UpdateStateChangedEventArgs(Updater.State state, string message, int percent)
        {
            State = state;
            Message = message;
            Percent = percent;
        }

        /// <summary>
        /// Der neue Zustand
        /// </summary>
        public Updater.State State { get; private set; }

        /// <summary>
        /// Der Text zum Zustand
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Der Fortschritt in Prozent
        /// </summary>
        public int Percent { get; private set; }
    }
}
