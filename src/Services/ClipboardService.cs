/*
 * Replaces a grid's rows with tab-separated clipboard text, one row per line.
 */
using System;
using System.Windows.Forms;

namespace IcadCamBuilder.Services
{
    public static class ClipboardService
    {
        public static void PasteToDataGridView(DataGridView dgv)
        {
            string clipboardData = Clipboard.GetText();
            if (string.IsNullOrEmpty(clipboardData)) return;
            // Handles both CRLF and LF endings and drops blank lines, so a trailing newline adds
            // no empty row.
            string[] lines = clipboardData.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Rows are cleared only once text exists, so an empty clipboard leaves the grid
            // unchanged.
            dgv.Rows.Clear();
            foreach (var line in lines)
            {
                string[] cells = line.Split('\t');
                dgv.Rows.Add(cells);
            }
        }
    }
}
