/*
 * Drives the add-in's ribbon controls end to end. Each test writes a small workbook as text, loads
 * the add-in on it, clicks one control by name, and compares the printed workbook and any dialog
 * text with what is expected. Click is the only path into the add-in: it records every dialog it
 * closes in shown and keeps the application in excel, so assertions after a click read these
 * fields. The tests share those fields, the open forms and the console, which is why parallel test
 * runs are turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EAT.Tests
{
    /// <summary>Each test loads the add-in on a small book as Excel does, clicks one ribbon control and reads the book back.</summary>
    public class RibbonTests
    {
        /// <summary>
        /// Holds the dialog lines of the last Click that returned, joined by newlines; a Click that
        /// throws leaves the previous value in place.
        /// </summary>
        string shown = "";
        /// <summary>
        /// This is set before the click, so it still holds the application when the click throws
        /// and a test checks its state afterwards.
        /// </summary>
        Excel.Application excel;

        /// <summary>Clicks the control on the book (changed first by setup, where the text can't say it) and gives the book as
        /// printed afterwards; the caption and text of each dialog that the click opened go into shown, and the dialog is closed.</summary>
        string Click(string book, string control, Action<Excel.Application> setup = null)
        {
            excel = Book.Read(book);
            setup?.Invoke(excel);
            var host = new AddInHost(typeof(RibEAT).Assembly, excel);
            var dialogs = new List<string>();
            // A forms timer ticks on the message loop that a modal dialog runs, so it fires while
            // host.Click is blocked in that dialog and lets the click return; disposing it at the
            // end of the using stops it.
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied first because closing one removes it from
                    // Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A form with a private msgbox_text field gives that text; any other form
                        // gives the texts of its first control's children joined by spaces, which
                        // for the about box are its labels and button in order.
                        object text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                        // Each entry is caption, colon, space, text, so an untitled dialog yields
                        // ": No cells were found.".
                        dialogs.Add(form.Text + ": " + (text ?? string.Join(" ", form.Controls[0].Controls.Cast<Control>().Select(c => c.Text))));
                        form.Close();
                    }
                };
                timer.Start();
                host.Click(control);
            }
            shown = string.Join("\n", dialogs);
            // Carriage returns are stripped so that expected books can be written with \n alone.
            return Book.Write(host.Application).Replace("\r", "");
        }

        [Theory]
        [InlineData("btnCaseUpper", "hello WORLD, an apple", "Hello world, an apple")]
        [InlineData("btnCaseLower", "Hello WORLD", "hello world")]
        [InlineData("btnCaseAllUpper", "Hello world", "HELLO WORLD")]
        [InlineData("btnCaseFirstUpper", "hello WORLD, an apple", "Hello World, An Apple")]
        [InlineData("btnCaseToogle", "aBc 中1", "AbC 中1")]
        [InlineData("btnCaseHalf", "ＡＢ　１２", "AB 12")]
        [InlineData("btnCase", "AB 12", "ＡＢ　１２")]
        public void CaseButtonsChangeTheSelectedCellOrTheRangesConstants(string control, string before, string after)
        {
            // First only the active cell A1 changes and its neighbour stays; then with A1:B2
            // selected, only the constants A1 and B2 change, and the formula =A1 in B1 is left as
            // written.
            Assert.Equal("> sheet S\n" + after + "\tkeep\n> select A1\n", Click("> sheet S\n" + before + "\tkeep\n", control));
            Assert.Equal("> sheet S\n" + after + "\t=A1\n\t" + after + "\n> select A1:B2\n", Click("> sheet S\n" + before + "\t=A1\n\t" + before + "\n> select A1:B2\n", control));
        }

        [Theory]
        [InlineData("btnCaseUpper")]
        [InlineData("btnCaseLower")]
        [InlineData("btnCaseAllUpper")]
        [InlineData("btnCaseFirstUpper")]
        [InlineData("btnCaseToogle")]
        [InlineData("btnCaseHalf")]
        public void CaseButtonsKeepNumbersShownRounded(string control)
        {
            // 3.14159 formatted as 0.00 shows 3.14. The printed book still starting with 3.14159
            // shows that the button did not write back the shown text, both for a single cell and
            // for a range.
            foreach (string selection in new[] { "A1", "A1:B1" })
                Assert.StartsWith("> sheet S\n3.14159\t", Click("> sheet S\n3.14159\tx\n> select " + selection + "\n", control, book => book.ActiveSheet.Cells[1, 1].NumberFormatLocal = "0.00"));
        }

        [Fact]
        public void LineBreaksAndTabsStayWhenTextGoesFullWidth()
        {
            // Tab and newline separate cells and rows in the book text, so the value is set in
            // setup; a, b and c turn full-width while the tab and newline stay.
            Assert.Equal("> sheet S\nａ\tｂ\nｃ\n> select A1\n", Click("> sheet S\n", "btnCase", book => book.ActiveSheet.Cells[1, 1].Value2 = "a\tb\nc"));
        }

        [Fact]
        public void CaseButtonsFailOnARangeWithoutConstants()
        {
            // A range holding only a formula makes this button throw a COMException out of Click,
            // while the text buttons below report the same case in a dialog.
            Assert.Throws<COMException>(() => Click("> sheet S\n=1\n> select A1:B2\n", "btnCaseUpper"));
        }

        [Fact]
        public void NumbersBecomeTextAndOtherCellsStay()
        {
            // The leading apostrophe in the printed book marks 12.5 as text; abc is unchanged.
            Assert.Equal("> sheet S\n'12.5\tabc\n> select A1:B1\n", Click("> sheet S\n12.5\tabc\n> select A1:B1\n", "btnTEXTnum2text"));
        }

        [Fact]
        public void NumericTextBecomesNumbersAndOtherTextStays()
        {
            // '-3.5 and '5. become the numbers -3.5 and 5, while the lone sign and point stay text
            // and no dialog is shown.
            Assert.Equal("> sheet S\n-\t.\t-3.5\tabc\t5\n> select A1:E1\n", Click("> sheet S\n-\t.\t'-3.5\tabc\t'5.\n> select A1:E1\n", "btnTEXTtext2num"));
            Assert.Equal("", shown);
        }

        [Theory]
        [InlineData("btnTEXTnum", "a12b3.5c", "a12b3.5c\t12\t3.5")]
        [InlineData("btnTEXTcn", "ab中文，c", "ab中文，c\t中文，")]
        [InlineData("btnTEXTeng", "中文a b,c1", "中文a b,c1\ta b,c")]
        public void PartsOfTheTextGoToTheRight(string control, string before, string after)
        {
            // The original stays in A1 and each extracted part fills the next cell to the right:
            // a12b3.5c gives 12 in B1 and 3.5 in C1.
            Assert.Equal("> sheet S\n" + after + "\n> select A1\n", Click("> sheet S\n" + before + "\n", control));
        }

        [Theory]
        [InlineData("btnTEXTnum2text")]
        [InlineData("btnTEXTtext2num")]
        [InlineData("btnTEXTcn")]
        [InlineData("btnTEXTeng")]
        public void ASelectionWithoutConstantsIsReported(string control)
        {
            Click("> sheet S\n=1\n> select A1:B2\n", control);
            // The dialog's caption is empty, so the line begins with the colon.
            Assert.Equal(": No cells were found.", shown);
        }

        [Theory]
        [InlineData("btnAsc", "> sheet A\n> sheet B\n> select A1\n> sheet C\n")]
        [InlineData("btnDes", "> sheet C\n> sheet B\n> select A1\n> sheet A\n")]
        public void SheetsAreSortedAndTheActiveSheetKept(string control, string after)
        {
            // The select line stays under sheet B in both books, so B is still the active sheet
            // after the reorder.
            Assert.Equal(after, Click("> sheet C\n> sheet A\n> sheet B\n> select A1\n", control));
        }

        [Fact]
        public void HiddenSheetsAreShown()
        {
            // Hidden and very hidden sheets both come back and A stays active; in the second book
            // a chart sheet is active, and its select line has no address.
            Assert.Equal("> sheet A\n> select A1\n> sheet B\n> sheet C\n", Click("> sheet A\n> hidden B\n> veryhidden C\n", "btnSheetUnhide"));
            Assert.Equal("> chart C\n> select\n> sheet B\n", Click("> chart C\n> hidden B\n", "btnSheetUnhide"));
            Click("> sheet A\n", "btnSheetUnhide");
            Assert.Equal("Excel分析师: 没有发现隐藏工作表！", shown);
        }

        [Fact]
        public void EmptySheetsAreDeletedButOneIsKept()
        {
            // B holds x and survives. In the second book both sheets are empty and the first is
            // kept; in the third the chart sheet stays while empty B goes. None of these shows a
            // dialog.
            Assert.Equal("> sheet B\nx\n> select A1\n", Click("> sheet A\n> sheet B\nx\n> sheet C\n", "btnBlankSheetDel"));
            Assert.Equal("> sheet A\n> select A1\n", Click("> sheet A\n> sheet B\n", "btnBlankSheetDel"));
            Assert.Equal("> sheet A\nx\n> select A1\n> chart C\n", Click("> sheet A\nx\n> chart C\n> sheet B\n", "btnBlankSheetDel"));
            Assert.Equal("", shown);
            Click("> sheet A\n", "btnBlankSheetDel");
            // A lone empty sheet is the one that must stay, and it gets its own message, apart
            // from a book with no empty sheet at all.
            Assert.Equal("Excel分析师: 除必要工作表外，当前工作簿不含空白工作表！", shown);
            Click("> sheet A\nx\n", "btnBlankSheetDel");
            Assert.Equal("Excel分析师: 当前工作簿不含空白工作表！", shown);
        }

        [Theory]
        [InlineData("btnRowBlank", "a\t\tb\n=1\n\t\tc\n")]
        [InlineData("btnColBlank", "a\tb\n\n=1\n\tc\n")]
        [InlineData("btnAllRCblank", "a\tb\n=1\n\tc\n")]
        public void EmptyRowsAndColumnsAreDeleted(string control, string after)
        {
            // Row 2 and column B are empty; the formula =1 counts as content.
            Assert.Equal("> sheet S\n" + after + "> select A1\n", Click("> sheet S\na\t\tb\n\n=1\n\t\tc\n", control));
            // E1 carries only a number format and the result is the same, so formatting alone does
            // not keep a column.
            Assert.Equal("> sheet S\n" + after + "> select A1\n", Click("> sheet S\na\t\tb\n\n=1\n\t\tc\n", control, book => book.ActiveSheet.Cells[1, 5].NumberFormatLocal = "0.00"));
            // With a chart sheet active the button throws, and the next line checks that screen
            // updating and alerts were turned back on despite the failure.
            Assert.ThrowsAny<Exception>(() => Click("> sheet S\nx\n> chart C\n> select\n", control));
            Assert.True(excel.ScreenUpdating && excel.DisplayAlerts);
            Click("> sheet Empty\n", control);
            // An empty sheet is reported by its name.
            Assert.Equal("Excel分析师: Empty表为空表！", shown);
        }

        [Fact]
        public void BrokenNamesAreDeleted()
        {
            // Only the name whose reference is #REF! is removed.
            Assert.EndsWith("> name good =S!$A$1\n", Click("> sheet S\n> name good =S!$A$1\n> name bad =#REF!$A$1\n", "cgNamecbDel"));
            Assert.Equal("Excel分析师: 错误名称删除成功！", shown);
            Click("> sheet S\n> name good =S!$A$1\n", "cgNamecbDel");
            Assert.Equal("Excel分析师: 没有发现错误名称！", shown);
        }

        [Fact]
        public void AllNamesAreDeleted()
        {
            Assert.Equal("> sheet S\n> select A1\n", Click("> sheet S\n> name good =S!$A$1\n> name bad =#REF!$A$1\n", "cgNamecbDelAll"));
            Assert.Equal("Excel分析师: 所有名称删除成功！", shown);
        }

        [Theory]
        [InlineData("cgNamecbDel")]
        [InlineData("cgNamecbDelAll")]
        public void ABookWithoutNamesIsReported(string control)
        {
            Click("> sheet S\n", control);
            Assert.Equal("Excel分析师: 没有发现名称！", shown);
        }

        /// <summary>
        /// The contents sheet comes first and lists each other sheet in column A. Each entry links
        /// to A1 of that sheet, and names with a space, such as B 2, are quoted.
        /// </summary>
        const string Contents = "> sheet 目录\nA\nB 2\n> link A1 'A'!A1\n> link A2 'B 2'!A1\n";

        [Fact]
        public void ContentsAreMadeOnce()
        {
            Assert.Equal(Contents + "> select A1\n> sheet A\n> sheet B 2\n", Click("> sheet A\n> sheet B 2\n", "btnTOCsht"));
            Assert.Equal("", shown);
            // An existing contents sheet, even an empty one, blocks creation, and the book stays
            // as it was.
            Assert.Equal("> sheet 目录\n> sheet A\n> select A1\n", Click("> sheet 目录\n> sheet A\n> select A1\n", "btnTOCsht"));
            Assert.Equal("Excel分析师: 目录已存在！", shown);
        }

        [Fact]
        public void ContentsAreRebuiltOnlyWhereTheyExist()
        {
            // The old contents sheet in the middle, holding old, is replaced by one built fresh at
            // the front.
            Assert.Equal(Contents + "> select A1\n> sheet A\n> sheet B 2\n", Click("> sheet A\n> sheet 目录\nold\n> sheet B 2\n", "btnTOCupdate"));
            Assert.Equal("Excel分析师: 更新完成!", shown);
            Assert.Equal("> sheet A\n> select A1\n", Click("> sheet A\n", "btnTOCupdate"));
            Assert.Equal("Excel分析师: 没有发现目录，请先创建目录!", shown);
        }

        [Fact]
        public void BackGoesToVisibleContents()
        {
            Assert.Equal("> sheet A\n> sheet 目录\n> select A1\n", Click("> sheet A\n> sheet 目录\n", "btnTOCback"));
            // A hidden contents sheet is reported instead of shown.
            Click("> sheet A\n> hidden 目录\n", "btnTOCback");
            Assert.Equal("Excel分析师: 目录被隐藏，请先取消隐藏！", shown);
        }

        [Theory]
        [InlineData("btnTOCfirst", "> hidden X\n> sheet B\n> select A1\n", "> select A1\n> hidden X\n> sheet B\n")]
        [InlineData("btnTOCprevious", "> hidden X\n> sheet B\n> select A1\n", "> select A1\n> hidden X\n> sheet B\n")]
        [InlineData("btnTOCprevious", "> select A1\n> hidden X\n> sheet B\n", "> select A1\n> hidden X\n> sheet B\n")]
        [InlineData("btnTOCnext", "> select A1\n> hidden X\n> sheet B\n", "> hidden X\n> sheet B\n> select A1\n")]
        [InlineData("btnTOCnext", "> hidden X\n> sheet B\n> select A1\n", "> hidden X\n> sheet B\n> select A1\n")]
        [InlineData("btnTOClast", "> select A1\n> hidden X\n> sheet B\n> hidden Y\n", "> hidden X\n> sheet B\n> select A1\n> hidden Y\n")]
        public void SheetButtonsSelectTheNearestVisibleSheet(string control, string before, string after)
        {
            // Sheet A always comes first and the select line marks the active sheet. Hidden X and
            // Y are skipped, so first and previous from B land on A, and next from A and last land
            // on B. Previous on A or next on B stays put.
            Assert.Equal("> sheet A\n" + after, Click("> sheet A\n" + before, control));
        }

        [Theory]
        [InlineData("btnSmile", ": 正面反馈 - ", "干的好！再接再厉！")]
        [InlineData("btnFrown", ": 负面反馈 - ", "太难用了，给你提几个建议吧：")]
        public void FeedbackMailIsShown(string control, string subject, string body)
        {
            TextWriter console = Console.Out;
            var mail = new StringWriter();
            // The feedback mail is written to the console, so output is captured here and restored
            // in finally even if the click throws.
            Console.SetOut(mail);
            try
            {
                Click("> sheet S\n", control);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.StartsWith("Outlook mail\nTo: feedback@mail.example\nSubject: Excel分析师" + subject, mail.ToString());
            // Console lines end with Environment.NewLine, which the carriage-return stripping in
            // Click does not touch.
            Assert.EndsWith("\n" + body + Environment.NewLine, mail.ToString());
        }

        [Fact]
        public void AboutShowsTheProduct()
        {
            Click("> sheet S\n", "btnAbout");
            // The caption is 关于 plus the product, followed by the about box's labels in order,
            // joined by spaces.
            Assert.StartsWith("关于 Excel分析师: Excel分析师 版本 1.0.0.0 Copyright © EAT 2026 EAT ", shown);
        }
    }
}
