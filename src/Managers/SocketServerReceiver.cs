/*
 * Listens for TCP connections on every IPv4 interface at the configured port and passes each chunk
 * of text a connected device sends to OnDataReceived. OnStart starts a listener thread that binds,
 * then accepts connections in a loop and starts one Service thread per socket. Each socket is also
 * kept in clients, under a lock, so OnStop can close them all. The client field holds the most
 * recently accepted socket, and SendData writes only to that one. A bind failure clears isRunning,
 * which Status reports as the port failing to open.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using log4net;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;

namespace Syrovio.Phone.Managers
{
    public class SocketServerReceiver : MachineReceiver
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SocketServerReceiver));

        Thread thread;
        Socket socket;
        Socket client;
        /// <summary>
        /// Shared by the listener thread, every Service thread and OnStop, so each access takes
        /// lock(clients).
        /// </summary>
        List<Socket> clients;

        public SocketServerReceiver()
        {
            clients = new List<Socket>();
        }

        protected override void OnStart()
        {
            thread = new Thread(new ThreadStart(ListenerThread));
            thread.Start();
        }

        protected override void OnStop()
        {
            // Closing the listening socket makes a blocked Accept throw, and closing each client
            // unblocks its Receive the same way.
            if (socket != null)
            {
                socket.Close();
            }
            lock (clients)
            {
                foreach (Socket c in clients)
                {
                    c.Close();
                }
            }
        }

        public override string Status
        {
            get
            {
                if (!isRunning)
                {
                    return "端口打开失败";
                }
                return "正常";
            }
        }

        public override string ToString()
        {
            return "SocketServer:" + appSettingsManager.GetSetting("Receiver.SocketServer.Port")
                + "," + appSettingsManager.GetSetting("Receiver.Machine.Name");
        }

        private void ListenerThread()
        {
            string ipAddressStr = "0.0.0.0";
            // Parsed before the try below, so a non-numeric port setting throws on the listener
            // thread and isRunning is left as it was.
            int port = Convert.ToInt32(appSettingsManager.GetSetting("Receiver.SocketServer.Port"));
            IPAddress ipAddress = IPAddress.Parse(ipAddressStr);
            IPEndPoint ipEndPoint = new IPEndPoint(ipAddress, port);

            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                socket.Bind(ipEndPoint);
                // Up to 10 connections may wait in the queue before Accept takes them.
                socket.Listen(10);
            }
            catch (Exception e)
            {
                logger.Error("SocketServer端口打开失败:" + port, e);
                isRunning = false;
                return;
            }
            
            while (isRunning)
            {
                try
                {
                    client = socket.Accept();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    
                    Thread thread = new Thread(new ParameterizedThreadStart(Service));
                    thread.Start(client);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception e)
                {
                    logger.Error("", e);

                    if (client != null)
                    {
                        client.Close();
                    }
                }
            }
        }

        private void Service(object state)
        {
            Socket curClient = (Socket)state;
            // Each Receive yields up to 1024 bytes, and each call's bytes are decoded and
            // forwarded as one record. Data that arrives split over two reads, or merged into one
            // read, is passed on exactly as it arrived.
            byte[] datas = new byte[1024];

            while (isRunning)
            {
                try
                {
                    int recv = curClient.Receive(datas);
                    string dataLine = Encoding.UTF8.GetString(datas, 0, recv).Trim();
                    // Zero bytes means the peer closed the connection, which ends this socket's
                    // loop.
                    if (recv == 0)
                    {
                        break;
                    }
                    logger.Info("SocketServer收到话单:" + dataLine);
                    OnDataReceived(dataLine);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception e)
                {
                    logger.Error("", e);
                    break;
                }
            }
            curClient.Close();
            lock (clients)
            {
                clients.Remove(curClient);
            }
        }

        protected override void SendData(string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            SendData(bytes, 0, bytes.Length);
        }

        protected override void SendData(byte[] data, int offset, int count)
        {
            try
            {
                // Writes to the client field, the latest connection accepted. Before any
                // connection exists that field is null, and the resulting exception is only
                // logged.
                client.Send(data, offset, count, SocketFlags.None);
            }
            catch (Exception ex)
            {
                logger.Error("SocketServer发送数据异常", ex);
            }
        }
    }
}
