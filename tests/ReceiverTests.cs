/*
 * Integration tests for the receivers, the PMS listener and definition storage. Each test resets
 * the test database, writes the settings the code under test reads, puts machine or software
 * definition XML into its own temp directory, then drives real loopback sockets on fixed ports
 * 19100 to 19104 or feeds lines straight in. Results are checked by polling bill rows in the
 * database with TestDb.WaitFor. The machine definition cuts each bill line into fields by
 * character ranges and builds alarm and class commands from templates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Syrovio.Phone.Managers;
using Xunit;

namespace Syrovio.Phone.Tests
{
    public class ReceiverTests
    {
        // 话单机定义：主叫 0-5，被叫 6-25，开始时间 26-44，时长 46-53；字符方式指令；分级 0..3 对应话单机的 5..8
        private const string CharMachine = "<Machine><Name>测试话单机</Name><BillData>8201  02012345678         2026-12-11 08:30:15 00:02:35</BillData>"
            + "<CallNumberStart>0</CallNumberStart><CallNumberEnd>5</CallNumberEnd><RelayStart>-1</RelayStart><RelayEnd>-1</RelayEnd>"
            + "<CalledNumberStart>6</CalledNumberStart><CalledNumberEnd>25</CalledNumberEnd><BillTypeStart>-1</BillTypeStart><BillTypeEnd>-1</BillTypeEnd>"
            + "<CallStartTimeYearStart>26</CallStartTimeYearStart><CallStartTimeYearEnd>29</CallStartTimeYearEnd>"
            + "<CallStartTimeMonthStart>31</CallStartTimeMonthStart><CallStartTimeMonthEnd>32</CallStartTimeMonthEnd>"
            + "<CallStartTimeDayStart>34</CallStartTimeDayStart><CallStartTimeDayEnd>35</CallStartTimeDayEnd>"
            + "<CallStartTimeHourStart>37</CallStartTimeHourStart><CallStartTimeHourEnd>38</CallStartTimeHourEnd>"
            + "<CallStartTimeMinuteStart>40</CallStartTimeMinuteStart><CallStartTimeMinuteEnd>41</CallStartTimeMinuteEnd>"
            + "<CallStartTimeSecondStart>43</CallStartTimeSecondStart><CallStartTimeSecondEnd>44</CallStartTimeSecondEnd>"
            + "<CallStartTimeAmPmStart>-1</CallStartTimeAmPmStart><CallStartTimeAmPmEnd>-1</CallStartTimeAmPmEnd><ContainCallEndTime>False</ContainCallEndTime>"
            + "<CallTimeSpanHourStart>46</CallTimeSpanHourStart><CallTimeSpanHourEnd>47</CallTimeSpanHourEnd>"
            + "<CallTimeSpanMinuteStart>49</CallTimeSpanMinuteStart><CallTimeSpanMinuteEnd>50</CallTimeSpanMinuteEnd>"
            + "<CallTimeSpanSecondStart>52</CallTimeSpanSecondStart><CallTimeSpanSecondEnd>53</CallTimeSpanSecondEnd>"
            + "<ContainCommand>True</ContainCommand><CommandSendType>字符方式</CommandSendType><CommandSendInterval>0</CommandSendInterval>"
            + "<CommandHexSendInterval>0</CommandHexSendInterval><StartSendBillCommand /><ReplySendBillCommand /><StopSendBillCommand />"
            + "<SetPhoneClassCommand>[Char2][CRCStart]CL{[PhoneNo]}{[PhoneClass]}[CRCEnd][CRC][Char3]</SetPhoneClassCommand>"
            + "<PhoneClasses><PhoneClass><Key>0</Key><Value>5</Value></PhoneClass><PhoneClass><Key>1</Key><Value>6</Value></PhoneClass>"
            + "<PhoneClass><Key>2</Key><Value>7</Value></PhoneClass><PhoneClass><Key>3</Key><Value>8</Value></PhoneClass></PhoneClasses>"
            + "<SetAlarmCommand>[Char2][CRCStart]WA{[PhoneNo]}{[HH]:00}{[MM]:00}[CRCEnd][CRC][Char3]</SetAlarmCommand>"
            + "<CloseAlarmCommand>[Char2][CRCStart]WC{[PhoneNo]}{[HH]:00}{[MM]:00}[CRCEnd][CRC][Char3]</CloseAlarmCommand></Machine>";

        // 计费软件定义：每天一个定长文本文件
        private const string FileSoftware = "<PhoneSystem><Name>测试软件</Name><Type>1</Type><FileType>0</FileType>"
            + "<FilenameFormat>yyyyMMdd</FilenameFormat><FilenameExt>.txt</FilenameExt>"
            + "<CallNumberStart>0</CallNumberStart><CallNumberEnd>5</CallNumberEnd><CalledNumberStart>6</CalledNumberStart><CalledNumberEnd>25</CalledNumberEnd>"
            + "<CallStartTimeStart>26</CallStartTimeStart><CallStartTimeEnd>44</CallStartTimeEnd><CallTimeSpanStart>46</CallTimeSpanStart><CallTimeSpanEnd>53</CallTimeSpanEnd>"
            + "<CalledAreaStart>62</CalledAreaStart><CalledAreaEnd>63</CalledAreaEnd><MoneyStart>54</MoneyStart><MoneyEnd>61</MoneyEnd>"
            + "<CallStartDateFormat /><CallStartTimeFormat>yyyy-MM-dd HH:mm:ss</CallStartTimeFormat><CallTimeSpanType>0</CallTimeSpanType></PhoneSystem>";

        /// <summary>
        /// The same line as the BillData sample: caller 8201, called 02012345678, start 2026-12-11
        /// 08:30:15, span 00:02:35, which is 2*60+35 = 155 seconds.
        /// </summary>
        private const string Line = "8201  02012345678         2026-12-11 08:30:15 00:02:35";
        /// <summary>
        /// Differs in caller and start time, so it is a new bill; its being stored shows every line
        /// sent before it was handled.
        /// </summary>
        private const string OtherLine = "8202  02012345678         2026-12-11 09:00:00 00:00:30";

        /// <summary>
        /// A fresh directory per instance; xUnit makes a new instance for each test, so tests never
        /// share definition or data files.
        /// </summary>
        private string dir = Path.Combine(Path.GetTempPath(), "syrovio-test-" + Guid.NewGuid().ToString("N"));

        public ReceiverTests()
        {
            // Settings and bills live in a database shared by all tests, so it is reset before
            // each one.
            TestDb.Reset();
            Directory.CreateDirectory(dir);
        }

        private string WriteFile(string name, string content)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static void Write(NetworkStream stream, string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            stream.Write(bytes, 0, bytes.Length);
            // Waits 300 ms after each write, so successive writes reach the receiver spaced apart.
            Thread.Sleep(300);
        }

        private static string Read(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            // Each Read waits at most 5 s, so a command that never arrives ends the test with an
            // IOException instead of hanging.
            stream.ReadTimeout = 5000;
            while (read < count)
            {
                // One Read may return fewer bytes than asked, so it loops until exactly count
                // bytes are in, which the command assertions compare.
                read += stream.Read(buffer, read, count - read);
            }
            return Encoding.UTF8.GetString(buffer);
        }

        private static TcpClient Connect(int port)
        {
            // Up to 51 attempts 100 ms apart, about five seconds, while the other side may still
            // be opening its port; the 51st failure is rethrown.
            for (int i = 0; ; i++)
            {
                try
                {
                    return new TcpClient("127.0.0.1", port);
                }
                catch (SocketException)
                {
                    if (i == 50) throw;
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// 测试用话单机：在端口上监听，程序作为客户端连接它
        /// </summary>
        private static TcpListener StartPbx(int port, string machineFile)
        {
            // The test plays the PBX and listens, and the client receiver is pointed at it;
            // listening starts before the receiver so its first connect succeeds.
            TcpListener pbxListener = new TcpListener(IPAddress.Loopback, port);
            pbxListener.Start();
            TestDb.Setting("Receiver.Machine.File", machineFile);
            TestDb.Setting("Receiver.SocketClient.IP", "127.0.0.1");
            TestDb.Setting("Receiver.SocketClient.Port", port.ToString());
            return pbxListener;
        }

        /// <summary>
        /// 同一话单再来一次不重复保存；后一条已保存说明前一条已处理
        /// </summary>
        private static void SendLinesAndCheckStoredOnce(NetworkStream pbx)
        {
            Write(pbx, Line + "\r\n");
            // The first copy must be stored before the duplicate is sent, so the duplicate is
            // judged against a stored row.
            Assert.True(TestDb.WaitFor(() => TestDb.BillCount("call_number = '8201'") == 1));
            Write(pbx, Line + "\r\n");
            // OtherLine follows the duplicate; once it is stored, the duplicate has been handled,
            // so the count of one for 8201 is final.
            Write(pbx, OtherLine + "\r\n");
            Assert.True(TestDb.WaitFor(() => TestDb.BillCount("call_number = '8202'") == 1));
            Assert.Equal(1, TestDb.BillCount("call_number = '8201'"));
            // Every field must match the parsed line, including the 155 second span and the start
            // time, and the new row must not yet be marked as sent.
            Assert.Equal(1, TestDb.BillCount("called_number = '02012345678' AND called_area = '国内长途' AND call_time_span = 155"
                + " AND money = 0.90 AND call_start_time = '2026-12-11 08:30:15' AND NOT is_sended"));
        }

        [Fact]
        public void SocketServerReceiverStoresEachLineOnceWithItsCharge()
        {
            TestDb.Setting("Receiver.Machine.File", WriteFile("machine.xml", CharMachine));
            TestDb.Setting("Receiver.SocketServer.Port", "19100");
            SocketServerReceiver receiver = new SocketServerReceiver();
            // 端口被占用时报告打开失败，空出后定时检查重新打开
            TcpListener other = new TcpListener(IPAddress.Any, 19100);
            // Holds port 19100 first, so the receiver's own open fails.
            other.Start();
            receiver.Start();
            try
            {
                // Opening fails, so the receiver stops and reports the open-failure status instead
                // of throwing.
                Assert.True(TestDb.WaitFor(() => !receiver.IsRunning));
                Assert.Equal("端口打开失败", receiver.Status);
                other.Stop();
                // Check is called directly rather than from the window's timer, and must reopen
                // the port now that it is free.
                receiver.Check();
                using (TcpClient pbx = Connect(19100))
                {
                    SendLinesAndCheckStoredOnce(pbx.GetStream());
                }
                // 两个连接几乎同时接入，各自的话单都收到；一个断开只关闭它自己的连接，接收器照常运行
                using (TcpClient first = Connect(19100))
                using (TcpClient second = Connect(19100))
                {
                    // These writes carry no line break; each goes out as its own write, 300 ms
                    // apart.
                    Write(first.GetStream(), "8204" + Line.Substring(4));
                    Write(second.GetStream(), "8205" + Line.Substring(4));
                    // Ending the send side of second must make the receiver close that connection,
                    // which the zero-byte Read sees within 5 s.
                    second.Client.Shutdown(SocketShutdown.Send);
                    second.ReceiveTimeout = 5000;
                    Assert.Equal(0, second.GetStream().Read(new byte[1], 0, 1));
                    // Sent after second was closed, to show first is still being served.
                    Write(first.GetStream(), "8206" + Line.Substring(4));
                    Assert.True(TestDb.WaitFor(() => TestDb.BillCount("call_number IN ('8204', '8205', '8206')") == 3));
                    Assert.True(receiver.IsRunning);
                }
            }
            finally
            {
                // Stopped in finally so the ports are freed even when an assertion fails.
                receiver.Stop();
                other.Stop();
            }
        }

        /// <summary>
        /// 测试用接收器：直接交给话单处理
        /// </summary>
        private class LineReceiver : MachineReceiver
        {
            public void Receive(string line)
            {
                // Calls the inherited parsing entry point directly, so bill lines are handled
                // without any socket.
                OnDataReceived(line);
            }
        }

        [Fact]
        public void TwelveHourClockStartTimes()
        {
            // Puts the AM/PM marker at columns 55 to 56; the lines below append a space at 54 and
            // the marker after the span.
            TestDb.Setting("Receiver.Machine.File", WriteFile("ampm.xml", CharMachine.Replace(
                "<CallStartTimeAmPmStart>-1</CallStartTimeAmPmStart><CallStartTimeAmPmEnd>-1</CallStartTimeAmPmEnd>",
                "<CallStartTimeAmPmStart>55</CallStartTimeAmPmStart><CallStartTimeAmPmEnd>56</CallStartTimeAmPmEnd>")));
            LineReceiver receiver = new LineReceiver();
            receiver.Receive("8207  02012345678         2026-12-11 12:05:00 00:00:30 AM");
            receiver.Receive("8208  02012345678         2026-12-11 12:05:00 00:00:30 PM");
            receiver.Receive("8209  02012345678         2026-12-11 01:05:00 00:00:30 PM");
            Assert.True(TestDb.WaitFor(() => TestDb.BillCount("call_number IN ('8207', '8208', '8209')") == 3));
            // 12:05 AM becomes 00:05, 12:05 PM stays 12:05, and 01:05 PM becomes 13:05.
            Assert.Equal(1, TestDb.BillCount("call_number = '8207' AND call_start_time = '2026-12-11 00:05:00'"));
            Assert.Equal(1, TestDb.BillCount("call_number = '8208' AND call_start_time = '2026-12-11 12:05:00'"));
            Assert.Equal(1, TestDb.BillCount("call_number = '8209' AND call_start_time = '2026-12-11 13:05:00'"));
        }

        [Fact]
        public void SocketClientReceiverStoresEachLineOnceWithItsCharge()
        {
            TcpListener pbxListener = StartPbx(19101, WriteFile("machine.xml", CharMachine));
            SocketClientReceiver receiver = new SocketClientReceiver();
            receiver.Start();
            try
            {
                // Blocks until the receiver connects; the status is checked only after that.
                using (TcpClient pbx = pbxListener.AcceptTcpClient())
                {
                    Assert.Equal("正常", receiver.Status);
                    SendLinesAndCheckStoredOnce(pbx.GetStream());
                }
                // 话单机断开后，定时检查重新连接
                Assert.True(TestDb.WaitFor(() => !receiver.IsRunning));
                Assert.Equal("连接服务器失败", receiver.Status);
                receiver.Check();
                // Pending shows Check opened a new connection that waits to be accepted, and the
                // status is back to the connected text.
                Assert.True(pbxListener.Pending());
                Assert.Equal("正常", receiver.Status);
            }
            finally
            {
                receiver.Stop();
                pbxListener.Stop();
            }
        }

        [Fact]
        public void SoftwareReceiverImportsDailyFileAndRemembersTheDate()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Named yyyyMMdd.txt as FileSoftware defines; money is read from columns 54 to 61 and
            // the area from 62 to 63, and the second line is too short for those ranges and must
            // be skipped.
            WriteFile(DateTime.Today.ToString("yyyyMMdd") + ".txt", "8203  02012345678         " + today + " 08:30:15 00:02:35    1.23深圳\r\n"
                + "a short line is left out\r\n");
            TestDb.Setting("Receiver.Software.File", WriteFile("software.xml", FileSoftware));
            TestDb.Setting("Receiver.Software.DataFilePath", Path.Combine(dir, "bills.dat"));
            // Three days back; once the run is over the setting must equal today.
            TestDb.Setting("Receiver.Software.LastProcessDate", DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
            SoftwareReceiver receiver = new SoftwareReceiver();
            receiver.Start();
            try
            {
                Assert.True(TestDb.WaitFor(() => TestDb.BillCount("call_number = '8203'") == 1));
                Assert.Equal(1, TestDb.BillCount("called_number = '02012345678' AND money = 1.23 AND called_area = '深圳' AND call_time_span = 155"));
                Assert.True(TestDb.WaitFor(() => new AppSettingsManager().GetSetting("Receiver.Software.LastProcessDate") == today));
            }
            finally
            {
                receiver.Stop();
            }
        }

        /// <summary>
        /// Sends one request to the PMS listener on 19103 and returns everything it writes until it
        /// closes the connection.
        /// </summary>
        private static string Request(string xml)
        {
            using (TcpClient client = Connect(19103))
            {
                NetworkStream stream = client.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                stream.Write(bytes, 0, bytes.Length);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void PmsListenerSendsCommandsToThePbx()
        {
            TcpListener pbxListener = StartPbx(19102, WriteFile("machine.xml", CharMachine));
            // Makes AppManager.Receiver a socket client, the receiver the PMS listener forwards
            // commands to.
            TestDb.Setting("Receiver.Type", Receiver.RECEIVER_SOCKET_CLIENT);
            TestDb.Setting("PMS.Listener.Port", "19103");
            Receiver receiver = AppManager.GetInstance().Receiver;
            receiver.Start();
            PmsListener listener = new PmsListener();
            listener.Start();
            try
            {
                using (TcpClient pbx = pbxListener.AcceptTcpClient())
                {
                    NetworkStream stream = pbx.GetStream();
                    Assert.Equal("200", Request("<IpmsRequest><SetAlarm><PhoneNo>8201</PhoneNo><AlarmTime>06:30</AlarmTime></SetAlarm></IpmsRequest>"));
                    // 14 characters: the Char2 byte, WA, 8201, hour 06, minute 30, two check
                    // characters from [CRC], then the Char3 byte.
                    Assert.Equal("\u0002WA8201063018\u0003", Read(stream, 14));
                    // 分级 2（国内长途）按话单机定义转换为 7
                    Assert.Equal("200", Request("<IpmsRequest><SetPhoneClass><PhoneNo>8201</PhoneNo><PhoneClass>2</PhoneClass></SetPhoneClass></IpmsRequest>"));
                    // 11 characters: the Char2 byte, CL, 8201, the mapped class 7, two check
                    // characters, then the Char3 byte.
                    Assert.Equal("\u0002CL8201733\u0003", Read(stream, 11));

                    // A missing PhoneNo, a time not in HH:mm form, an unknown command and text
                    // that is not XML must each get 500.
                    Assert.Equal("500", Request("<IpmsRequest><SetAlarm><AlarmTime>06:30</AlarmTime></SetAlarm></IpmsRequest>"));
                    Assert.Equal("500", Request("<IpmsRequest><SetAlarm><PhoneNo>8201</PhoneNo><AlarmTime>6点半</AlarmTime></SetAlarm></IpmsRequest>"));
                    Assert.Equal("500", Request("<IpmsRequest><Reboot><PhoneNo>8201</PhoneNo></Reboot></IpmsRequest>"));
                    Assert.Equal("500", Request("not xml"));
                }
            }
            finally
            {
                // Stopped in reverse order of starting, in finally so ports are freed on failure.
                listener.Stop();
                receiver.Stop();
                pbxListener.Stop();
            }
        }

        [Fact]
        public void HexCommandReachesThePbxAsBytes()
        {
            // Hex mode with a template of 0x02, phone number, hour, minute and 0x03, so each value
            // reaches the PBX as one raw byte.
            TcpListener pbxListener = StartPbx(19104, WriteFile("hex.xml", CharMachine.Replace("字符方式", "十六进制方式")
                .Replace("[Char2][CRCStart]WA{[PhoneNo]}{[HH]:00}{[MM]:00}[CRCEnd][CRC][Char3]", "0x02 [PhoneNo] [HH] [MM] 0x03")));
            SocketClientReceiver receiver = new SocketClientReceiver();
            receiver.Start();
            try
            {
                using (TcpClient pbx = pbxListener.AcceptTcpClient())
                {
                    receiver.SetAlarm("21", new DateTime(2026, 12, 12, 6, 30, 0));
                    // Phone 21, hour 6 and minute 30 each arrive as a single byte; all five are
                    // below 0x80, so decoding and re-encoding as UTF-8 keeps them unchanged.
                    Assert.Equal(new byte[] { 0x02, 21, 6, 30, 0x03 }, Encoding.UTF8.GetBytes(Read(pbx.GetStream(), 5)));
                }
            }
            finally
            {
                receiver.Stop();
                pbxListener.Stop();
            }
        }

        private static void AssertSameProperties(object expected, object actual)
        {
            // Only value-type and string properties are compared; collections such as
            // PhoneClassDict are checked on their own.
            foreach (var property in expected.GetType().GetProperties())
            {
                if (property.PropertyType.IsValueType || property.PropertyType == typeof(string))
                {
                    Assert.True(Equals(property.GetValue(expected), property.GetValue(actual)), property.Name);
                }
            }
        }

        [Fact]
        public void DefinitionsAreStoredAndLoadedUnchanged()
        {
            Machine machine = MachineManager.LoadMachine(WriteFile("machine.xml", CharMachine));
            MachineManager.StoreMachine(Path.Combine(dir, "machine2.xml"), machine);
            Machine stored = MachineManager.LoadMachine(Path.Combine(dir, "machine2.xml"));
            AssertSameProperties(machine, stored);
            // Built from the PhoneClass entries of the XML, keys 0 to 3 mapping to 5 to 8.
            Assert.Equal(new Dictionary<int, int> { { 0, 5 }, { 1, 6 }, { 2, 7 }, { 3, 8 } }, stored.PhoneClassDict);
            Assert.Equal(26, stored.CallStartTimeYearStart);
            Assert.Equal(-1, stored.BillTypeEnd);

            Software software = SoftwareManager.LoadSoftware(WriteFile("software.xml", FileSoftware));
            SoftwareManager.StoreSoftware(Path.Combine(dir, "software2.xml"), software);
            Software storedSoftware = SoftwareManager.LoadSoftware(Path.Combine(dir, "software2.xml"));
            AssertSameProperties(software, storedSoftware);
            Assert.Equal("yyyyMMdd", storedSoftware.FilenameFormat);
            Assert.Equal(54, storedSoftware.MoneyStart);

            // 读写出错时告知调用者，写了一半的文件也已关闭
            Assert.ThrowsAny<Exception>(() => MachineManager.LoadMachine(Path.Combine(dir, "missing.xml")));
            machine.SetPhoneClassCommand = null;
            // With the command set to null, storing fails partway through writing the file.
            Assert.ThrowsAny<Exception>(() => MachineManager.StoreMachine(Path.Combine(dir, "machine3.xml"), machine));
            // Opening with FileShare.None succeeds only if the failed store closed its file.
            File.Open(Path.Combine(dir, "machine3.xml"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }
    }
}
