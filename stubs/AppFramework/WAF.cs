// 替身：外部程序框架的授权（会员）服务。这里没有授权服务器：永远是未付费、未登录，
// 登录请求一律被拒绝；没有任何设置、文件或调用能改变这个结果。
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syromex.AppFramework.Foundation
{
    public static class WAF
    {
        /// <summary>
        /// 会员状态改变时触发（这里状态从不改变）
        /// </summary>
        public static event EventHandler MemberStatusChanged;

        /// <summary>
        /// 是否已登录会员账号：永远否
        /// </summary>
        public static bool HasLogon
        {
            get { return false; }
        }

        /// <summary>
        /// 是否已付费授权：永远否
        /// </summary>
        public static bool IsAuthorized
        {
            get { return false; }
        }

        /// <summary>
        /// 用账号登录：授权服务器不存在，永远拒绝
        /// </summary>
        public static bool Logon(string email, string password)
        {
            return false;
        }

        /// <summary>
        /// 会员登录窗口：输入账号密码后交给 Logon，失败时提示；返回是否登录成功（永远否）
        /// </summary>
        public static bool ShowLogonForm(IWin32Window owner)
        {
            using (Form form = new Form())
            {
                TextBox email = new TextBox();
                TextBox password = new TextBox();
                Button ok = new Button();
                Button cancel = new Button();
                email.SetBounds(12, 12, 260, 22);
                password.SetBounds(12, 42, 260, 22);
                password.UseSystemPasswordChar = true;
                ok.Text = "OK";
                ok.SetBounds(116, 76, 75, 26);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(197, 76, 75, 26);
                ok.Click += delegate
                {
                    if (Logon(email.Text, password.Text))
                        form.DialogResult = DialogResult.OK;
                    else
                        MessageBox.Show(form, "Sign-in refused.", form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                };
                form.Text = "Sign in";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(284, 112);
                form.Controls.AddRange(new Control[] { email, password, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK && HasLogon;
            }
        }
    }
}
