/*
 * Starts the desktop client: a login dialog gates startup, then the shared AppManager runs for the
 * main window's lifetime.
 */
using System;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using Syrovio.Phone.Forms;
using Syrovio.Phone.Managers;

namespace Syrovio.Phone
{
    static class Program
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Loads log4net settings from the application config before anything logs.
            XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (new LoginForm().ShowDialog() != DialogResult.OK)
            {
                return;
            }
            logger.Info("用户登录:" + AppManager.GetInstance().Username);

            AppManager.GetInstance().Start();
            Application.Run(new MainForm());
            // Reached only once Application.Run returns after the main form closes.
            AppManager.GetInstance().Stop();
        }
    }
}
