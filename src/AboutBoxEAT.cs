using System.Reflection;
using System.Windows.Forms;

namespace EAT
{
    /// <summary>
    /// 关于对话框：显示产品、版本、版权、公司和说明
    /// </summary>
    public class AboutBoxEAT : Form
    {
        public AboutBoxEAT()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            foreach (string text in new[] {
                assembly.GetCustomAttribute<AssemblyProductAttribute>().Product,
                "版本 " + assembly.GetName().Version,
                assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright,
                assembly.GetCustomAttribute<AssemblyCompanyAttribute>().Company,
                assembly.GetCustomAttribute<AssemblyDescriptionAttribute>().Description })
            {
                panel.Controls.Add(new Label { Text = text, AutoSize = true });
            }
            Button okButton = new Button { Text = "确定", DialogResult = DialogResult.OK };
            panel.Controls.Add(okButton);
            this.Controls.Add(panel);
            // The button's DialogResult closes a modal showing when it is pressed, and
            // AcceptButton makes Enter do the same.
            this.AcceptButton = okButton;
            this.Text = "关于 " + assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(360, 220);
        }
    }
}
