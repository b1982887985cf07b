/*
 * These are ribbon handlers for an Excel add-in. Two buttons open a prefilled feedback mail in
 * Outlook. The contents group builds a sheet named 目录 that links to every other sheet, and moves
 * the selection between visible sheets of the active workbook. The create and update buttons both
 * call CreateTOC; update first deletes the old 目录 worksheet so CreateTOC's duplicate-name check
 * lets it rebuild. The previous, next and last buttons go through SelectVisibleSheet. The sheet
 * handlers read ActiveWorkbook on each click and keep no state between clicks.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Outlook;
using System.Reflection;


namespace EAT
{
    public partial class RibEAT : RibbonBase
    {
        /// <summary>
        /// These are references to the ribbon's controls; cgNamecbDel is the only one declared
        /// public.
        /// </summary>
        internal RibbonGroup gpHelp;
        internal RibbonButton btnAbout;
        internal RibbonSplitButton sBtnFeedback;
        internal RibbonButton btnSmile;
        internal RibbonButton btnFrown;
        internal RibbonGroup gpTOC;
        internal RibbonButton btnTOCback;
        internal RibbonButtonGroup buttonGroup2;
        internal RibbonButton btnTOCsht;
        internal RibbonButton btnTOCupdate;
        internal RibbonButtonGroup buttonGroup1;
        internal RibbonButton btnTOCfirst;
        internal RibbonButton btnTOCprevious;
        internal RibbonButton btnTOCnext;
        internal RibbonButton btnTOClast;
        internal RibbonGroup gpText;
        internal RibbonSplitButton sBtnChangeCase;
        internal RibbonButton btnCaseUpper;
        internal RibbonButton btnCaseLower;
        internal RibbonButton btnCaseAllUpper;
        internal RibbonButton btnCaseFirstUpper;
        internal RibbonButton btnCaseToogle;
        internal RibbonButton btnCaseHalf;
        internal RibbonButton btnCase;
        internal RibbonButton btnTEXTnum2text;
        internal RibbonButton btnTEXTtext2num;
        internal RibbonSeparator separator3;
        internal RibbonButton btnTEXTnum;
        internal RibbonButton btnTEXTcn;
        internal RibbonButton btnTEXTeng;
        internal RibbonMenu sBtnSheetSort;
        internal RibbonButton btnAsc;
        internal RibbonButton btnDes;
        internal RibbonButton btnSheetUnhide;
        internal RibbonSplitButton sBtnSheetBlank;
        internal RibbonButton btnBlankSheetDel;
        internal RibbonSplitButton sBtnRowColBlank;
        internal RibbonButton btnRowBlank;
        internal RibbonButton btnColBlank;
        internal RibbonButton btnAllRCblank;
        internal RibbonSplitButton sBtnSheetName;
        public RibbonButton cgNamecbDel;
        internal RibbonButton cgNamecbDelAll;
        internal RibbonGroup grSheet;
        internal RibbonButton btnHelp;

        private void RibEAT_Load(object sender, RibbonUIEventArgs e)
        {

        }

        /// <summary>
        /// 发送正面反馈
        /// </summary>



        private void btnSmile_Click(object sender, RibbonControlEventArgs e)
        {
            // The mail item is created in the default Drafts folder's Items collection through the
            // MAPI namespace.
            Microsoft.Office.Interop.Outlook.Application app = new Microsoft.Office.Interop.Outlook.Application();
            MAPIFolder folder = app.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderDrafts);

            MailItem mail = (MailItem)folder.Items.Add(OlItemType.olMailItem);
            System.DateTime d = System.DateTime.Now;

            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The subject is built from the assembly's AssemblyProductAttribute product name, the
            // feedback label and the current local time, shown in DateTime's default string form.
            AssemblyProductAttribute att = (AssemblyProductAttribute)Attribute.GetCustomAttribute(myAssembly, typeof(AssemblyProductAttribute));

            mail.To = "feedback@mail.example";
            mail.Subject = att.Product + ": 正面反馈 - " + d;
            mail.HTMLBody = "干的好！再接再厉！";
            mail.Display(Missing.Value);  //把邮件显示出来，让用户编辑发送或另存为草稿后发送。
        }

        /// <summary>
        /// 发送负面反馈
        /// </summary>


        private void btnFrown_Click(object sender, RibbonControlEventArgs e)
        {
            // This repeats btnSmile_Click's steps; only the subject label and the starting body
            // text differ.
            Microsoft.Office.Interop.Outlook.Application app = new Microsoft.Office.Interop.Outlook.Application();
            MAPIFolder folder = app.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderDrafts);

            MailItem mail = (MailItem)folder.Items.Add(OlItemType.olMailItem);
            System.DateTime d = System.DateTime.Now;

            Assembly myAssembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute att = (AssemblyProductAttribute)Attribute.GetCustomAttribute(myAssembly, typeof(AssemblyProductAttribute));

            mail.To = "feedback@mail.example";
            mail.Subject = att.Product + ": 负面反馈 - " + d;
            mail.HTMLBody = "太难用了，给你提几个建议吧：";
            mail.Display(Missing.Value);  //把邮件显示出来，让用户编辑发送或另存为草稿后发送。
        }

        /// <summary>
        /// 连接到目录
        /// </summary>


        private void btnTOCback_Click(object sender, RibbonControlEventArgs e)
        {
            Workbook wb = Globals.ThisAddIn.Application.ActiveWorkbook;
            // Sheets is 1-based and counts chart sheets as well as worksheets, so the loop runs
            // from 1 to Count inclusive.
            for (int i = 1; i <= wb.Sheets.Count; i++)
            {
                if (wb.Sheets[i].Name == "目录")
                {
                    // Hidden and very hidden contents sheets get the message instead of being
                    // selected.
                    if (wb.Sheets[i].Visible == (int)XlSheetVisibility.xlSheetVisible)
                    {
                        // Returning here means the first visible sheet with the exact name 目录 is
                        // the one selected.
                        wb.Sheets[i].Select();
                        return;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("目录被隐藏，请先取消隐藏！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// 生成目录
        /// </summary>


        private void btnTOCsht_Click(object sender, RibbonControlEventArgs e)
        {
            CreateTOC();
        }

        private void btnTOCupdate_Click(object sender, RibbonControlEventArgs e)
        {
            Workbook wb = Globals.ThisAddIn.Application.ActiveWorkbook;

            // This flag records whether an old contents sheet was found, because the rebuild only
            // runs when one existed.
            bool tocexist = false;

            // Alerts are switched off so Delete removes the sheet without asking the user to
            // confirm.
            Globals.ThisAddIn.Application.DisplayAlerts = false;   //关闭警告

            foreach (Worksheet wt in wb.Worksheets)
            {
                if (wt.Name == "目录")
                {
                    tocexist = true;
                    wt.Delete();
                    // Sheet names are unique within a workbook, so the loop stops at the first
                    // match.
                    break;
                }
            }

            Globals.ThisAddIn.Application.DisplayAlerts = true;  //开启警告


            if (tocexist)
            {
                // With the old sheet gone, CreateTOC's existence check passes and a fresh contents
                // sheet is inserted at the front, listing the sheets as they are now.
                CreateTOC();
                System.Windows.Forms.MessageBox.Show("更新完成!", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("没有发现目录，请先创建目录!", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// 定位至首表
        /// </summary>


        private void btnTOCfirst_Click(object sender, RibbonControlEventArgs e)
        {
            Workbook wb = Globals.ThisAddIn.Application.ActiveWorkbook;

            // The scan runs upward from index 1 and skips hidden sheets. If no sheet is visible,
            // the selection stays as it was.
            for (int i = 1; i <= wb.Sheets.Count; i++)
            {
                if (wb.Sheets[i].Visible == (int)XlSheetVisibility.xlSheetVisible)
                {
                    wb.Sheets[i].Select();
                    return;
                }
            }
        }

        /// <summary>
        /// 定位至上一表
        /// </summary>


        private void btnTOCprevious_Click(object sender, RibbonControlEventArgs e)
        {
            // The search starts one sheet before the active one and moves backward. For example,
            // with the active sheet at index 4 and sheet 3 hidden, it checks 3 and then selects 2.
            // From index 1 the start is 0, so nothing happens.
            SelectVisibleSheet(Globals.ThisAddIn.Application.ActiveWorkbook.ActiveSheet.Index - 1, -1);
        }

        /// <summary>
        /// 定位至下一表
        /// </summary>


        private void btnTOCnext_Click(object sender, RibbonControlEventArgs e)
        {
            // This mirrors the previous button. From the last sheet the start is Count + 1, which
            // fails the loop bound, so the selection stays.
            SelectVisibleSheet(Globals.ThisAddIn.Application.ActiveWorkbook.ActiveSheet.Index + 1, 1);
        }

        /// <summary>
        /// 定位至末表
        /// </summary>


        private void btnTOClast_Click(object sender, RibbonControlEventArgs e)
        {
            // The search starts at the last index and moves backward, so a hidden last sheet falls
            // back to the nearest visible sheet before it.
            SelectVisibleSheet(Globals.ThisAddIn.Application.ActiveWorkbook.Sheets.Count, -1);
        }

        /// <summary>
        /// 从第start张表起，按step方向选中第一张可见的表；没有则不变
        /// </summary>
        private void SelectVisibleSheet(int start, int step)
        {
            Workbook wb = Globals.ThisAddIn.Application.ActiveWorkbook;

            // The bounds check keeps i within 1 to Count, so an out-of-range start runs no
            // iterations.
            for (int i = start; i >= 1 && i <= wb.Sheets.Count; i += step)
            {
                if (wb.Sheets[i].Visible == (int)XlSheetVisibility.xlSheetVisible)
                {
                    wb.Sheets[i].Select();
                    return;
                }
            }
        }

        /// <summary>
        /// 创建目录：在最前面插入“目录”表，A列逐行链接到其他各表
        /// </summary>
        private void CreateTOC()
        {
            Workbook wb = Globals.ThisAddIn.Application.ActiveWorkbook;

            foreach (Worksheet wt in wb.Worksheets)
            {
                if (wt.Name == "目录")
                {
                    System.Windows.Forms.MessageBox.Show("目录已存在！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            // Passing the first sheet as Before puts the new sheet at index 1 and shifts every
            // other sheet up by one. The existing sheets then sit at indexes 2 to Count.
            Worksheet toc = wb.Worksheets.Add(wb.Sheets[1]);   //新表成为活动表
            toc.Name = "目录";
            for (int i = 2; i <= wb.Sheets.Count; i++)
            {
                // The sheet at index i is linked from row i − 1 of column A, so index 2 goes to A1
                // and index 3 to A2. The empty address keeps the link inside the workbook. Quoting
                // the name lets names with spaces resolve as 'name'!A1, and the cell shows the
                // sheet name. Hidden sheets are linked as well.
                toc.Hyperlinks.Add(toc.Cells[i - 1, 1], "", "'" + wb.Sheets[i].Name + "'!A1", Missing.Value, wb.Sheets[i].Name);
            }
        }

    }
}
