using CYMEVEL.Data.Common;

namespace Belveza.Ftp4Elo.Configuration.UI.Forms
{
    /// <summary>
    /// The expression editor with the server's data sources, queries and property bags. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
    /// </summary>
    public class FormExpressionEditor : Belveza.Parsers.Expressions.UI.FormExpressionEditor
    {
        public FormExpressionEditor(ExpressionEditorViewMode viewMode, bool editable)
            : base(viewMode, editable)
        {
        }

        public DataSourceList DataSourceList { get; set; }

        public string ExpressionDir { get; set; }

        public string PropertyBagsDir { get; set; }
    }
}
