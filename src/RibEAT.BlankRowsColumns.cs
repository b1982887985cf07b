/*
 * Removes entirely blank rows, blank columns, or both from the active worksheet when the matching
 * ribbon button is clicked. Each handler uses CountA to check that the sheet's used range holds
 * any value, and takes the last used cell as its bound. It then walks from that bound back to 1,
 * deleting each row or column whose CountA is zero. Screen updating and alerts are switched off
 * for the run and restored in a finally block. An empty sheet only gets an information box naming
 * it.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Resources;
using Microsoft.Office.Tools.Ribbon;

namespace EAT
{
    public partial class RibEAT
    {
        /// <summary>
        /// Deletes blank rows of the active sheet; rows below the last used cell are never
        /// examined.
        /// </summary>
        private void btnRowBlank_Click(object sender, RibbonControlEventArgs e)
        {                 
            // Redraws and confirmation prompts are off while deleting, and are turned back on at
            // the end, also when the sheet can't be handled.
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Globals.ThisAddIn.Application.DisplayAlerts = false;
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet sheet = Globals.ThisAddIn.Application.ActiveSheet;
                Microsoft.Office.Interop.Excel.Application oXL = Globals.ThisAddIn.Application;
                // CountA counts non-empty cells, so zero means the used range holds no value at
                // all and nothing is deleted.
                if (oXL.WorksheetFunction.CountA(sheet.UsedRange.Cells) > 0)
                {
                    // The last cell is the bottom-right corner of the used area, which gives the
                    // loop's starting row.
                    var lLastCell = sheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell);
                    // Going bottom-up keeps the indices of rows not yet visited valid. With rows 3
                    // and 4 blank, a top-down loop would delete row 3, shift old row 4 into
                    // position 3, then test the new row 4 and skip it.
                    for (int i = lLastCell.Row; i >= 1; i--)
                    {
                        if (oXL.WorksheetFunction.CountA(sheet.Rows[i]) == 0)
                        {
                            sheet.Rows[i].Delete();
                        }
                    }
                }
                else
                {
                    MessageBox.Show(sheet.Name + "表为空表！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Globals.ThisAddIn.Application.DisplayAlerts = true;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// This is the column counterpart of btnRowBlank_Click. Walking right to left avoids
        /// skipping adjacent blank columns for the same reason.
        /// </summary>
        private void btnColBlank_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Globals.ThisAddIn.Application.DisplayAlerts = false;
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet sheet = Globals.ThisAddIn.Application.ActiveSheet;
                Microsoft.Office.Interop.Excel.Application oXL = Globals.ThisAddIn.Application;
                if (oXL.WorksheetFunction.CountA(sheet.UsedRange.Cells) > 0)
                {
                    var lLastCell = sheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell);
                    for (int i = lLastCell.Column; i >= 1; i--)
                    {
                        if (oXL.WorksheetFunction.CountA(sheet.Columns[i]) == 0)
                        {
                            sheet.Columns[i].Delete();
                        }
                    }
                }
                else
                {
                    MessageBox.Show(sheet.Name + "表为空表！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Globals.ThisAddIn.Application.DisplayAlerts = true;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Deletes blank columns first, then blank rows, both bounded by the last used cell found
        /// before any deletion.
        /// </summary>
        private void btnAllRCblank_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Globals.ThisAddIn.Application.DisplayAlerts = false;
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet sheet = Globals.ThisAddIn.Application.ActiveSheet;
                Microsoft.Office.Interop.Excel.Application oXL = Globals.ThisAddIn.Application;
                if (oXL.WorksheetFunction.CountA(sheet.UsedRange.Cells) > 0)
                {
                    var lLastCell = sheet.Cells.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell);
                    // The last cell's row is read now: deleting its column deletes the last cell.
                    int lLastRow = lLastCell.Row;
                    for (int i = lLastCell.Column; i >= 1; i--)
                    {
                        if (oXL.WorksheetFunction.CountA(sheet.Columns[i]) == 0)
                        {
                            sheet.Columns[i].Delete();
                        }
                    }
                    // Deleting columns does not change which rows are blank, because the removed
                    // columns held no values. Rows blank before this pass are therefore still
                    // found here.
                    for (int j = lLastRow; j >= 1; j--)
                    {
                        if (oXL.WorksheetFunction.CountA(sheet.Rows[j]) == 0)
                        {
                            sheet.Rows[j].Delete();
                        }
                    }
                }
                else
                {
                    MessageBox.Show(sheet.Name + "表为空表！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                // This runs even when an Excel call throws, so the application is not left with
                // redraws and alerts switched off.
                Globals.ThisAddIn.Application.DisplayAlerts = true;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
            }
        }       
    }
}
