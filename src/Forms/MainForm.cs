/*
 * Shows the receiver and sender status and today's bills. It fills them once on construction, then
 * on every timer tick asks the application manager to check its components before refreshing. The
 * menu opens the software definition dialog, or loads the machine definition file, lets a dialog
 * edit its class dictionary and writes the file back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net;
using Syrovio.Phone.Managers;
using Syrovio.Phone.Models;
using Syrovio.Phone.Utils;

namespace Syrovio.Phone.Forms
{
    /**
     * 主窗口：接收、发送状态及最新话单
     */
    public partial class MainForm : Form
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MainForm));

        private AppManager appManager;

        public MainForm()
        {
            InitializeComponent();
            appManager = AppManager.GetInstance();
            usernameLabel.Text = appManager.Username;
            // Filled before the timer starts so the window is not empty until the first tick.
            RefreshStatus();
            timer.Start();
        }

        /// <summary>
        /// 刷新状态及最新话单
        /// </summary>
        private void RefreshStatus()
        {
            receiverLabel.Text = appManager.Receiver + "  " + appManager.Receiver.Status;
            senderLabel.Text = appManager.Sender + "  " + appManager.Sender.Status;
            // Cleared and rebuilt on each refresh, so the grid holds only what FindLatest returns
            // for midnight today up to now.
            phoneBillGridView.Rows.Clear();
            foreach (PhoneBill phoneBill in appManager.PhoneBillService.FindLatest(DateTime.Today, DateTime.Now))
            {
                phoneBillGridView.Rows.Add(phoneBill.CallNumber, phoneBill.CalledNumber, phoneBill.CalledArea,
                    phoneBill.CallStartTime.ToString("yyyy-MM-dd HH:mm:ss"), Util.FormatTimeSpan(phoneBill.CallTimeSpan), phoneBill.Money);
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                appManager.Check();
                RefreshStatus();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed so one failing check does not stop later
                // ticks.
                logger.Error("", ex);
            }
        }

        private void softwareMenuItem_Click(object sender, EventArgs e)
        {
            new SoftwareForm().ShowDialog(this);
        }

        private void phoneClassMenuItem_Click(object sender, EventArgs e)
        {
            // Path is the data directory, then the Machines folder, then the file named by the
            // Receiver.Machine.File setting.
            string fileName = Path.Combine(Util.GetDataDirectory(), "Machines", appManager.AppSettingsManager.GetSetting("Receiver.Machine.File"));
            try
            {
                Machine machine = MachineManager.LoadMachine(fileName);
                new PhoneClassForm(machine.PhoneClassDict).ShowDialog(this);
                // Stored after the dialog closes whatever result it returns; a failure to load,
                // show or store is shown as a warning.
                MachineManager.StoreMachine(fileName, machine);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "分级等级设置", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
