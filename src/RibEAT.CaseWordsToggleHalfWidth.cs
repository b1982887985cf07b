/*
 * Three ribbon handlers rewrite the text of selected Excel cells in place: title case, swapping
 * ASCII letter case, and full-width to half-width conversion. Each picks cells the same way: a
 * lone active cell is used as is, otherwise only the selection's constant cells. Cells whose value
 * is not a string are skipped. The cell's displayed Text is transformed and the result is written
 * to Value2.
 */
namespace EAT
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Office.Tools.Ribbon;
    using Microsoft.Office.Interop.Excel;
    using System.Globalization;
    using System.Threading;

    public partial class RibEAT
    {
        private void btnCaseFirstUpper_Click(object sender, RibbonControlEventArgs e)
        {
            Range selectedRange;
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
            {
                selectedRange = Globals.ThisAddIn.Application.Selection;
            }
            else
            {
                selectedRange = Globals.ThisAddIn.Application.Selection.SpecialCells(XlCellType.xlCellTypeConstants);
            }
            foreach (Range r in selectedRange)
            {
                if (!(r.Value2 is string)) continue;
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // Lowercasing first matters because ToTitleCase leaves all-uppercase words alone;
                // with it, "HELLO world" becomes "Hello World" under the current thread culture.
                r.Value2 = culture.TextInfo.ToTitleCase(r.Text.ToLower());
            }
        }

        private void btnCaseToogle_Click(object sender, RibbonControlEventArgs e)
        {
            Range selectedRange;
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
            {
                selectedRange = Globals.ThisAddIn.Application.Selection;
            }
            else
            {
                selectedRange = Globals.ThisAddIn.Application.Selection.SpecialCells(XlCellType.xlCellTypeConstants);
            }
            foreach (Range r in selectedRange)
            {
                if (!(r.Value2 is string)) continue;
                char[] charArray = r.Text.ToCharArray();
                // The result starts as null, so a cell whose text has no characters gets null
                // written back.
                string resultString = null;
                foreach (var item in charArray)
                {
                    // The patterns are case-sensitive and ASCII-only, so accented or other
                    // non-ASCII letters pass through unchanged; "aB1é" becomes "Ab1é".
                    if (System.Text.RegularExpressions.Regex.IsMatch(item.ToString(), "[A-Z]"))
                    {
                        resultString += item.ToString().ToLower();
                    }
                    else if (System.Text.RegularExpressions.Regex.IsMatch(item.ToString(), "[a-z]"))
                    {
                        resultString += item.ToString().ToUpper();
                    }
                    else {
                        resultString += item.ToString();
                    }
                }
                r.Value2 = resultString;
            }
        }

        private void btnCaseHalf_Click(object sender, RibbonControlEventArgs e)
        {
            Range selectedRange;
            if (Globals.ThisAddIn.Application.Selection.Address == Globals.ThisAddIn.Application.ActiveCell.Address)
            {
                selectedRange = Globals.ThisAddIn.Application.Selection;
            }
            else
            {
                selectedRange = Globals.ThisAddIn.Application.Selection.SpecialCells(XlCellType.xlCellTypeConstants);
            }
            foreach (Range r in selectedRange)
            {
                if (!(r.Value2 is string)) continue;
                char[] charArray = r.Text.ToCharArray();
                for (int i = 0; i < charArray.Length; i++)
                {
                    // 12288 is the ideographic space (U+3000), which maps to the ordinary space
                    // 32.
                    if (charArray[i] == 12288)
                    {
                        charArray[i] = (char)32;
                        continue;
                    }

                    // The range covers full-width forms U+FF01 to U+FF5E, and subtracting 65248
                    // maps them onto ASCII 33 to 126; for example, full-width A (65313) becomes
                    // 65, 'A'.
                    if (charArray[i] > 65280 && charArray[i] < 65375)
                        charArray[i] = (char)(charArray[i] - 65248);
                }

                r.Value2 = new string(charArray);
            }
        }
    }
}
