namespace QUAREFEN.Repository
{
    /// <summary>
    /// Bearbeitungszustand einer Entität. Die Namen, unter denen die Aufrufer denselben Zustand
    /// lesen, teilen sich ihren Wert.
    /// </summary>
    public enum ChangeState
    {
        Unchanged = 0,
        New = 1,
        Created = New,
        Edited = 2,
        Changed = Edited,
        Modified = Edited,
    }
}
