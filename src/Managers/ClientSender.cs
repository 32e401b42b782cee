/*
 * Sends phone bills to a PMS client over one TCP connection and turns each reply into a result
 * code. The constructor reads the IP and port from app settings, and OnStart opens the connection.
 * Send writes one XML request per bill and reads one reply on the same socket, and OnStop closes
 * it. Failures are recorded in the inherited isRunning and isSendError flags, which Status turns
 * into a message.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using log4net;
using Syrovio.Phone.Models;
using Syrovio.Phone.Utils;

namespace Syrovio.Phone.Managers
{
    /**
     * 客户端通信
     */
    public class ClientSender : Sender
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ClientSender));

        //内部变量
        private Socket socket;

        //连接设置
        private String ip;
        private int port;

        /**
         * 构造函数
         */
        public ClientSender() : base()
        {
            InitSetting();
        }

        /**
         * 初始化设置
         */
        private void InitSetting()
        {
            ip = appSettingsManager.GetSetting("PMS.Sender.Client.IP");
            // Read once at construction, so a changed setting takes effect only for a newly
            // created ClientSender.
            port = Convert.ToInt32(appSettingsManager.GetSetting("PMS.Sender.Client.Port"));
        }

        protected override void OnStart()
        {
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint localEP = new IPEndPoint(IPAddress.Parse(ip), port);
                socket.Connect(localEP);
            }
            catch (Exception e)
            {
                // A failed connect clears isRunning so Status reports the client as unreachable.
                // The socket field may still be set, and OnStop closes it.
                this.isRunning = false;
                logger.Error("", e);
            }
        }

        protected override void OnStop()
        {
            if (socket != null) socket.Close();
        }

        protected override String Send(PhoneBill phoneBill)
        {
            try
            {
                Byte[] bytes = Encoding.UTF8.GetBytes(GetClientSendData(phoneBill));
                socket.Send(bytes, bytes.Length, SocketFlags.None);
                logger.Info("客户端方式发送: " + phoneBill.ToString());

                byte[] result = new byte[1024];
                // One Receive call of up to 1024 bytes is taken as the reply. It is decoded from
                // only the receiveLength bytes actually read, then trimmed.
                int receiveLength = socket.Receive(result, result.Length, SocketFlags.None);

                String resultString = Encoding.UTF8.GetString(result, 0, receiveLength).Trim();
                logger.Info("客户端方式发送结果: " + resultString);

                //连接正常
                this.isSendError = false;
                //判断反回结果
                if (resultString.IndexOf(RESULT_SUCCESS) != -1)
                {
                    return RESULT_SUCCESS;
                }
                else if (resultString.IndexOf(RESULT_FAIL) != -1)
                {
                    return RESULT_FAIL;
                }
            }
            catch (Exception e)
            {
                this.isSendError = true;
                logger.Error("", e);
            }

            return "";
        }

        public override String Status
        {
            get
            {
                // A connection failure takes precedence over a send error, and a later successful
                // round trip clears isSendError back to normal.
                if (!this.isRunning)
                {
                    return "连接不上PMS客户端";
                }
                else if (this.isSendError)
                {
                    return "话单发送失败";
                }

                return "正常";
            }
        }

        public override String ToString()
        {
            return "客户端";
        }

        /**
         * 发送到客户端的数据
         */
        private String GetClientSendData(PhoneBill phoneBill)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<IpmsRequest><PhoneBill>");
            builder.Append("<AccountType>").Append(this.accountType).Append("</AccountType>");
            builder.Append("<ID>").Append(phoneBill.ID).Append("</ID>");
            builder.Append("<CallDateTime>").Append(Util.ConvertToUnixEpoch(phoneBill.CallStartTime)).Append("</CallDateTime>");
            builder.Append("<CallTimeSpan>").Append(phoneBill.CallTimeSpan).Append("</CallTimeSpan>");
            builder.Append("<CallNumber>").Append(phoneBill.CallNumber).Append("</CallNumber>");
            builder.Append("<CalledNumber>").Append(phoneBill.CalledNumber).Append("</CalledNumber>");
            builder.Append("<Money>").Append(phoneBill.Money).Append("</Money>");
            // The call type is the rate's code when the bill has a rate, otherwise the called
            // area; both are trimmed.
            builder.Append("<CallTypeName>").Append(phoneBill.PhoneRate != null ? phoneBill.PhoneRate.Code.Trim() : phoneBill.CalledArea.Trim()).Append("</CallTypeName>");
            builder.Append("</PhoneBill></IpmsRequest>");
            return builder.ToString();
        }
    }
}
