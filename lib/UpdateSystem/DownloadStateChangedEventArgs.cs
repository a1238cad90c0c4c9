using System;

namespace QUAREFEN.UpdateSystem
{
    /// <summary>
    /// Fortschritt eines Downloads
    /// </summary>
    public class DownloadStateChangedEventArgs : EventArgs
    {
        public DownloadStateChangedEventArgs(int state)
        {
            State = state;
        }

        /// <summary>
        /// Der Fortschritt in Prozent
        /// </summary>
        public int State { get; private set; }
    }
}
