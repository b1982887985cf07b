// Stand-in for Excel itself: `ExcelHost BOOK.txt CONTROL...` reads the book, loads the EAT add-in as
// Excel would, clicks each named ribbon control in turn and prints the book. Message boxes and the
// About box are real windows; a mail that is displayed is printed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Tools;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: ExcelHost BOOK.txt CONTROL...");
            return 2;
        }
        var host = new AddInHost(Assembly.Load("EAT"), Book.Read(File.ReadAllText(args[0])));
        foreach (string control in args.Skip(1))
        {
            Console.WriteLine("> click " + control);
            try
            {
                host.Click(control);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
            }
        }
        Console.Write(Book.Write(host.Application));
        return 0;
    }
}
