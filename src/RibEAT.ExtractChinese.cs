/*
 * Adds a ribbon button handler that copies the characters outside the 0x00–0xFF range from each
 * selected cell's displayed text into the cell to its right. With a single cell selected it
 * processes that cell. With a wider selection it processes only the constant cells in it. Any
 * error is shown in a message box.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace EAT
{
    public partial class RibEAT
    {
        //全角文字だけを抜き出して右隣のセルに書き込む
        private void btnTEXTcn_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // The selection's address equals the active cell's A1 address only when exactly
                // that one cell is selected.
                if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address[ReferenceStyle: XlReferenceStyle.xlA1])
                {
                    Excel.Range rngCurrentArea = Globals.ThisAddIn.Application.Selection;

                    //データの流し込み
                    foreach (Excel.Range cell in rngCurrentArea)
                    {
                        if (cell.Value2 != null)
                        {
                            string wideText = "";
                            // Reads cell.Text, the displayed string, so number formats decide
                            // which characters are seen rather than the stored Value2.
                            for (int i = 0; i < cell.Text.Length; i++)
                            {
                                string character = cell.Text.Substring(i, 1);
                                Regex wideRegex = new Regex(@"[^\x00-\xFF]");
                                Regex ideographicSpaceRegex = new Regex(@"　");

                                // For example, a cell showing "ABC漢字1" yields "漢字", because only
                                // the two ideographs fall outside 0x00–0xFF.
                                if (wideRegex.IsMatch(character) || ideographicSpaceRegex.IsMatch(character))
                                {
                                    wideText += character;
                                }

                            }

                            // Cells without such characters leave the right-hand neighbour
                            // untouched instead of blanking it.
                            if (wideText != "")
                            {
                                // Application.Cells addresses the active sheet, so this overwrites
                                // whatever sits one column to the right.
                                Globals.ThisAddIn.Application.Cells[cell.Row, cell.Column + 1].Value2 = wideText;
                            }
                        }
                    }
                }
                else
                {
                    // SpecialCells keeps only non-formula, non-empty cells. If none exist, Excel
                    // raises an error, which the catch below reports.
                    Excel.Range rngCurrentArea = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants);
                    //データの流し込み
                    foreach (Excel.Range cell in rngCurrentArea)
                    {
                        if (cell.Value2 != null)
                        {
                            string wideText = "";
                            for (int i = 0; i < cell.Text.Length; i++)
                            {
                                string character = cell.Text.Substring(i, 1);
                                Regex wideRegex = new Regex(@"[^\x00-\xFF]");
                                Regex ideographicSpaceRegex = new Regex(@"　");

                                if (wideRegex.IsMatch(character) || ideographicSpaceRegex.IsMatch(character))
                                {
                                    wideText += character;
                                }

                            }

                            if (wideText != "")
                            {
                                Globals.ThisAddIn.Application.Cells[cell.Row, cell.Column + 1].Value2 = wideText;
                            }
                        }
                    }
                }



            }
            catch (Exception exc)
            {
                // Any failure ends the loop early, so cells already written keep their new values.
                MessageBox.Show(exc.Message);
            }
        }
    }
}
