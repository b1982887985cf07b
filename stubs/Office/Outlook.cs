// Stand-in for Microsoft.Office.Interop.Outlook: Outlook is not on these machines. A mail that is
// displayed is written to standard output, where Outlook would open its window.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderDrafts = 16 }

    public enum OlItemType { olMailItem = 0 }

    public class Application
    {
        public NameSpace GetNamespace(string Type) => new NameSpace();
    }

    public class NameSpace
    {
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) => new MAPIFolder();
    }

    public class MAPIFolder
    {
        public Items Items { get; } = new Items();
    }

    public class Items
    {
        public object Add(object Type = null) => new MailItem();
    }

    public class MailItem
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }

        public void Display(object Modal = null) => Console.WriteLine("Outlook mail\nTo: " + To + "\nSubject: " + Subject + "\n" + HTMLBody);
    }
}
