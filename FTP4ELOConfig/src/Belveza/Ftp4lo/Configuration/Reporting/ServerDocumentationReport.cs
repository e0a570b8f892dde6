/*
 * Writes a PDFsharp document that lists every ServerConfig in DataSource: its file name, its
 * import jobs and its data sources, each followed by one line per public property. All text goes
 * through writeLine, which keeps the current page's graphics and the vertical position m_y. It
 * opens a page when none is open or the position has passed the bottom margin. ExportToPdf drops
 * the graphics before each configuration, so each one starts on a new page. Properties whose name
 * contains Password in any case are left out.
 */
using Belveza.Ftp4Elo.Configuration;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belveza.Ftp4lo.Configuration.Reporting
{
    /// <summary>
    /// A PDF that documents configurations: each one's file, its import jobs with their settings and its data sources, without passwords.
    /// </summary>
    public class ServerDocumentationReport
    {
        /// <summary>
        /// Space in points on every side. Lines wrap at the page width minus twice this and minus
        /// the indent.
        /// </summary>
        private const double Margin = 50;
        private PdfDocument m_document;
        private XGraphics m_graphics;
        /// <summary>
        /// Top of the next line, in points from the top of the page; it is reset to Margin on each
        /// new page.
        /// </summary>
        private double m_y;

        public List<ServerConfig> DataSource { get; set; }

        /// <summary>
        /// DataSource must be set before the call, since a null list makes the loop below throw.
        /// </summary>
        public void ExportToPdf(string fileName, object options)
        {
            // PDFsharp finds no fonts by itself off Windows: its fail-safe resolver brings its own.
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new FailsafeFontResolver();

            using (m_document = new PdfDocument())
            {
                m_document.Info.Title = "Server documentation";
                foreach (ServerConfig config in DataSource)
                {
                    // Dropping the graphics makes the next writeLine open a new page, which is
                    // what starts every configuration at the top of a page.
                    m_graphics?.Dispose();
                    m_graphics = null;
                    writeLine("Server configuration", 16, true, 0);
                    writeLine(config.FileName, 10, false, 0);
                    writeLine("Import jobs (" + config.ImportDirectories.Count + ")", 13, true, 0);
                    foreach (ImportDir importDir in config.ImportDirectories)
                    {
                        writeLine(importDir.Alias, 11, true, 10);
                        writeSettings(importDir);
                    }
                    writeLine("Data sources (" + config.DataSources.Count + ")", 13, true, 0);
                    foreach (DataSource dataSource in config.DataSources)
                    {
                        writeLine(dataSource.Database, 11, true, 10);
                        writeSettings(dataSource);
                    }
                }
                // writeLine keeps one XGraphics open for the current page; this closes the final
                // one before Save.
                m_graphics?.Dispose();
                m_graphics = null;
                m_document.Save(fileName);
            }
        }

        private void writeSettings(object item)
        {
            // Only non-indexed public properties are listed, because an indexer would need
            // arguments in GetValue. A null value prints as nothing after the colon, since string
            // concatenation treats null as empty.
            foreach (PropertyInfo property in item.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
            {
                // Any name containing Password, such as DbPassword or password, is skipped
                // whatever its case.
                if (property.Name.IndexOf("Password", StringComparison.OrdinalIgnoreCase) < 0)
                    writeLine(property.Name + ": " + property.GetValue(item), 10, false, 20);
            }
        }

        private void writeLine(string text, double size, bool bold, double indent)
        {
            // A null text becomes empty. Because the loop body always runs once, an empty text
            // still takes one blank line.
            XFont font = new XFont("Arial", size, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
            text = text ?? "";
            do
            {
                // The check runs before drawing, so a line that starts just above the bottom
                // margin is drawn there and may reach into it.
                if (m_graphics == null || m_y > m_graphics.PageSize.Height - Margin)
                {
                    m_graphics?.Dispose();
                    m_graphics = XGraphics.FromPdfPage(m_document.AddPage());
                    m_y = Margin;
                }

                // As many characters as fit the line; the rest goes on the next.
                int length = text.Length;
                // Shortens the piece one character at a time until it fits, with no regard for
                // word breaks. At least one character is always taken, so even a character wider
                // than the line is drawn and the loop always advances. For example, with indent 20
                // on a page 595 points wide, each piece may be at most 595 - 100 - 20 = 475
                // points.
                while (length > 1 && m_graphics.MeasureString(text.Substring(0, length), font).Width > m_graphics.PageSize.Width - 2 * Margin - indent)
                    length--;
                m_graphics.DrawString(text.Substring(0, length), font, XBrushes.Black, Margin + indent, m_y, XStringFormats.TopLeft);
                text = text.Substring(length);
                // Line height is 1.5 times the font size, for example 15 points for the 10-point
                // settings lines.
                m_y += size * 1.5;
            }
            while (text.Length > 0);
        }
    }
}
