namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// The actions that the ribbon passes to the active control.
    /// </summary>
    public enum ContextAction
    {
        New,
        Edit,
        Delete
    }
}
