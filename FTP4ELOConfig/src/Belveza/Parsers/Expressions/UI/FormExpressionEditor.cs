/*
 * Builds an expression editor window in code. A top bar holds the combo boxes and the Open, Save
 * and Run buttons, and below it a horizontal split puts a monospaced text box above a read-only
 * result grid. The buttons only call the virtual OpenExpression, SaveExpression and RunExpression,
 * which do nothing here. A derived form must override them and work with the protected controls.
 * When editable is false the text is read-only and Save is disabled, while Open and Run stay
 * enabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Belveza.Parsers.Expressions.UI
{
    /// <summary>
    /// An editor of expressions: a bar with the data source, the name of a saved expression to open or save and the
    /// property bag, the text of the expression, and below it the rows it gives when run. A derived editor supplies
    /// what opening, saving and running do.
    /// </summary>
    public class FormExpressionEditor : Form
    {
        /// <summary>
        /// The data source and property bag boxes allow only listed entries, while cbExpression,
        /// without DropDownList, also takes typed text.
        /// </summary>
        protected readonly ComboBox cbDataSource = new ComboBox { Name = "cbDataSource", DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
        protected readonly ComboBox cbExpression = new ComboBox { Name = "cbExpression", Width = 180 };
        protected readonly ComboBox cbPropertyBag = new ComboBox { Name = "cbPropertyBag", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        /// <summary>
        /// AcceptsTab keeps Tab inside the text instead of moving focus. With WordWrap off and both
        /// scrollbars, long lines stay on one line.
        /// </summary>
        protected readonly TextBox txtExpression = new TextBox { Name = "txtExpression", Dock = DockStyle.Fill, Multiline = true, AcceptsTab = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 10) };
        protected readonly DataGridView gridResult = new DataGridView { Name = "gridResult", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

        public FormExpressionEditor(ExpressionEditorViewMode viewMode, bool editable)
        {
            ViewMode = viewMode;
            // The caption uses the enum name, so Query gives "Query Designer"; the same name
            // labels the expression box in the bar.
            Text = viewMode + " Designer";
            Size = new Size(1100, 700);
            StartPosition = FormStartPosition.CenterParent;
            txtExpression.ReadOnly = !editable;

            Button btnOpen = new Button { Name = "btnOpen", Text = "Open" };
            Button btnSave = new Button { Name = "btnSave", Text = "Save", Enabled = editable };
            Button btnRun = new Button { Name = "btnRun", Text = "Run" };
            // The lambdas call the virtual methods when clicked, so overrides in a derived form
            // take effect even though the wiring happens in this base constructor.
            btnOpen.Click += (sender, e) => OpenExpression();
            btnSave.Click += (sender, e) => SaveExpression();
            btnRun.Click += (sender, e) => RunExpression();

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { label("Data source:"), cbDataSource, label(viewMode + ":"), cbExpression, btnOpen, btnSave, label("Property bag:"), cbPropertyBag, btnRun });
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(txtExpression);
            split.Panel2.Controls.Add(gridResult);
            // The split is added before the top bar so that the bar is docked first and the split
            // fills the space that remains.
            Controls.Add(split);
            Controls.Add(bar);
        }

        public ExpressionEditorViewMode ViewMode { get; private set; }

        protected virtual void OpenExpression()
        {
        }

        protected virtual void SaveExpression()
        {
        }

        protected virtual void RunExpression()
        {
        }

        /// <summary>
        /// The top margin of 7 moves each label's text down beside the taller combo boxes and
        /// buttons in the flow bar.
        /// </summary>
        private static Label label(string text)
        {
            return new Label { Text = text, AutoSize = true, Margin = new Padding(6, 7, 0, 0) };
        }

        public enum ExpressionEditorViewMode
        {
            Query
        }
    }
}
