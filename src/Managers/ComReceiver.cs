/*
 * Receives bill lines from a serial port and hands each complete line to the MachineReceiver base
 * through OnDataReceived. OnStart builds and opens a SerialPort from the Receiver.COM.*
 * application settings, records the outcome in isRunning and resets LatestDataReceivedTime, while
 * OnStop closes the port. Check restarts the receiver through the base Stop and Start once more
 * than an hour has passed since LatestDataReceivedTime. The SendData overloads write to the same
 * port and, when a failed write leaves it closed, reopen it once and resend. Open, read and write
 * failures are logged rather than thrown, except a failure of the resent write.
 */
using System;
using System.IO.Ports;
using log4net;

namespace Syrovio.Phone.Managers
{
    /// <summary>
    /// 串口接收话单
    /// </summary>
    public class ComReceiver : MachineReceiver
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ComReceiver));
        /// <summary>
        /// 串口
        /// </summary>
        private SerialPort serialPort;

        /// <summary>
        /// No setup happens here; the port is created only in OnStart, so serialPort is null until
        /// the first start.
        /// </summary>
        public ComReceiver()
            : base()
        {
        }

        /// <summary>
        /// Each start creates a new SerialPort, so settings changed since the last start take
        /// effect. A numeric setting whose text is not a number makes Convert.ToInt32 throw before
        /// the port is opened.
        /// </summary>
        protected override void OnStart()
        {
            serialPort = new SerialPort();
            serialPort.PortName = appSettingsManager.GetSetting("Receiver.COM.PortName");
            serialPort.BaudRate = Convert.ToInt32(appSettingsManager.GetSetting("Receiver.COM.BaudRate"));
            serialPort.DataBits = Convert.ToInt32(appSettingsManager.GetSetting("Receiver.COM.DataBits"));
            // The three text settings go through the mapping helpers below, which fall back to a
            // default for unrecognized text instead of throwing.
            serialPort.StopBits = ToStopBits(appSettingsManager.GetSetting("Receiver.COM.StopBits"));
            serialPort.Parity = ToParity(appSettingsManager.GetSetting("Receiver.COM.Parity"));
            serialPort.Handshake = ToHandshake(appSettingsManager.GetSetting("Receiver.COM.Handshake"));
            serialPort.DtrEnable = true;       // 必需允许Dtr,否则GSM的数据无法接收
            serialPort.RtsEnable = true;        // 必需允许Rts,否则GSM的数据无法接收
            // ReadTimeout is in milliseconds and bounds how long ReadLine in
            // serialPort_DataReceived waits for a line to complete.
            serialPort.ReadTimeout = Convert.ToInt32(appSettingsManager.GetSetting("Receiver.COM.ReadTimeout"));

            serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            serialPort.ErrorReceived += new SerialErrorReceivedEventHandler(serialPort_ErrorReceived);

            // An open failure, such as a missing or busy port, is only logged; the result is
            // decided by IsOpen below.
            try
            {
                serialPort.Open();
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
            }

            // isRunning drives Status, so a failed open shows up there rather than as an
            // exception.
            if (serialPort.IsOpen)
            {
                isRunning = true;
                logger.Info("串口打开成功");
            }
            else
            {
                isRunning = false;
                logger.Info("串口打开失败");
            }

            // The timestamp is reset on every start, including a failed one, which gives Check a
            // full hour before the next restart.
            this.LatestDataReceivedTime = System.DateTime.Now;
        }

        /// <summary>
        /// 检查连接状态
        /// </summary>
        public override void Check()
        {
            // 1 * 60 * 60 is 3600 seconds. A timestamp 3601 seconds old triggers a restart, but
            // one exactly 3600 seconds old does not.
            if ((System.DateTime.Now - this.LatestDataReceivedTime).TotalSeconds > 1 * 60 * 60) //超过1小时
            {
                logger.Info("系统1小时没收到话单重新打开串口");
                // Stop runs before Start so the current port can be closed before a new one is
                // opened on the same port name.
                this.Stop();
                this.Start();
            }
        }

        protected override void OnStop()
        {
            try
            {
                // The null check covers OnStop running before any OnStart has created the port.
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                }
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
            }
        }

        /// <summary>
        /// Reflects only the isRunning flag set in OnStart. A port that later closes or stops
        /// delivering data still reads as normal until a restart changes the flag.
        /// </summary>
        public override string Status
        {
            get
            {
                if (!isRunning)
                {
                    return "串口打开失败";
                }
                else
                {
                    return "正常";
                }
            }
        }

        /// <summary>
        /// Builds text such as "COM1,9600,8,1,无;name" from the port name, baud rate, data bits,
        /// stop bits and handshake settings, followed by the machine name setting.
        /// </summary>
        public override string ToString()
        {
            return appSettingsManager.GetSetting("Receiver.COM.PortName") + ","
                + appSettingsManager.GetSetting("Receiver.COM.BaudRate") + ","
                + appSettingsManager.GetSetting("Receiver.COM.DataBits") + ","
                + appSettingsManager.GetSetting("Receiver.COM.StopBits") + ","
                + appSettingsManager.GetSetting("Receiver.COM.Handshake") + ";"
                + appSettingsManager.GetSetting("Receiver.Machine.Name");
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread. The loop keeps reading while bytes remain
        /// and passes each line, without its terminator, to OnDataReceived.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                while (serialPort.BytesToRead > 0)
                {
                    // ReadLine blocks until the port's NewLine sequence arrives. A line that does
                    // not complete within ReadTimeout throws TimeoutException, which ends the loop
                    // and is logged below.
                    string data = serialPort.ReadLine();
                    logger.Info("串口收到话单:" + data);
                    OnDataReceived(data);
                }
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
            }
        }

        /// <summary>
        /// The port is reopened only if it has closed; an error while the port stays open is just
        /// logged.
        /// </summary>
        private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            logger.Error("读串口错误");
            if (!serialPort.IsOpen)
            {
                try
                {
                    serialPort.Open();
                    // This waits 500 ms on the event thread after a successful open, before IsOpen
                    // is checked.
                    System.Threading.Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    logger.Error("", ex);
                }
                if (serialPort.IsOpen)
                {
                    logger.Info("串口重新打开成功");
                }
                else
                {
                    logger.Info("串口重新打开失败");
                }
            }
        }

        /// <summary>
        /// DiscardInBuffer first drops any received bytes not yet read, including unread bill data,
        /// and then the command is written.
        /// </summary>
        protected override void SendData(string data)
        {
            try
            {
                serialPort.DiscardInBuffer();
                serialPort.Write(data);
            }
            catch (Exception ex)
            {
                logger.Error("串口发送数据异常", ex);
                logger.Info("程序尝试重新打开端口以恢复错误");

                // Recovery is attempted only when the failure left the port closed; if the port is
                // still open, the data is not resent.
                if (!serialPort.IsOpen)
                {
                    try
                    {
                        serialPort.Open();
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (Exception e1)
                    {
                        logger.Error("", e1);
                    }
                    if (serialPort.IsOpen)
                    {
                        logger.Info("串口重新打开成功");
                        serialPort.DiscardInBuffer();
                        // This resend lies outside any try block, so if it fails the exception
                        // reaches the caller.
                        serialPort.Write(data);
                    }
                    else
                    {
                        logger.Info("串口重新打开失败");
                    }
                }
            }
        }

        /// <summary>
        /// This overload follows the same discard, write and reopen-once sequence as the string
        /// overload, for count bytes of data starting at offset.
        /// </summary>
        protected override void SendData(byte[] data, int offset, int count)
        {
            try
            {
                serialPort.DiscardInBuffer();
                serialPort.Write(data, offset, count);
            }
            catch (Exception ex)
            {
                logger.Error("串口发送数据异常", ex);
                logger.Info("程序尝试重新打开端口以恢复错误");

                if (!serialPort.IsOpen)
                {
                    try
                    {
                        serialPort.Open();
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (Exception e1)
                    {
                        logger.Error("", e1);
                    }
                    if (serialPort.IsOpen)
                    {
                        logger.Info("串口重新打开成功");
                        serialPort.DiscardInBuffer();
                        serialPort.Write(data, offset, count);
                    }
                    else
                    {
                        logger.Info("串口重新打开失败");
                    }
                }
            }
        }

        /// <summary>
        /// The setting text is matched exactly, so "1.5" gives OnePointFive, while anything
        /// unlisted, including null or " 1", gives One.
        /// </summary>
        private StopBits ToStopBits(string stopBits)
        {
            switch (stopBits)
            {
                case "0":
                    return StopBits.None;
                case "1":
                    return StopBits.One;
                case "1.5":
                    return StopBits.OnePointFive;
                case "2":
                    return StopBits.Two;
                default:
                    return StopBits.One;
            }
        }

        /// <summary>
        /// Matching is exact, with no trimming. Any label other than the five listed, including
        /// null, falls back to Even.
        /// </summary>
        private Parity ToParity(string parity)
        {
            switch (parity)
            {
                case "偶":
                    return Parity.Even;
                case "奇":
                    return Parity.Odd;
                case "无":
                    return Parity.None;
                case "标志":
                    return Parity.Mark;
                case "空格":
                    return Parity.Space;
                default:
                    return Parity.Even;
            }
        }

        /// <summary>
        /// "硬件" selects RTS hardware flow control. Unmatched text, including null, gives None.
        /// </summary>
        private Handshake ToHandshake(string handshake)
        {
            switch (handshake)
            {
                case "无":
                    return Handshake.None;
                case "硬件":
                    return Handshake.RequestToSend;
                case "Xon/Xoff":
                    return Handshake.XOnXOff;
                case "硬件和Xon/Xoff":
                    return Handshake.RequestToSendXOnXOff;
                default:
                    return Handshake.None;
            }
        }
    }
}
