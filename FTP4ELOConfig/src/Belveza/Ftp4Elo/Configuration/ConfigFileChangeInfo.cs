namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// Who saved a configuration file last, and the file's write time (UTC ticks) after that save.
    /// </summary>
    public class ConfigFileChangeInfo : XMLSerializableBase<ConfigFileChangeInfo>
    {
        public string LastChangedBy { get; set; }

        public long LastWriteTimeUtc { get; set; }
    }
}
