/*
 * Turns call-record text from a telephone switch into stored PhoneBill records and sends control
 * commands back, following a Machine layout loaded from a file named in settings. Subclasses
 * supply the transport by overriding SendData and pass each received chunk to OnDataReceived. That
 * method answers the switch's poll and queues the text for a background task. The task cuts
 * fixed-position fields, builds a bill and stores it through PhoneBillService. Start and Stop wrap
 * the subclass hooks with the start and stop send-bill commands. Alarm and phone-class commands
 * fill placeholders into either a character template or a hex byte list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.IO;
using log4net;
using System.Threading;
using System.Threading.Tasks;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;
using Syrovio.Phone.Utils;
using System.Text.RegularExpressions;

namespace Syrovio.Phone.Managers
{
    public class MachineReceiver:Receiver
    {
        /// <summary>
        /// Updated on every OnDataReceived call, even for empty data, so it reflects the last
        /// contact from the switch.
        /// </summary>
        public DateTime LatestDataReceivedTime;
        /// <summary>
        /// When true, received text goes to TestQueue for another consumer to take, instead of
        /// being parsed and stored.
        /// </summary>
        public bool IsTest = false;
        public BlockingCollection<string> TestQueue;
        /// <summary>
        /// Producer-consumer hand-off between the receiving thread and processDataTask. Add and
        /// Take are thread-safe.
        /// </summary>
        private BlockingCollection<string> Queue;
        private Task processDataTask;
        protected Machine machine;
        private static readonly ILog logger = LogManager.GetLogger(typeof(MachineReceiver));

        public MachineReceiver()
            : base()
        {
            TestQueue = new BlockingCollection<string>();
            Queue = new BlockingCollection<string>();
            // Single consumer loop, started in the constructor and never ended. Take blocks while
            // the queue is empty, and each parse failure is logged so one bad record does not stop
            // later ones.
            processDataTask = new Task(() => {
                while (true)
                {
                    string data = Queue.Take();
                    try
                    {
                        ProcessData(data);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("话单处理出错", ex);
                    }
                }
            });
            processDataTask.Start();
            // Start and every command method read machine's fields. The path is
            // DataDirectory/Machines/ followed by the Receiver.Machine.File setting.
            machine = MachineManager.LoadMachine(Path.Combine(Util.GetDataDirectory(), "Machines", appSettingsManager.GetSetting("Receiver.Machine.File")));
        }

        public override void Start()
        {
            // isRunning is set before OnStart so a subclass hook can clear it on failure, as the
            // socket client does. The start command is sent only after the hook has opened the
            // transport.
            isRunning = true;
            OnStart();
            StartSendBill();
        }

        protected virtual void OnStart()
        {
            
        }

        public override void Check()
        {
            // Restarts only when a hook or receive loop has cleared isRunning. Stop sends the stop
            // command and closes the transport before Start reopens it.
            if (!isRunning)
            {
                Stop();
                Start();
            }
        }

        public override void Stop()
        {
            // The stop command is sent while the transport is still open, before OnStop closes it.
            StopSendBill();
            isRunning = false; 
            OnStop(); 
        }

        protected virtual void OnStop()
        {
            
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="data">机器接收到的数据</param>
        protected void OnDataReceived(string data)
        {
            try
            {
                // The reply goes out before anything else because the switch polls whether the
                // computer is online. Exceptions are logged and swallowed so the subclass's
                // receive loop keeps going.
                ReplySendBill();
                LatestDataReceivedTime = DateTime.Now;
                if (data.Length > 0)
                {
                    if (IsTest)
                    {
                        TestQueue.Add(data);
                    }
                    else
                    {
                        Queue.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
            }
        }

        /// <summary>
        /// 开始启动话单
        /// </summary>
        private void StartSendBill()
        {
            string command = machine.StartSendBillCommand;
            // A missing or empty command means this machine needs none, so nothing is sent.
            if (command == null || command.Length == 0)
            {
                return;
            }
            // Character mode sends the text as is. Hex mode splits on single spaces, drops each
            // token's two-character prefix (such as 0x) and parses the rest as base 16. It then
            // sends one byte at a time, pausing CommandHexSendInterval milliseconds between bytes.
            // Any other send type sends nothing.
            if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_CHAR)
            {
                SendData(command);
            }
            else if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_HEX)
            {
                string[] s = command.Split(' ');
                byte[] bytes = new byte[s.Length];
                for (int i = 0; i < s.Length; i++)
                {
                    bytes[i] = Convert.ToByte(s[i].Trim().Substring(2), 16);
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    SendData(bytes, i, 1);
                    try
                    {
                        Thread.Sleep(machine.CommandHexSendInterval);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 回应（启动后，机器会查询计算机是否在线。如果收到查询话单指令，要回应即时话单工具在线）
        /// </summary>
        private void ReplySendBill()
        {
            // Same empty check and character or hex encoding as StartSendBill.
            string command = machine.ReplySendBillCommand;
            if (command == null || command.Length == 0)
            {
                return;
            }
            if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_CHAR)
            {
                SendData(command);
            }
            else if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_HEX)
            {
                string[] s = command.Split(' ');
                byte[] bytes = new byte[s.Length];
                for (int i = 0; i < s.Length; i++)
                {
                    bytes[i] = Convert.ToByte(s[i].Trim().Substring(2), 16);
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    SendData(bytes, i, 1);
                    try
                    {
                        Thread.Sleep(machine.CommandHexSendInterval);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 关闭话单
        /// </summary>
        private void StopSendBill()
        {
            // Same empty check and character or hex encoding as StartSendBill.
            string command = machine.StopSendBillCommand;
            if (command == null || command.Length == 0)
            {
                return;
            }
            if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_CHAR)
            {
                SendData(command);
            }
            else if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_HEX)
            {
                string[] s = command.Split(' ');
                byte[] bytes = new byte[s.Length];
                for (int i = 0; i < s.Length; i++)
                {
                    bytes[i] = Convert.ToByte(s[i].Trim().Substring(2), 16);
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    SendData(bytes, i, 1);
                    try
                    {
                        Thread.Sleep(machine.CommandHexSendInterval);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Each field is cut from the trimmed record using fixed Start and Length offsets taken
        /// from machine. A field whose End is -1 is absent from this machine's format. An offset
        /// past the record end throws, and so does an unknown bill type; the consumer loop logs
        /// both.
        /// </summary>
        private void ProcessData(string data)
        {
            data = data.Trim();
            //1）话单类型
            if (machine.BillTypeEnd != -1)
            {
                string billType = data.Substring(machine.BillTypeStart, machine.BillTypeLength).Trim();
                // The dictionary lookup throws for a type code that is not configured. Bills of
                // non-chargeable types are dropped without being stored.
                BillType bt = machine.BillTypeDict[billType];
                if (!bt.IsCharge)
                {
                    //不收费
                    return;
                }
            }
            //2)主叫
            string callNumber = data.Substring(machine.CallNumberStart, machine.CallNumberLength).Trim();
            //3)中继电话
            string relay = null;
            if (machine.RelayStart != -1)
            {
                relay = data.Substring(machine.RelayStart, machine.RelayLength).Trim();
            }
            //4)被叫
            int length = machine.CalledNumberLength;
            // The called number may run to the end of the record. If its configured end reaches or
            // passes the record length, everything from its start is taken: start 30 in a
            // 40-character record gives length 10.
            if (machine.CalledNumberEnd >= data.Length)
            {
                length = data.Length - machine.CalledNumberStart;
            }
            string calledNumber = data.Substring(machine.CalledNumberStart, length).Trim();
            //6)开始时间年
            string year, month, day, hour, minute, second;

            if (machine.CallStartTimeYearEnd != -1)
            {
                year = data.Substring(machine.CallStartTimeYearStart, machine.CallStartTimeYearLength).Trim();
            }
            else
            {
                // A missing year, month or day defaults to the matching part of the current local
                // date.
                year = DateTime.Now.Year.ToString();
            }
            //7)开始时间月
            if (machine.CallStartTimeMonthEnd != -1)
            {
                month = data.Substring(machine.CallStartTimeMonthStart, machine.CallStartTimeMonthLength).Trim();
            }
            else
            {
                month = DateTime.Now.Month.ToString();
            }
            //8)开始时间日
            if (machine.CallStartTimeDayEnd != -1)
            {
                day = data.Substring(machine.CallStartTimeDayStart, machine.CallStartTimeDayLength).Trim();
            }
            else
            {
                day = DateTime.Now.Day.ToString();
            }
            //9)开始时间时分秒
            hour = data.Substring(machine.CallStartTimeHourStart, machine.CallStartTimeHourLength).Trim();
            minute = data.Substring(machine.CallStartTimeMinuteStart, machine.CallStartTimeMinuteLength).Trim();
            if (machine.CallStartTimeSecondEnd != -1)
            {
                second = data.Substring(machine.CallStartTimeSecondStart, machine.CallStartTimeSecondLength).Trim();
            }
            else
            {
                second = "00";
            }
            // The text is parsed under the current culture. Convert.ToDateTime throws on an
            // invalid combination, such as hour 25.
            DateTime callStartTime = Convert.ToDateTime(string.Format("{0}-{1}-{2} {3}:{4}:{5}",
                    year, month, day, hour, minute, second));
            //中午12点后处理
            if (machine.CallStartTimeAmPmEnd != -1)
            {
                string ampm = data.Substring(machine.CallStartTimeAmPmStart, machine.CallStartTimeAmPmLength).Trim();
                ampm = ampm.ToUpper();
                if (ampm.Equals("PM") && callStartTime.Hour < 12)
                {
                    callStartTime = callStartTime.AddHours(12.0);
                }
                else if (ampm.Equals("AM") && callStartTime.Hour == 12)
                {
                    callStartTime = callStartTime.AddHours(-12.0);
                }
            }
            int callTimeSpan = 0;
            if (machine.ContainCallEndTime)
            {//通话结束时间
                //1)结束时间年
                string endYear;
                if (machine.CallEndTimeYearEnd != -1)
                {
                    endYear = data.Substring(machine.CallEndTimeYearStart, machine.CallEndTimeYearLength).Trim();
                }
                else
                {
                    // Without a year field, the end reuses the start's year text.
                    endYear = year;
                }
                //2)结束时间月
                string endMonth = data.Substring(machine.CallEndTimeMonthStart, machine.CallEndTimeMonthLength).Trim();
                //3)结束时间日
                string endDay = data.Substring(machine.CallEndTimeDayStart, machine.CallEndTimeDayLength).Trim();
                //4)结束时间时分秒
                string endHour = data.Substring(machine.CallEndTimeHourStart, machine.CallEndTimeHourLength).Trim();
                string endMinute = data.Substring(machine.CallEndTimeMinuteStart, machine.CallEndTimeMinuteLength).Trim();
                string endSecond = data.Substring(machine.CallEndTimeSecondStart, machine.CallEndTimeSecondLength).Trim();

                DateTime endCallTime = Convert.ToDateTime(string.Format("{0}-{1}-{2} {3}:{4}:{5}",
                    endYear, endMonth, endDay, endHour, endMinute, endSecond));
                TimeSpan ts;
                // An end before the start means the end record lacks a higher unit, so the end is
                // rolled forward. Same day: add a day, so start 23:58 and end 00:02 give 240
                // seconds. Same month: add a month. Same year: add a year. Otherwise the negative
                // span is kept and logged.
                if (DateTime.Compare(callStartTime, endCallTime) > 0)//跨年、月、日处理
                {
                    if ((callStartTime.Year == endCallTime.Year) && (callStartTime.DayOfYear == endCallTime.DayOfYear))
                    {
                        ts = endCallTime.AddDays(1) - callStartTime;
                    }
                    else if ((callStartTime.Year == endCallTime.Year) && (callStartTime.Month == endCallTime.Month))
                    {
                        ts = endCallTime.AddMonths(1) - callStartTime;
                    }
                    else if (callStartTime.Year == endCallTime.Year)
                    {
                        ts = endCallTime.AddYears(1) - callStartTime;
                    }
                    else
                    {
                        ts = endCallTime - callStartTime;
                        logger.Error("跨年月日时间处理出错，起始时间:" + callStartTime.ToString("yyyy-MM-dd HH:mm:ss") + " 结束时间:" + endCallTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                }
                else
                {
                    ts = endCallTime - callStartTime;
                }
                // The cast truncates fractional seconds.
                callTimeSpan = (int)ts.TotalSeconds;
            }
            else
            {//通讯时长
                //1)时
                string ch;
                // Duration mode: missing hour or minute fields count as 0. Hours "01", minutes
                // "02" and seconds "03" give 3600 + 120 + 3 = 3723 seconds. int.Parse throws on
                // non-numeric text.
                if (machine.CallTimeSpanHourEnd != -1)
                {
                    ch = data.Substring(machine.CallTimeSpanHourStart, machine.CallTimeSpanHourLength).Trim();
                }
                else
                {
                    ch = "0";
                }
                //2)分
                string cm;
                if (machine.CallTimeSpanMinuteEnd != -1)
                {
                    cm = data.Substring(machine.CallTimeSpanMinuteStart, machine.CallTimeSpanMinuteLength).Trim();
                }
                else
                {
                    cm = "0";
                }
                //3)秒
                string cs = data.Substring(machine.CallTimeSpanSecondStart, machine.CallTimeSpanSecondLength).Trim();
                callTimeSpan = int.Parse(ch) * 3600 + int.Parse(cm) * 60 + int.Parse(cs);
            }
            PhoneBill phoneBill = new PhoneBill();
            phoneBill.CallNumber = callNumber;
            phoneBill.Relay = relay;
            phoneBill.CalledNumber = calledNumber;
            phoneBill.CallStartTime = callStartTime;
            phoneBill.CallTimeSpan = callTimeSpan;

            // Calculate runs before the existence check. A bill the service reports as existing is
            // not created again.
            phoneBillService.Calculate(phoneBill);
            if (!phoneBillService.IsPhoneBillExist(phoneBill))
            {
                phoneBillService.CreatePhoneBill(phoneBill);
            }
        }

        public override void SetAlarm(string phoneNo, DateTime alarmTime)
        {
            string command = machine.SetAlarmCommand;
            if (command == null || command.Length == 0)
            {
                return;
            }
            if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_CHAR)
            {
                // Placeholders become format-item indexes, so the template must wrap them in
                // braces: "{[PhoneNo]}" becomes "{0}" and "{[HH]:D2}" becomes "{1:D2}". ProcessCRC
                // runs before ProcessAscii, so the checksum covers any [CharN] markers as literal
                // text rather than the characters they stand for.
                command = command.Replace("[PhoneNo]", "0");
                command = command.Replace("[HH]", "1");
                command = command.Replace("[MM]", "2");
                command = string.Format(command, phoneNo, alarmTime.Hour, alarmTime.Minute);
                command = ProcessCRC(command);
                command = ProcessAscii(command);
                logger.Info("设置叫醒指令:" + command);
                SendData(command);
            }
            else if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_HEX)
            {
                string[] s = command.Split(' ');
                byte[] bytes = new byte[s.Length];
                for (int i = 0; i < s.Length; i++)
                {
                    string si = s[i].Trim();
                    if (si == "[PhoneNo]")
                    {
                        // The phone number is parsed as a decimal byte, so it must fall between 0
                        // and 255; "08" gives byte 8. Hour and minute go in as raw byte values, so
                        // 7:05 gives bytes 7 and 5.
                        bytes[i] = Convert.ToByte(string.Format("{0:D2}", phoneNo));
                    }
                    else if (si == "[HH]")
                    {
                        bytes[i] = Convert.ToByte(alarmTime.Hour);
                    }
                    else if (si == "[MM]")
                    {
                        bytes[i] = Convert.ToByte(alarmTime.Minute);
                    }
                    else
                    {
                        bytes[i] = Convert.ToByte(si.Substring(2), 16);
                    }
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    SendData(bytes, i, 1);
                    try
                    {
                        Thread.Sleep(machine.CommandHexSendInterval);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Works like SetAlarm, except that a character template without [HH] is formatted with the
        /// phone number alone.
        /// </summary>
        public override void CloseAlarm(string phoneNo, DateTime alarmTime)
        {
            string command = machine.CloseAlarmCommand;
            if (command == null || command.Length == 0)
            {
                return;
            }
            if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_CHAR)
            {
                command = command.Replace("[PhoneNo]", "0");
                if(command.Contains("[HH]"))
                {
                    command = command.Replace("[HH]", "1");
                    command = command.Replace("[MM]", "2");
                    command = string.Format(command, phoneNo, alarmTime.Hour, alarmTime.Minute);
                }
                else
                {//雷格王指令没有格式化时间
                    command = string.Format(command, phoneNo);
                }
                command = ProcessCRC(command);
                command = ProcessAscii(command);
                logger.Info("取消叫醒指令:" + command);
                SendData(command);
            }
            else if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_HEX)
            {
                string[] s = command.Split(' ');
                byte[] bytes = new byte[s.Length];
                for (int i = 0; i < s.Length; i++)
                {
                    string si = s[i].Trim();
                    if (si == "[PhoneNo]")
                    {
                        bytes[i] = Convert.ToByte(string.Format("{0:D2}", phoneNo));
                    }
                    else if (si == "[HH]")
                    {
                        bytes[i] = Convert.ToByte(alarmTime.Hour);
                    }
                    else if (si == "[MM]")
                    {
                        bytes[i] = Convert.ToByte(alarmTime.Minute);
                    }
                    else
                    {
                        bytes[i] = Convert.ToByte(si.Substring(2), 16);
                    }
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    SendData(bytes, i, 1);
                    try
                    {
                        Thread.Sleep(machine.CommandHexSendInterval);
                    }
                    catch { }
                }
            }
        }

        public override void SetPhoneClass(string phoneNo, int phoneClass)
        {
            string command = machine.SetPhoneClassCommand;
            if (command == null || command.Length == 0)
            {
                return;
            }
            // Maps the caller's class number to this machine's own code; throws if the class is
            // not configured.
            phoneClass = machine.PhoneClassDict[phoneClass];
            if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_CHAR)
            {
                command = command.Replace("[PhoneNo]", "0");
                command = command.Replace("[PhoneClass]", "1");
                command = string.Format(command, phoneNo, phoneClass);
                command = ProcessCRC(command);
                command = ProcessAscii(command);
                logger.Info("设置分级等级指令:" + command);
                SendData(command);

            }
            else if (machine.CommandSendType == Machine.COMMAND_SEND_TYPE_HEX)
            {
                string[] s = command.Split(' ');
                byte[] bytes = new byte[s.Length];
                for (int i = 0; i < s.Length; i++)
                {
                    string si = s[i].Trim();
                    if (si == "[PhoneNo]")
                    {
                        bytes[i] = Convert.ToByte(string.Format("{0:D2}", phoneNo));
                    }
                    else if (si == "[PhoneClass]")
                    {
                        // Convert.ToByte(int) throws if the mapped class exceeds 255.
                        bytes[i] = Convert.ToByte(phoneClass);
                    }
                    else
                    {
                        bytes[i] = Convert.ToByte(si.Substring(2), 16);
                    }
                }
                for (int i = 0; i < bytes.Length; i++)
                {
                    SendData(bytes, i, 1);
                    try
                    {
                        Thread.Sleep(machine.CommandHexSendInterval);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Transport hooks. The base versions send nothing, so the command methods have no effect
        /// until a subclass overrides them.
        /// </summary>
        protected virtual void SendData(string data)
        {

        }

        protected virtual void SendData(byte[] data, int offset, int count)
        {

        }

        private string ProcessCRC(string command)
        {
            // The checksum covers the text between [CRCStart] and [CRCEnd]; 10 is the length of
            // "[CRCStart]". The markers are then removed and [CRC] is replaced by two hex digits.
            // The code assumes both markers are present whenever [CRC] is.
            if (command.IndexOf("[CRC]") != -1)
            {
                int i = command.IndexOf("[CRCStart]") + 10;
                int j = command.IndexOf("[CRCEnd]");
                string s = command.Substring(i, j - i);
                string crc = GetCRC(s);
                command = command.Replace("[CRCStart]", "").Replace("[CRCEnd]", "");
                command = command.Replace("[CRC]", crc);
            }
            return command;
        }

        /// <summary>
        /// XOR of all character codes, written as two uppercase hex digits: "AB" gives 0x41 ^ 0x42
        /// = 0x03, which becomes "03". Convert.ToByte(char) throws for character codes above 255.
        /// </summary>
        private string GetCRC(string s)
        {
            char[] cs = s.ToCharArray();
            int crc = 0;
            for (int i = 0; i < cs.Length; i++)
            {
                crc = crc ^ Convert.ToByte(cs[i]);
            }
            return string.Format("{0:x2}", crc).ToUpper();
        }

        /// <summary>
        /// Replaces each [CharN] with the character whose decimal code is N, so [Char13] becomes a
        /// carriage return. Replace swaps every copy of a repeated marker at its first match.
        /// </summary>
        private string ProcessAscii(string command)
        {
            Regex r = new Regex(@"\[Char(\d+)\]");
            MatchCollection mc = r.Matches(command);
            foreach (Match m in mc)
            {
                command = command.Replace(m.Value, Convert.ToChar(Convert.ToInt16(m.Groups[1].Value)).ToString());
            }
            return command;
        }

    }
}
