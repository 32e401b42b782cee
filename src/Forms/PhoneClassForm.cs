using System;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;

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
            Init();
        }

        private void Init()
        {
            //初始化控件状态
            noneClassTextBox.Text = phoneClassDict[0].ToString();
            localClassTextBox.Text = phoneClassDict[1].ToString();
            domesticClassTextBox.Text = phoneClassDict[2].ToString();
            overseasClassTextBox.Text = phoneClassDict[3].ToString();
        }

        private void PhoneClassForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //有一项不是数字时不关闭，也不改动分级
            int phoneClass;
            if (!int.TryParse(noneClassTextBox.Text.Trim(), out phoneClass) || !int.TryParse(localClassTextBox.Text.Trim(), out phoneClass)
                || !int.TryParse(domesticClassTextBox.Text.Trim(), out phoneClass) || !int.TryParse(overseasClassTextBox.Text.Trim(), out phoneClass))
            {
                MessageBox.Show("分级等级必须是数字", "分级等级设置", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
                return;
            }
            phoneClassDict[0] = Convert.ToInt32(noneClassTextBox.Text.Trim());
            phoneClassDict[1] = Convert.ToInt32(localClassTextBox.Text.Trim());
            phoneClassDict[2] = Convert.ToInt32(domesticClassTextBox.Text.Trim());
            phoneClassDict[3] = Convert.ToInt32(overseasClassTextBox.Text.Trim());
        }
    }
}
