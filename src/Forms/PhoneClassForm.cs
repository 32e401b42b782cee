/*
 * Shows four phone class values for editing and writes them back into the caller's dictionary when
 * the form closes. The constructor fills the boxes from that dictionary. The closing handler
 * either blocks the close or overwrites all four entries, so the caller sees the edits in the
 * object it passed in.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using Syrovio.Phone.Managers;

namespace Syrovio.Phone.Forms
{
    /**
     * 分机权限分级
     */
    public partial class PhoneClassForm : Form
    {
        private Dictionary<int, int> phoneClassDict;

        public PhoneClassForm(Dictionary<int, int> phoneClassDict)
        {
            InitializeComponent();
            this.phoneClassDict = phoneClassDict;
            // Init must follow InitializeComponent because it writes into the text boxes. It
            // indexes the four Machine keys directly, so a dictionary missing any of them throws
            // KeyNotFoundException here.
            Init();
        }

        private void Init()
        {
            //初始化控件状态
            noneClassTextBox.Text = phoneClassDict[Machine.PHONE_CLASS_NONE].ToString();
            localClassTextBox.Text = phoneClassDict[Machine.PHONE_CLASS_LOCAL].ToString();
            domesticClassTextBox.Text = phoneClassDict[Machine.PHONE_CLASS_DOMESTIC].ToString();
            overseasClassTextBox.Text = phoneClassDict[Machine.PHONE_CLASS_OVERSEAS].ToString();
        }

        private void PhoneClassForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //有一项不是数字时不关闭，也不改动分级
            int phoneClass;
            // Every box is trimmed first, so " 2 " is accepted and stored as 2. "2a" or an empty
            // box cancels the close and leaves the dictionary unchanged.
            if (!int.TryParse(noneClassTextBox.Text.Trim(), out phoneClass) || !int.TryParse(localClassTextBox.Text.Trim(), out phoneClass)
                || !int.TryParse(domesticClassTextBox.Text.Trim(), out phoneClass) || !int.TryParse(overseasClassTextBox.Text.Trim(), out phoneClass))
            {
                MessageBox.Show("分级等级必须是数字", "分级等级设置", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
                return;
            }
            phoneClassDict[Machine.PHONE_CLASS_NONE] = Convert.ToInt32(noneClassTextBox.Text.Trim());
            phoneClassDict[Machine.PHONE_CLASS_LOCAL] = Convert.ToInt32(localClassTextBox.Text.Trim());
            phoneClassDict[Machine.PHONE_CLASS_DOMESTIC] = Convert.ToInt32(domesticClassTextBox.Text.Trim());
            phoneClassDict[Machine.PHONE_CLASS_OVERSEAS] = Convert.ToInt32(overseasClassTextBox.Text.Trim());
        }
    }
}
