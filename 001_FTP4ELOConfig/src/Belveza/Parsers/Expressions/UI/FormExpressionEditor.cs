using System;
using System.Windows.Forms;

namespace Belveza.Parsers.Expressions.UI
{
    /// <summary>
    /// An editor of expressions and queries. Placeholder until issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture).
    /// </summary>
    public class FormExpressionEditor : Form
    {
        public FormExpressionEditor(ExpressionEditorViewMode viewMode, bool editable)
        {
            throw new NotImplementedException("issue 8: FTP4ELOConfig: development tools (Eclipse, password, query designer, PowerShell, Outlook paste, screen capture)");
        }

        public enum ExpressionEditorViewMode
        {
            Query
        }
    }
}
