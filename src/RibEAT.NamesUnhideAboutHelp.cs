/*
 * Ribbon handlers act on the active workbook of the host Excel application. Two handlers delete
 * defined names: one deletes only names whose reference contains a #REF! error, the other deletes
 * every name. A third makes every hidden worksheet visible. The rest show a modal about box and
 * open a help page, and message boxes report the outcome.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace EAT
{
    public partial class RibEAT : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public RibEAT()
            : base(Globals.Factory.GetRibbonFactory())
        {
            // Builds the ribbon's controls; the handlers below only receive events after this has
            // run.
            InitializeComponent();
        }

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void cgNamecbDel_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // An empty Names collection is reported up front, so the "no error names" message
            // below means names exist but none are broken.
            if (Globals.ThisAddIn.Application.ActiveWorkbook.Names.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("没有发现名称！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                Int32 delCount = 0;                
                foreach (Excel.Name name in Globals.ThisAddIn.Application.ActiveWorkbook.Names)
                {
                    string refersTo=name.RefersTo;
                    // A name is deleted only when "#REF!" appears after the first character of its
                    // formula; Excel's RefersTo text starts with "=", so a broken reference such
                    // as "=#REF!$A$1" matches at index 1.
                    if (refersTo.IndexOf("#REF!", 0, refersTo.Length) > 0)
                    {
                        delCount = delCount + 1;
                        name.Delete();
                    }                                                              
                }
                // The count only chooses the message; for example, two deleted names and five
                // deleted names both give the same success text.
                if (delCount>0)
                {
                    System.Windows.Forms.MessageBox.Show("错误名称删除成功！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("没有发现错误名称！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void cgNamecbDelAll_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.Application.ActiveWorkbook.Names.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("没有发现名称！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                foreach (Excel.Name name in Globals.ThisAddIn.Application.ActiveWorkbook.Names)
                {
                    name.Delete();                   
                }
                System.Windows.Forms.MessageBox.Show("所有名称删除成功！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void grSheet_DialogLauncherClick(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {

        }

        private void btnSheetUnhide_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            Boolean isHidden = false;
            foreach (Excel.Worksheet ws in Globals.ThisAddIn.Application.ActiveWorkbook.Worksheets)
            {
                // Any state other than visible counts, so both hidden and very hidden sheets are
                // made visible.
                if (ws.Visible != Excel.XlSheetVisibility.xlSheetVisible)
                {
                    ws.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                    isHidden = true;
                }
            }
            // A message appears only when nothing was unhidden; unhiding at least one sheet ends
            // silently.
            if (!isHidden)
            {
                System.Windows.Forms.MessageBox.Show("没有发现隐藏工作表！", "Excel分析师", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void btnAbout_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            AboutBoxEAT aboutBox = new AboutBoxEAT();
            // Modal, so the ribbon handler returns only after the box is closed.
            aboutBox.ShowDialog();
        }

        private void btnHelp_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // The address is handed to the system's default handler.
            System.Diagnostics.Process.Start("http://www.addin-help.example/?page_id=316");
        }

    }
}
