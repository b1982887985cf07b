/*
 * Two ribbon button handlers act on the active Excel workbook. One copies the letter, space and
 * symbol characters of each selected cell into the cell to its right. The other reorders all
 * sheets by name. Both work directly through the add-in's Application object and keep no state
 * between clicks.
 */
namespace EAT
{
    using Excel = Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Tools.Ribbon;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Versioning;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using System.Text.RegularExpressions;

    public partial class RibEAT : RibbonBase
    {
        private void btnTEXTeng_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Excel.Range range;
                // A single selected cell is used as is. A larger selection is narrowed to constant
                // cells, so formulas and blanks are skipped. If the selection holds no constants,
                // SpecialCells throws, and the catch below reports it.
                if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
                {
                    range = Globals.ThisAddIn.Application.Selection;
                }
                else
                {
                    range = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants);
                }
                foreach (Excel.Range cell in range)
                {
                    if (cell.Value2 != null)
                    {
                        string s = "";
                        int index = 0;
                        // Reads the displayed Text, not the value, one character at a time. Digits
                        // fall outside all three patterns and are dropped, so "Ab 12-c" gives "Ab
                        // -c".
                        while (index <= cell.Text.Length - 1)
                        {
                            string value = cell.Text.Substring(index, 1);
                            Regex letterRegex = new Regex("^[A-Za-z]+$");
                            Regex spaceRegex = new Regex(@" ");
                            Regex symbolRegex = new Regex(@"[\-,\/,\|,\$,\+,\%,\&,\',\(,\),\*,\x20-\x2f,\x3a-\x40,\x5b-\x60,\x7b-\x7e,\x80-\xFF]");
                            if (letterRegex.IsMatch(value) || spaceRegex.IsMatch(value) || symbolRegex.IsMatch(value))
                            {
                                s += value;
                            }
                            index++;
                        }
                        if (s != "")
                        {
                            // Overwrites the neighbouring cell; when nothing matched, that cell is
                            // left as it was.
                            Globals.ThisAddIn.Application.Cells[cell.Row, cell.Column + 1].Value2 = s;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnAsc_Click(object sender, RibbonControlEventArgs e)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            Excel.Workbook wb = Globals.ThisAddIn.Application.ActiveWorkbook;
            Excel.Worksheet wt_active = wb.ActiveSheet;

            int count = wb.Sheets.Count;

            for (int i = 1; i <= count; i++)
            {
                // Excel sheet names are unique, so Add never meets a duplicate key here.
                dict.Add(wb.Sheets[i].Name, wb.Sheets[i].Name);
            }
            IOrderedEnumerable<KeyValuePair<string, string>> list = dict.OrderBy(objDic => objDic.Value);
            for (int i = 1; i <= list.Count(); i++)
            {
                // Moving the i-th name in order before position i fills positions left to right.
                // For sheets C,A,B, A moves first to give A,C,B, then B gives A,B,C.
                wb.Sheets[list.ElementAt(i - 1).Key].Move(wb.Sheets[i]);
            }
            // Reselects the sheet that was active before the moves.
            wt_active.Select(Missing.Value);
        }
    }
}
