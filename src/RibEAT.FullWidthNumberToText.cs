/*
 * Two ribbon button handlers rewrite the cells of the current Excel selection: one converts
 * printable ASCII in each cell's displayed text to full-width forms, the other turns numeric cells
 * into text. Both use the selection directly when its address equals the active cell's, and
 * otherwise narrow it to constant cells, so formulas and blanks are skipped.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
namespace EAT
{
    public partial class RibEAT : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        //半角转全角
        private void btnCase_Click(object sender, RibbonControlEventArgs e)
        {
            Microsoft.Office.Interop.Excel.Range selectedRange;
            // SpecialCells on a single cell would search the whole sheet, so a one-cell selection
            // is used as it stands.
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
                selectedRange = Globals.ThisAddIn.Application.Selection;
            else
                selectedRange = Globals.ThisAddIn.Application.Selection.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeConstants);

            foreach (Microsoft.Office.Interop.Excel.Range r in selectedRange)//循环单元格
            {
                // Text is the formatted, displayed string, so the cell's value becomes what was
                // shown, not its underlying number.
                char[] c = r.Text.ToCharArray();
                for (int i = 0; i < c.Length; i++)
                {
                    // A space (32) becomes the ideographic space 12288 rather than 32 + 65248.
                    if (c[i] == 32)
                    {
                        c[i] = Convert.ToChar(12288);
                        continue;
                    }
                    // Codes 33 to 126 map to full-width by adding 65248, so 'A' (65) becomes
                    // 65313; control characters such as line breaks and tabs stay.
                    if (c[i] > 32 && c[i] < 127)
                        c[i] = (char)(c[i] + 65248);
                }
                r.Value2 = new string(c);
            }

        }
        //数字转换文本
        private void btnTEXTnum2text_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Range selectedRange;
                if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
                    selectedRange = Globals.ThisAddIn.Application.Selection;
                else
                    selectedRange = Globals.ThisAddIn.Application.Selection.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeConstants);
                foreach (Microsoft.Office.Interop.Excel.Range r in selectedRange)//循环单元格
                {
                    // Only cells whose value comes back as a double are converted.
                    if (r.Value2 != null && r.get_Value().GetType().ToString() == "System.Double")
                    {
                        string oldFormat = r.NumberFormatLocal;
                        // With the text format set first, Excel keeps the written string as text
                        // instead of parsing it back into a number.
                        r.NumberFormatLocal = "@";
                        r.Value2 = Convert.ToString(r.get_Value());
                        r.NumberFormatLocal = oldFormat;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, such as SpecialCells finding no constant cells, are shown in a message
                // box.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
