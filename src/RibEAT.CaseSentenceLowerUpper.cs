/*
 * Rewrites the text cells of the current Excel selection in one of three casings, with one ribbon
 * button handler for each. When the selection's address equals the active cell's address, a
 * handler walks the selection as it is. Otherwise it walks only the constant cells of the
 * selection, so formulas and blanks are not visited. Cells whose value is not a string are
 * skipped, and the rest are overwritten with a recased copy of their displayed text.
 */
namespace EAT
{
	using System;
	using System.Windows.Forms;
	using Excel = Microsoft.Office.Interop.Excel;
	using MSUI = Microsoft.Office.Core;
	using Office = Microsoft.Office.Core;
	using Microsoft.Office.Tools.Ribbon;


	public partial class RibEAT
	{


       

		/// <summary>
		/// Produces title case: each word starts with a capital letter, following the current
		/// thread culture's casing rules.
		/// </summary>
		private void btnCaseUpper_Click (object sender, RibbonControlEventArgs e)
		{
			// The addresses match only when a single cell is selected, so that cell is processed
			// directly without the constants filter.
			if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address) {
                Excel.Range lRng = Globals.ThisAddIn.Application.Selection;
                foreach (Excel.Range tCell in lRng)
                {
                    if (!(tCell.Value2 is string)) continue;
                    String sReplace = null;
                    System.Globalization.CultureInfo currCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    // Spaces and commas are swapped for digit markers before casing and swapped
                    // back afterwards, so the result keeps them in place; for the casing step, "ab
                    // cd" becomes "ab12345678987654321cd".
                    sReplace = System.Text.RegularExpressions.Regex.Replace(tCell.Text.ToLower(), " ", "12345678987654321");
                    sReplace = System.Text.RegularExpressions.Regex.Replace(sReplace, ",", "1122334455");
                    // ToTitleCase leaves wholly uppercase words unchanged, so the text is lowered
                    // first to make every word eligible for recasing.
                    tCell.Value2 = currCulture.TextInfo.ToTitleCase(sReplace.ToLower()).Replace("12345678987654321", " ").Replace("1122334455", ",");
                }
			} else {
                // Only constants are visited, so formula cells keep their formulas instead of
                // being overwritten with recased text.
                Excel.Range lRng = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants);
                foreach (Excel.Range tCell in lRng)
                {
                    if (!(tCell.Value2 is string)) continue;
                    String sReplace = null;
                    System.Globalization.CultureInfo currCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    sReplace = System.Text.RegularExpressions.Regex.Replace(tCell.Text.ToLower(), " ", "12345678987654321");
                    sReplace = System.Text.RegularExpressions.Regex.Replace(sReplace, ",", "1122334455");
                    tCell.Value2 = currCulture.TextInfo.ToTitleCase(sReplace.ToLower()).Replace("12345678987654321", " ").Replace("1122334455", ",");
                }
            }

		}

		private void btnCaseLower_Click (object sender, RibbonControlEventArgs e)
		{
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address) {
                Excel.Range lRng = Globals.ThisAddIn.Application.Selection;
                foreach (Excel.Range tCell in lRng)
                {
                    // Only text is changed: Text is the displayed string, so a number written back
                    // from it would keep only what its format shows.
                    if (!(tCell.Value2 is string)) continue;
                    tCell.Value2 = tCell.Text.ToLower();
                }
			} else {
                Excel.Range lRng = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants);
                foreach (Excel.Range tCell in lRng)
                {
                    if (!(tCell.Value2 is string)) continue;
                    tCell.Value2 = tCell.Text.ToLower();
                }
            }


		}

		private void btnCaseAllUpper_Click (object sender, RibbonControlEventArgs e)
		{
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address) {
                Excel.Range lRng = Globals.ThisAddIn.Application.Selection;
                foreach (Excel.Range tCell in lRng)
                {
                    if (!(tCell.Value2 is string)) continue;
                    // ToUpper follows the current culture's rules, so the same text can come out
                    // differently under different locales.
                    tCell.Value2 = tCell.Text.ToUpper();
                }
			} else {
                Excel.Range lRng = Globals.ThisAddIn.Application.Selection.SpecialCells(Excel.XlCellType.xlCellTypeConstants);
                foreach (Excel.Range tCell in lRng)
                {
                    if (!(tCell.Value2 is string)) continue;
                    tCell.Value2 = tCell.Text.ToUpper();
                }
			}
		}
	}
}
