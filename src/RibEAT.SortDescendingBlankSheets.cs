/*
 * Two ribbon button handlers act on the active Excel workbook through
 * Globals.ThisAddIn.Application and share no state. One reorders all sheets into descending name
 * order and then reselects the sheet that was active before. The other deletes worksheets with no
 * non-empty cells while keeping at least one sheet, and shows a message when nothing was deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace EAT
{
    public partial class RibEAT
    {
        private void btnDes_Click(object sender, RibbonControlEventArgs e)
        {
            var dic = new Dictionary<string, string>();

            var currWb = Globals.ThisAddIn.Application.ActiveWorkbook;
            var currWs = currWb.ActiveSheet;

            for (var i = 1; i <= currWb.Sheets.Count; i++)
            {
                dic.Add(currWb.Sheets[i].Name, currWb.Sheets[i].Name);
            }
            // Key and value are both the sheet name, so this orders by name with the default
            // string comparer.
            var sortedDic = dic.OrderByDescending(objDic => objDic.Value);
            for (var i = 1; i <= sortedDic.Count(); i++)
            {
                // Moves the i-th sorted sheet in front of position i. For example, A,B,C sorts to
                // C,B,A: C goes before sheet 1, then B before sheet 2, and A stays third.
                currWb.Sheets[sortedDic.ElementAt(i - 1).Key].Move(currWb.Sheets[i]);
            }

            // Restores the selection, since Move can change which sheet is active.
            currWs.Select();
        }

        private void btnBlankSheetDel_Click(object sender, RibbonControlEventArgs e)
        {
            // Turning off alerts stops Delete from asking for confirmation; the finally block
            // turns both settings back on even if a call throws.
            Globals.ThisAddIn.Application.ScreenUpdating = false;
            Globals.ThisAddIn.Application.DisplayAlerts = false;

            var blnExistAnyOne = false;

            var objWB = Globals.ThisAddIn.Application.ActiveWorkbook;
            var objAPP = Globals.ThisAddIn.Application;

            try
            {
                // Walk backwards so deleting sheet i leaves the indices of the sheets still to visit
                // unchanged. Chart sheets have no cells and are passed over.
                for (var i = objWB.Worksheets.Count; i >= 1; i--)
                {
                    if (objAPP.WorksheetFunction.CountA(objWB.Worksheets[i].UsedRange.Cells) == 0)
                    {
                        // Excel cannot delete a workbook's last sheet, so a blank sole sheet is
                        // kept.
                        if (objWB.Sheets.Count >= 2)
                        {
                            objWB.Worksheets[i].Delete();
                            blnExistAnyOne = true;
                        }
                    }
                }
            }
            finally
            {
                Globals.ThisAddIn.Application.DisplayAlerts = true;
                Globals.ThisAddIn.Application.ScreenUpdating = true;
            }

            if (!blnExistAnyOne)
            {
                // A different message is shown when the only sheet left is itself blank.
                if (objWB.Sheets.Count == 1 && objAPP.WorksheetFunction.CountA(objWB.Sheets[1].UsedRange.Cells) == 0)
                {
                    MessageBox.Show("除必要工作表外，当前工作簿不含空白工作表！", "Excel分析师", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show("当前工作簿不含空白工作表！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
    }
}
