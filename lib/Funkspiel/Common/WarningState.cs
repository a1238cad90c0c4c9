namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Warnstufe einer Region oder Unwetterwarnung (0 bis 4). Zwei Stufen mit demselben Wert
    /// sind gleich, damit die Auswahllisten sie wiederfinden.
    /// </summary>
    public class WarningState
    {
        public WarningState(int state)
        {
            State = state;
        }

        /// <summary>
        /// Der Wert der Stufe
        /// </summary>
        public int State { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as WarningState;
            return other != null && other.State == State;
        }

        public override int GetHashCode()
        {
            return State;
        }
    }
}
