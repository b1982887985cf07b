// Stand-in for Excel's own part in running an add-in, shared by stubs/ExcelHost and the tests: it
// loads the add-in as Excel and the VSTO runtime do, clicks ribbon controls by their Name, and reads
// and prints a workbook in the plain text format of the README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public sealed class AddInHost : IServiceProvider
    {
        readonly List<RibbonBase> ribbons = new List<RibbonBase>();

        /// <summary>Makes the add-in (its factory first), then each ribbon class of the assembly, and raises their Load.</summary>
        public AddInHost(Assembly addIn, Interop.Excel.Application application)
        {
            Application = application;
            Type addInType = addIn.GetTypes().Single(t => t.IsSubclassOf(typeof(AddInBase)));
            ((AddInBase)Activator.CreateInstance(addInType, new Excel.ApplicationFactory(), this)).Initialize();
            foreach (Type type in addIn.GetTypes().Where(t => t.IsSubclassOf(typeof(RibbonBase))))
            {
                var ribbon = (RibbonBase)Activator.CreateInstance(type);
                ribbon.PerformLoad();
                ribbons.Add(ribbon);
            }
        }

        public Interop.Excel.Application Application { get; }

        public object GetService(Type serviceType) => serviceType == typeof(Interop.Excel.Application) ? Application : null;

        /// <summary>Raises the Click of the control with this Name, as a user's click does.</summary>
        public void Click(string name) => Controls(ribbons.SelectMany(r => r.Tabs)).First(c => c.Name == name).PerformClick();

        static IEnumerable<RibbonControl> Controls(IEnumerable<RibbonControl> controls) => controls.SelectMany(c => new[] { c }.Concat(Controls(c.Items)));
    }

    /// <summary>A workbook as text: "> sheet NAME" ("> hidden", "> veryhidden") starts a sheet, "> chart NAME" is a chart
    /// sheet, each other line is a row of tab-separated cells, "> name NAME REFERSTO" defines a name, "> select RANGE"
    /// selects and activates ("> select" alone for a chart sheet).</summary>
    public static class Book
    {
        public static Interop.Excel.Application Read(string text)
        {
            var application = new Interop.Excel.Application();
            Workbook book = application.ActiveWorkbook;
            SheetBase sheet = null;
            int row = 0;
            foreach (string line in text.Replace("\r", "").TrimEnd('\n').Split('\n'))
            {
                string[] words = line.StartsWith("> ") ? line.Substring(2).Split(new[] { ' ' }, 2) : null;
                if (words == null)
                {
                    string[] cells = line.Split('\t');
                    row++;
                    for (int column = 1; column <= cells.Length; column++)
                    {
                        string value = cells[column - 1];
                        if (value == "") continue;
                        Cell cell = ((WorksheetClass)sheet).CellAt(row, column);
                        if (value.StartsWith("=")) cell.Formula = value;
                        else cell.Value = value.StartsWith("'") ? value.Substring(1)
                            : double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : (object)value;
                    }
                }
                else if (words[0] == "name")
                {
                    string[] name = words[1].Split(new[] { ' ' }, 2);
                    book.Names.Add(name[0], name[1]);
                }
                else if (words[0] == "select")
                {
                    if (sheet is WorksheetClass worksheet) worksheet.selection = worksheet.Range(words[1]);
                    book.active = sheet;
                }
                else if (words[0] == "chart")
                {
                    sheet = new Chart(book, words[1]);
                    book.Sheets.list.Add(sheet);
                }
                else
                {
                    sheet = new WorksheetClass(book, words[1]) { Visible = words[0] == "hidden" ? 0 : words[0] == "veryhidden" ? 2 : -1 };
                    book.Sheets.list.Add(sheet);
                    row = 0;
                }
            }
            book.active = book.active ?? book.Sheets.list[0];
            return application;
        }

        public static string Write(Interop.Excel.Application application)
        {
            var text = new StringBuilder();
            Workbook book = application.ActiveWorkbook;
            foreach (SheetBase each in book.Sheets)
            {
                if (!(each is WorksheetClass sheet))
                {
                    text.AppendLine("> chart " + each.Name + (each == book.active ? "\n> select" : ""));
                    continue;
                }
                text.AppendLine("> " + (sheet.Visible == 0 ? "hidden" : sheet.Visible == 2 ? "veryhidden" : "sheet") + " " + sheet.Name);
                var used = sheet.cells.Where(p => !p.Value.Empty).ToList();
                int rows = used.Count == 0 ? 0 : used.Max(p => p.Key.Row);
                for (int row = 1; row <= rows; row++)
                {
                    int last = used.Where(p => p.Key.Row == row).Select(p => p.Key.Column).DefaultIfEmpty(0).Max();
                    text.AppendLine(string.Join("\t", Enumerable.Range(1, last).Select(column => Show(sheet.cells.TryGetValue((row, column), out Cell cell) ? cell : null))));
                }
                foreach (var link in sheet.cells.Where(p => p.Value.Link != null).OrderBy(p => p.Key.Row).ThenBy(p => p.Key.Column))
                    text.AppendLine("> link " + Interop.Excel.Range.A1(link.Key.Row, link.Key.Column).Replace("$", "") + " " + link.Value.Link);
                if (sheet == book.active) text.AppendLine("> select " + sheet.selection.Address.ToString().Replace("$", ""));
            }
            foreach (Name name in book.Names) text.AppendLine("> name " + name.text + " " + name.RefersTo);
            return text.ToString();
        }

        static string Show(Cell cell)
        {
            object value = cell?.Value;
            if (cell?.Formula != null) return cell.Formula;
            if (value is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return text.StartsWith("'") || text.StartsWith("=") || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? "'" + text : text;
        }
    }
}
