using System;

namespace QUAREFEN.Core
{
    /// <summary>
    /// Ereignisdaten mit einem einzelnen Wert.
    /// </summary>
    /// <typeparam name="T">Der Typ des Wertes</typeparam>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Der übergebene Wert
        /// </summary>
        public T Value { get; private set; }
    }
}
