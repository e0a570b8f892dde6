namespace Belveza.Ftp4Elo.Configuration
{
    /// <summary>
    /// An import job of the server.
    /// </summary>
    public class ImportDir : XMLSerializableBase<ImportDir>
    {
        public string Id { get; set; }

        public string Alias { get; set; }

        // The folder the job imports from.
        public string Path { get; set; }

        public override string ToString()
        {
            return Alias;
        }
    }
}
