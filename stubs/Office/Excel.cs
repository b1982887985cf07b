// Stand-in for Microsoft.Office.Interop.Excel: Excel is not on these machines. An in-memory workbook
// with only the members EAT calls, behaving as Excel does where EAT depends on it. What Excel hands
// out as a COM object read through `dynamic` (Selection, ActiveSheet, Sheets[i], Cells[r, c]) is the
// stand-in's object; WorksheetClass.Visible gives the number there, as COM dispatch does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType { xlCellTypeConstants = 2, xlCellTypeLastCell = 11 }

    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }

    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public class Application
    {
        public Application() { ActiveWorkbook = new Workbook(); }

        public Workbook ActiveWorkbook { get; }
        public bool DisplayAlerts { get; set; } = true;
        public bool ScreenUpdating { get; set; } = true;
        public WorksheetFunction WorksheetFunction { get; } = new WorksheetFunction();
        public dynamic ActiveSheet => ActiveWorkbook.active;
        public dynamic Selection => ((WorksheetClass)ActiveWorkbook.active).selection;
        public Range ActiveCell => Selection[1, 1];
        public Range Cells => ((WorksheetClass)ActiveWorkbook.active).Cells;
    }

    public class WorksheetFunction
    {
        public double CountA(object Arg1) => ((Range)Arg1).Stored().Count(p => !p.Value.Empty);
    }

    public class Workbook
    {
        internal SheetBase active;

        public Workbook() { Sheets = new Sheets(this, new List<SheetBase>(), false); }

        public Sheets Sheets { get; }
        public Sheets Worksheets => new Sheets(this, Sheets.list, true);
        public Names Names { get; } = new Names();
        public dynamic ActiveSheet => active;
    }

    /// <summary>Every sheet of the book, or its worksheets alone (Workbook.Worksheets).</summary>
    public class Sheets : IEnumerable
    {
        internal readonly List<SheetBase> list;
        readonly Workbook book;
        readonly bool worksheets;

        internal Sheets(Workbook book, List<SheetBase> list, bool worksheets) { this.book = book; this.list = list; this.worksheets = worksheets; }

        List<SheetBase> Items => worksheets ? list.Where(s => s is WorksheetClass).ToList() : list;

        public int Count => Items.Count;

        public dynamic this[object Index] => Index is string name ? Items.First(s => s.Name == name) : Items[Convert.ToInt32(Index) - 1];

        /// <summary>A new sheet before Before (else before the active one); it becomes the active sheet.</summary>
        public dynamic Add(object Before = null)
        {
            int n = list.Count + 1;
            while (list.Any(s => s.Name == "Sheet" + n)) n++;
            var sheet = new WorksheetClass(book, "Sheet" + n);
            list.Insert(list.IndexOf((SheetBase)Before ?? book.active), sheet);
            sheet.Select();
            return sheet;
        }

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    /// <summary>A worksheet as the code types it; the object behind it is a WorksheetClass.</summary>
    public interface Worksheet
    {
        string Name { get; set; }
        XlSheetVisibility Visible { get; set; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range UsedRange { get; }
        Hyperlinks Hyperlinks { get; }
        void Select(object Replace = null);
        void Delete();
    }

    /// <summary>What a worksheet and a chart sheet both have.</summary>
    public abstract class SheetBase
    {
        readonly Workbook book;
        string name;

        internal SheetBase(Workbook book, string name)
        {
            this.book = book;
            Name = name;
        }

        public string Name
        {
            get => name;
            set
            {
                if (book.Sheets.list.Any(s => s != this && s.Name == value)) throw new COMException("That name is already taken. Try a different one.");
                name = value;
            }
        }

        /// <summary>-1 visible, 0 hidden, 2 very hidden: the number that COM dispatch hands to `dynamic`.</summary>
        public int Visible { get; set; } = -1;

        public int Index => book.Sheets.list.IndexOf(this) + 1;

        public void Select(object Replace = null) => book.active = this;

        /// <summary>Puts this sheet in front of Before and makes it the active sheet.</summary>
        public void Move(object Before)
        {
            book.active = this;
            if (Before == this) return;
            book.Sheets.list.Remove(this);
            book.Sheets.list.Insert(book.Sheets.list.IndexOf((SheetBase)Before), this);
        }

        /// <summary>Removes the sheet; when it was active, the next visible sheet (else the one before) is.</summary>
        public void Delete()
        {
            var list = book.Sheets.list;
            int at = list.IndexOf(this);
            list.Remove(this);
            if (book.active == this) book.active = list.Skip(at).Concat(list.Take(at).Reverse()).FirstOrDefault(s => s.Visible == -1);
        }
    }

    /// <summary>A chart sheet: it has no cells, and is no Worksheet.</summary>
    public class Chart : SheetBase
    {
        internal Chart(Workbook book, string name) : base(book, name) { }
    }

    public class WorksheetClass : SheetBase, Worksheet
    {
        internal const int MaxRow = 1048576, MaxColumn = 16384;
        internal Dictionary<(int Row, int Column), Cell> cells = new Dictionary<(int, int), Cell>();
        internal readonly List<(bool Columns, int First, int Last)> deleted = new List<(bool, int, int)>();
        internal Range selection;

        internal WorksheetClass(Workbook book, string name) : base(book, name)
        {
            selection = new Range(this, 1, 1);
        }

        XlSheetVisibility Worksheet.Visible { get => (XlSheetVisibility)Visible; set => Visible = (int)value; }

        public Range Cells => new Range(this, 1, 1, MaxRow, MaxColumn, 'c');
        public Range Rows => new Range(this, 1, 1, MaxRow, MaxColumn, 'r');
        public Range Columns => new Range(this, 1, 1, MaxRow, MaxColumn, 'l');
        public Hyperlinks Hyperlinks { get; } = new Hyperlinks();

        /// <summary>From A1 to the farthest cell that holds something or has a number format; A1 on an empty sheet.</summary>
        public Range UsedRange
        {
            get
            {
                var used = cells.Where(p => !p.Value.Empty || p.Value.NumberFormat != "General").Select(p => p.Key).ToList();
                return used.Count == 0 ? new Range(this, 1, 1) : new Range(this, 1, 1, used.Max(p => p.Row), used.Max(p => p.Column), 'c');
            }
        }

        /// <summary>Deletes rows (or columns) first to last; those after them move up (or left).</summary>
        internal void DeleteLines(bool columns, int first, int last)
        {
            deleted.Add((columns, first, last));
            var moved = new Dictionary<(int, int), Cell>();
            foreach (var p in cells)
            {
                int at = columns ? p.Key.Column : p.Key.Row;
                if (at >= first && at <= last) continue;
                if (at > last) at -= last - first + 1;
                moved[columns ? (p.Key.Row, at) : (at, p.Key.Column)] = p.Value;
            }
            cells = moved;
        }

        internal Cell CellAt(int row, int column)
        {
            if (!cells.TryGetValue((row, column), out Cell cell)) cells[(row, column)] = cell = new Cell();
            return cell;
        }

        /// <summary>A range from an A1 address such as "B2" or "B2:C4".</summary>
        internal Range Range(string address)
        {
            var ends = address.Replace("$", "").Split(':').Select(a => (Row: int.Parse(new string(a.SkipWhile(char.IsLetter).ToArray())),
                Column: a.TakeWhile(char.IsLetter).Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1))).ToList();
            return new Range(this, ends[0].Row, ends[0].Column, ends.Last().Row, ends.Last().Column, 'c');
        }
    }

    /// <summary>What one cell holds. A formula is kept as its text and computed by nothing.</summary>
    internal class Cell
    {
        public object Value;
        public string Formula;
        public string NumberFormat = "General";
        public string Link;

        public bool Empty => Value == null && Formula == null;
    }

    public class Range : IEnumerable
    {
        readonly WorksheetClass sheet;
        readonly int top, left, bottom, right;
        readonly char kind; // 'c' cells, 'r' rows, 'l' columns: what an index picks
        readonly List<(int Row, int Column)> picked; // the cells of SpecialCells, else null
        readonly int made; // how many deletes the sheet had had when this range was made

        internal Range(WorksheetClass sheet, int row, int column) : this(sheet, row, column, row, column, 'c') { }

        internal Range(WorksheetClass sheet, int top, int left, int bottom, int right, char kind, List<(int, int)> picked = null)
        {
            this.sheet = sheet; this.top = top; this.left = left; this.bottom = bottom; this.right = right; this.kind = kind; this.picked = picked;
            made = sheet.deleted.Count;
        }

        public int Row => Now().Row;
        public int Column => Now().Column;

        /// <summary>Where the top left cell is after the deletes made since this range was: it moves with its cell, and
        /// throws once its cell is deleted, as a COM range does.</summary>
        (int Row, int Column) Now()
        {
            int row = top, column = left;
            foreach (var (columns, first, last) in sheet.deleted.Skip(made))
            {
                ref int at = ref columns ? ref column : ref row;
                if (at >= first && at <= last) throw new COMException("Object required");
                if (at > last) at -= last - first + 1;
            }
            return (row, column);
        }
        public Range Cells => new Range(sheet, top, left, bottom, right, 'c', picked);

        /// <summary>Rows[i] and Columns[i] give the whole row or column; otherwise [row, column] from the top left.</summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                int i = Convert.ToInt32(RowIndex);
                if (ColumnIndex == null && kind == 'r') return new Range(sheet, top + i - 1, 1, top + i - 1, WorksheetClass.MaxColumn, 'r');
                if (ColumnIndex == null && kind == 'l') return new Range(sheet, 1, left + i - 1, WorksheetClass.MaxRow, left + i - 1, 'l');
                return new Range(sheet, top + i - 1, left + Convert.ToInt32(ColumnIndex ?? 1) - 1);
            }
        }

        public RangeAddress Address => new RangeAddress(picked == null ? A1(top, left) + (bottom == top && right == left ? "" : ":" + A1(bottom, right))
            : string.Join(",", picked.Select(p => A1(p.Row, p.Column))));

        /// <summary>The top left cell's value: text, a double, a bool, or null when empty.</summary>
        public dynamic Value2
        {
            get => Find()?.Value;
            set
            {
                Cell cell = Make();
                object v = value;
                if (v is string s && s == "") v = null;
                else if (v is string t && cell.NumberFormat != "@" && double.TryParse(t, NumberStyles.Float, CultureInfo.CurrentCulture, out double d)) v = d;
                else if (v != null && !(v is string) && !(v is bool)) v = Convert.ToDouble(v, CultureInfo.CurrentCulture);
                cell.Value = v;
                cell.Formula = null;
            }
        }

        public dynamic Value => Value2;

        public dynamic get_Value(object RangeValueDataType = null) => Value2;

        /// <summary>The top left cell's value as shown: a number through its number format (one that .NET reads alike).</summary>
        public string Text
        {
            get
            {
                Cell cell = Find();
                object v = cell?.Value;
                return v is double d ? d.ToString(cell.NumberFormat == "General" || cell.NumberFormat == "@" ? "G15" : cell.NumberFormat, CultureInfo.CurrentCulture) : v is bool b ? (b ? "TRUE" : "FALSE") : Convert.ToString(v);
            }
        }

        public string NumberFormatLocal
        {
            get => Find()?.NumberFormat ?? "General";
            set => Make().NumberFormat = value;
        }

        /// <summary>Constants: the cells holding a typed-in value (COMException when none); LastCell: the used range's bottom right.</summary>
        public Range SpecialCells(XlCellType Type, object Value = null)
        {
            if (Type == XlCellType.xlCellTypeLastCell)
            {
                Range used = sheet.UsedRange;
                return new Range(sheet, used.bottom, used.right);
            }
            var found = Stored().Where(p => !p.Value.Empty && p.Value.Formula == null).Select(p => p.Key).OrderBy(p => p.Row).ThenBy(p => p.Column).ToList();
            if (found.Count == 0) throw new COMException("No cells were found.");
            return new Range(sheet, top, left, bottom, right, 'c', found);
        }

        /// <summary>Deletes whole rows, or whole columns for a Columns range; the rest moves up or left.</summary>
        public dynamic Delete()
        {
            if (kind == 'l') sheet.DeleteLines(true, left, right);
            else sheet.DeleteLines(false, top, bottom);
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            var cells = picked ?? (from r in Enumerable.Range(top, bottom - top + 1) from c in Enumerable.Range(left, right - left + 1) select (r, c)).ToList();
            return cells.Select(p => new Range(sheet, p.Row, p.Column)).GetEnumerator();
        }

        internal Cell Find() => sheet.cells.TryGetValue((top, left), out Cell cell) ? cell : null;

        internal Cell Make() => sheet.CellAt(top, left);

        /// <summary>The stored cells that lie in this range.</summary>
        internal IEnumerable<KeyValuePair<(int Row, int Column), Cell>> Stored() =>
            sheet.cells.Where(p => picked?.Contains(p.Key) ?? (p.Key.Row >= top && p.Key.Row <= bottom && p.Key.Column >= left && p.Key.Column <= right)).ToList();

        internal static string A1(int row, int column)
        {
            string letters = "";
            for (; column > 0; column = (column - 1) / 26) letters = (char)('A' + (column - 1) % 26) + letters;
            return "$" + letters + "$" + row;
        }
    }

    /// <summary>What Range.Address gives: Excel's is a property with arguments, read bare or as
    /// Address[ReferenceStyle: ...], and compared as a string. Only the A1 style is kept.</summary>
    public sealed class RangeAddress
    {
        readonly string text;

        internal RangeAddress(string text) { this.text = text; }

        public string this[XlReferenceStyle ReferenceStyle] => text;

        public static bool operator ==(RangeAddress a, object b) => a?.text == b?.ToString();
        public static bool operator !=(RangeAddress a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => text.GetHashCode();
        public override string ToString() => text;
    }

    public class Names : IEnumerable
    {
        internal readonly List<Name> list = new List<Name>();

        public int Count => list.Count;

        public Name Add(string Name, object RefersTo)
        {
            var name = new Name(this, Name, RefersTo.ToString());
            list.Add(name);
            return name;
        }

        /// <summary>Walks a copy, so that names can be deleted on the way.</summary>
        public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
    }

    public class Name
    {
        readonly Names names;
        internal readonly string text;

        internal Name(Names names, string text, string refersTo) { this.names = names; this.text = text; RefersTo = refersTo; }

        public string RefersTo { get; }

        public void Delete() => names.list.Remove(this);
    }

    public class Hyperlinks
    {
        /// <summary>Links Anchor's cell to Address (another file) or SubAddress (a place in this book), showing TextToDisplay.</summary>
        public dynamic Add(object Anchor, string Address, object SubAddress = null, object ScreenTip = null, object TextToDisplay = null)
        {
            var anchor = (Range)Anchor;
            anchor.Value2 = TextToDisplay ?? (Address == "" ? SubAddress : Address);
            anchor.Make().Link = Address + SubAddress;
            return anchor;
        }
    }
}
