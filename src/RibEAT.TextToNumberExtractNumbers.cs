/*
 * Two ribbon handlers turn text in the Excel selection into numbers, and both pick cells the same
 * way: the active cell alone when it is the whole selection, otherwise the selection's constant
 * cells. The first replaces a string cell with a decimal when the whole string is one number. The
 * second pulls digit runs from each cell's displayed text and writes them as decimals into the
 * cells to its right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

using System.Text.RegularExpressions;


namespace EAT
{
	public partial class RibEAT
	{
		private void btnTEXTtext2num_Click(object sender, RibbonControlEventArgs e)
		{
			try
			{
                Excel.Range selObj; 
                
                // Matching addresses means a one-cell selection, so SpecialCells is applied only
                // to multi-cell selections.
                if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
                { selObj = Globals.ThisAddIn.Application.Selection; }
                else
                { selObj = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants); }

                foreach (Excel.Range obj in selObj)
                {
                    if (obj.Value2 != null)
                    {
                        // Only string values are tested, so cells already holding numbers are left
                        // unchanged.
                        if (obj.Value.GetType().ToString() == "System.String")
                        {
                            // Optional sign, at most one point, and the lookahead demands a digit:
                            // "-.5" matches, "." and "1.2.3" do not.
                            Regex r = new Regex(@"^[+-]?(?=[.]?\d)\d*[.]?\d*$");
                            if (r.IsMatch(obj.Value2))
                            {
                                obj.Value2 = decimal.Parse(obj.Value);
                            }
                        }
                    }

                }

            }

			catch (Exception ex) { System.Windows.Forms.MessageBox.Show(ex.Message); }
        }


        private void btnTEXTnum_Click(object sender, RibbonControlEventArgs e)
        {
            Excel.Range selObj;
            string str;
            Dictionary<int, string> dic;
                    
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
            { selObj = Globals.ThisAddIn.Application.Selection; }
            else
            { selObj = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants); }

            foreach (Excel.Range obj in selObj)
            {
                str = obj.Text; if (str != null && str != string.Empty)
                {
                    dic = new Dictionary<int, string>();

                    // Every character except digits and periods becomes '|', so "ab12.5cd7" splits
                    // into "", "", "12.5", "", "7".
                    string[] linestr = Regex.Replace(str, @"[^\d.\d]", "|").Trim().Split(new char[] { '|' });

                    int count;

                    for (count = 0; count <= linestr.Count() - 1; count++)
                    {
                        // Signs were already replaced above, so in practice this accepts only
                        // digits with at most one period.
                        if ((linestr[count] != "") && (Regex.IsMatch(linestr[count], @"^[+-]?\d*[.]?\d*$")))
                        {
                            // Rejects pieces made only of periods, such as ".".
                            if (Regex.IsMatch(linestr[count], @"[^.]"))
                            {
                                dic.Add(count, linestr[count]);
                            }
                        }
                    }
                    for (count = 0; count <= dic.Count - 1; count++)
                    {
                        // The nth kept piece lands n+1 columns right: 12.5 in the next column, 7
                        // in the one after.
                        Globals.ThisAddIn.Application.Cells[obj.Row, obj.Column + count + 1].Value2 = decimal.Parse(dic.ElementAt(count).Value);
                    }
                    dic.Clear();
               }
            }
            GC.Collect();
        }
    }
}
