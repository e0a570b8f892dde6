namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// A control that carries out the ribbon's context actions.
    /// </summary>
    public interface IContextControl
    {
        bool SupportsAction(ContextAction action);

        void Execute(ContextAction action);
    }
}
