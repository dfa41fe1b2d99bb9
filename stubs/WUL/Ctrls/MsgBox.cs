// 替身：外部界面库 WUL.Ctrls 的消息框。用普通 MessageBox 显示；自定义按钮文字不显示（用标准按钮）。
using System;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public static class MsgBox
    {
        public static DialogResult ShowWarn(string text)
        {
            return Show(text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowInfo(string text)
        {
            return Show(text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, "", buttons, icon);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon,
            string button1Text, string button2Text, string button3Text)
        {
            return Show(text, buttons, icon, MessageBoxDefaultButton.Button1, button1Text, button2Text, button3Text, 0);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton,
            string button1Text, string button2Text, string button3Text, int id)
        {
            return MessageBox.Show(text, "", buttons, icon, defaultButton);
        }
    }
}
