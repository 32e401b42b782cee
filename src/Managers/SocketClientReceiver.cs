/*
 * TCP client transport for MachineReceiver. It connects to the IP and port from settings on start,
 * reads on a dedicated thread, hands each received chunk to OnDataReceived, and writes commands
 * back over the same socket. A failed connect, a connection closed by the server or a read error
 * clears isRunning. Status then reports the failure, and Check restarts the receiver.
 */
using System;
using System.Text;
using System.Collections.Concurrent;
using System.IO;
using log4net;
using System.Threading;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;
using Syrovio.Phone.Utils;
using System.Net.Sockets;
using System.Net;

namespace Syrovio.Phone.Managers
{
    public class SocketClientReceiver : MachineReceiver
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SocketClientReceiver));

        private Thread thread;
        private Socket socket;
        private string ip;
        private int port;

        public SocketClientReceiver()
            : base()
        {
            ip = appSettingsManager.GetSetting("Receiver.SocketClient.IP");
            port = Convert.ToInt32(appSettingsManager.GetSetting("Receiver.SocketClient.Port"));
        }

        protected override void OnStart()
        {
            // A connect failure resets this to false, so Status shows the failure and the next
            // Check retries.
            isRunning = true;
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
                socket.Connect(ipEndPoint);
                thread = new Thread(new ThreadStart(ReceiverThread));
                thread.Start();
            }
            catch(Exception)
            {
                isRunning = false;
            }
        }

        protected override void OnStop()
        {
            if (socket != null)
            {
                socket.Close();
            }
        }

        public override string Status
        {
            get
            {
                if (!isRunning)
                {
                    return "连接服务器失败";
                }
                return "正常";
            }
        }

        public override string ToString()
        {
            return "SocketClient:" +
                appSettingsManager.GetSetting("Receiver.SocketClient.IP") + "," +
                appSettingsManager.GetSetting("Receiver.SocketClient.Port") + "," +
                appSettingsManager.GetSetting("Receiver.Machine.Name");
        }

        private void ReceiverThread()
        {
            while (isRunning)
            {
                try
                {
                    // Each Receive returns whatever bytes have arrived, up to 1024. A record split
                    // across reads, or several records in one read, reach OnDataReceived exactly
                    // as received.
                    byte[] s = new byte[1024];
                    int length = socket.Receive(s, s.Length, SocketFlags.None);
                    // Zero bytes means the server closed the connection.
                    if (length == 0)
                    {
                        isRunning = false;
                        break;
                    }
                    string data = Encoding.UTF8.GetString(s, 0, length).Trim();
                    logger.Info("SocketClient收到话单:" + data);
                    // The untrimmed text is passed on because ProcessData trims it itself. Only
                    // the log line uses the trimmed copy.
                    OnDataReceived(Encoding.UTF8.GetString(s, 0, length));
                }
                catch (ThreadAbortException) 
                { }
                catch(Exception ex)
                {
                    logger.Error("", ex);
                    // Any other error, including the socket being closed by OnStop, ends the loop
                    // and marks the receiver stopped.
                    isRunning = false;
                    break;
                }    
            }
        }

        protected override void SendData(string data)
        {
            // Commands are UTF-8 encoded, which for ASCII text gives one byte per character.
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            SendData(bytes, 0, bytes.Length);
        }

        protected override void SendData(byte[] data, int offset, int count)
        {
            try
            {
                // Send failures are only logged and do not change isRunning.
                socket.Send(data, offset, count, SocketFlags.None);
            }
            catch (Exception ex)
            {
                logger.Error("SocketClient发送数据异常", ex);
            }
        }


    }
}
