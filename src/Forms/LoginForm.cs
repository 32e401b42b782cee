/*
 * Checks the typed credentials with the user service; on success it stores the trimmed username on
 * the shared application manager and closes the dialog with OK, otherwise it warns and stays open.
 */
using System;
using System.Windows.Forms;
using Syrovio.Phone.Managers;

namespace Syrovio.Phone.Forms
{
    /**
     * 用户登录
     */
    public partial class LoginForm : Form
    {
        public LoginForm()
        {
            InitializeComponent();
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            AppManager appManager = AppManager.GetInstance();
            string username = usernameTextBox.Text.Trim();
            // Only the username is trimmed; the password goes through exactly as typed.
            if (appManager.UserService.AuthorizeUser(username, passwordTextBox.Text))
            {
                appManager.Username = username;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("用户名或密码错误", "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
