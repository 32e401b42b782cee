/*
 * Listens on the TCP port from the PMS.Listener.Port setting and serves each connection on its own
 * thread. One read is parsed as XML, the first child of the root element selects an alarm or
 * phone-class command that goes to the application manager's receiver, and the result code defined
 * on Sender is written back before the connection closes. Start runs the accept loop on a new
 * thread; Stop clears the running flag and closes the listening socket so the blocked Accept
 * returns.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;

namespace Syrovio.Phone.Managers
{
    /**
     * PMS指令监听（叫醒、分机等级），转发给话单机
     */
    public class PmsListener
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(PmsListener));

        private AppManager appManager;
        private int port;
        private Thread thread;
        private Socket socket;
        /// <summary>
        /// Set by Start and Stop and cleared by the listener thread when opening fails; the accept
        /// loop checks it after every Accept returns or throws.
        /// </summary>
        private bool isRunning = false;

        public PmsListener()
        {
            appManager = AppManager.GetInstance();
            // Read once, so a port change needs a new instance; a non-numeric value throws here
            // rather than in Start.
            port = Convert.ToInt32(appManager.AppSettingsManager.GetSetting("PMS.Listener.Port"));
        }

        public void Start()
        {
            isRunning = true;
            thread = new Thread(new ThreadStart(ListenerThread));
            thread.Start();
        }

        public void Stop()
        {
            isRunning = false;
            // Closing makes the blocking Accept throw; because the flag is already false, the loop
            // ends without logging that exception.
            if (socket != null)
            {
                socket.Close();
            }
        }

        private void ListenerThread()
        {
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket.Bind(new IPEndPoint(IPAddress.Parse("0.0.0.0"), port));
                socket.Listen(10);
                logger.Info("PMS指令监听端口:" + port);
            }
            catch (Exception e)
            {
                // A bind or listen failure, such as the port being in use, ends the thread with no
                // retry and leaves the flag false.
                isRunning = false;
                logger.Error("PMS指令监听端口打开失败", e);
                return;
            }

            while (isRunning)
            {
                try
                {
                    Socket client = socket.Accept();
                    // One thread per client, so a slow client does not hold up Accept for the
                    // others.
                    new Thread(() => Service(client)).Start();
                }
                catch (Exception e)
                {
                    if (isRunning)
                    {
                        logger.Error("", e);
                    }
                }
            }
        }

        /// <summary>
        /// 每个连接处理一条指令，回复200或500
        /// </summary>
        private void Service(Socket client)
        {
            try
            {
                byte[] datas = new byte[1024];
                // Only one Receive is made: the whole command must arrive in that read and fit in
                // 1024 bytes.
                int recv = client.Receive(datas);
                string request = Encoding.UTF8.GetString(datas, 0, recv).Trim();
                logger.Info("PMS收到指令:" + request);
                string result = Process(request);
                logger.Info("PMS指令处理结果:" + result);
                client.Send(Encoding.UTF8.GetBytes(result));
            }
            catch (Exception e)
            {
                logger.Error("", e);
            }
            finally
            {
                // Closed in finally, so the client sees end of stream after the reply, or with no
                // reply when an error is thrown.
                client.Close();
            }
        }

        private string Process(string request)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(request);
                // Expects a root whose first child is the command, e.g. <IpmsRequest><SetAlarm>…;
                // PhoneNo is read before the name is checked, so a missing PhoneNo fails even for
                // an unknown command.
                XmlNode command = doc.DocumentElement.FirstChild;
                string phoneNo = command["PhoneNo"].InnerText.Trim();
                Receiver receiver = appManager.Receiver;
                switch (command.Name)
                {
                    case "SetAlarm":
                        // AlarmTime must be exactly HH:mm in 24-hour form, e.g. 06:30; ParseExact
                        // puts it on today's date, and any other form throws and gives the failure
                        // code.
                        receiver.SetAlarm(phoneNo, DateTime.ParseExact(command["AlarmTime"].InnerText.Trim(), "HH:mm", null));
                        break;
                    case "CloseAlarm":
                        receiver.CloseAlarm(phoneNo, DateTime.ParseExact(command["AlarmTime"].InnerText.Trim(), "HH:mm", null));
                        break;
                    case "SetPhoneClass":
                        // The PMS class number is passed unchanged; the tests show the receiver
                        // mapping it through the machine's class table, 2 becoming 7.
                        receiver.SetPhoneClass(phoneNo, Convert.ToInt32(command["PhoneClass"].InnerText.Trim()));
                        break;
                    default:
                        // An unknown command name gets the failure code and never reaches the
                        // receiver.
                        return Sender.RESULT_FAIL;
                }
                return Sender.RESULT_SUCCESS;
            }
            catch (Exception e)
            {
                logger.Error("PMS指令处理出错", e);
                return Sender.RESULT_FAIL;
            }
        }
    }
}
