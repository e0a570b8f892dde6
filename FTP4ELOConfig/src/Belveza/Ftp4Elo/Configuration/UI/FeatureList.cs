namespace Belveza.Ftp4Elo.Configuration.UI
{
    /// <summary>
    /// The optional features that a branding file can name.
    /// </summary>
    public enum FeatureList
    {
        SupportTool
    }
}
