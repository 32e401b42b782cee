/*
 * Drives each bill sender against a small PMS server that the test itself runs on a loopback port,
 * then checks the send marks stored on the bills. The constructor leaves exactly two unsent,
 * priced bills, and Answer picks the reply by call number, so one bill is stored as a success and
 * the other as a failure. Each test starts a sender, waits in AssertMarkedWithTheAnswers, and
 * checks what the server received. It then stops the sender and the server in finally, so the next
 * test finds the port free and no sender left running.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Syrovio.Phone.Managers;
using Syrovio.Phone.Models;
using Xunit;

namespace Syrovio.Phone.Tests
{
    public class SenderTests
    {
        private AppManager appManager = AppManager.GetInstance();

        public SenderTests()
        {
            TestDb.Reset();
            TestDb.Setting("PMS.Sender.AccountType", "1");
            // The seconds of the start time come from the call number (8201 % 60 = 41, 8202 % 60 =
            // 42), so the two bills never share a start time.
            CreateUnsentBill("8201");
            CreateUnsentBill("8202");
        }

        private void CreateUnsentBill(string callNumber)
        {
            PhoneBill bill = new PhoneBill { CallNumber = callNumber, CalledNumber = "02012345678",
                CallStartTime = new DateTime(2026, 12, 11, 8, 0, int.Parse(callNumber) % 60), CallTimeSpan = 155 };
            // Calculate runs before CreatePhoneBill so the stored bill already carries the area,
            // call type and money that the senders forward; the tests below expect 0.90 for this
            // 155-second call.
            appManager.PhoneBillService.Calculate(bill);
            appManager.PhoneBillService.CreatePhoneBill(bill);
        }

        // 测试用PMS：8202 的话单回复 500，其余 200
        private static string Answer(string callNumber)
        {
            return callNumber == "8202" ? Sender.RESULT_FAIL : Sender.RESULT_SUCCESS;
        }

        /// <summary>
        /// 700 tries of 100 ms allow about 70 seconds, long enough to outlast one 60-second resend;
        /// both bills must be marked sent, each with the result its call number was answered with.
        /// </summary>
        private static void AssertMarkedWithTheAnswers()
        {
            // 发送线程在构造时即开始；若首轮早于连接完成，60 秒后重发
            Assert.True(TestDb.WaitFor(() => TestDb.BillCount("is_sended") == 2, 700));
            Assert.Equal(1, TestDb.BillCount("call_number = '8201' AND send_result = '200'"));
            Assert.Equal(1, TestDb.BillCount("call_number = '8202' AND send_result = '500'"));
        }

        [Fact]
        public void ServerSenderSendsUnsentBillsOverHttp()
        {
            List<string> queries = new List<string>();
            HttpListener pms = new HttpListener();
            pms.Prefixes.Add("http://127.0.0.1:19180/");
            pms.Start();
            // The server thread serves requests until Stop; after Stop, GetContext throws, the
            // empty catch swallows it, and IsListening turning false ends the loop.
            new Thread(() =>
            {
                while (pms.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = pms.GetContext();
                        // Records the path and the called number, call type name and money query
                        // values under the lock, because the test thread reads the same list while
                        // this thread writes it.
                        lock (queries) queries.Add(context.Request.Url.AbsolutePath + " " + context.Request.QueryString["bill[called_number]"]
                            + " " + context.Request.QueryString["bill[call_type_name]"] + " " + context.Request.QueryString["bill[money]"]);
                        byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString["bill[call_number]"]));
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            TestDb.Setting("PMS.Sender.Server.URL", "http://127.0.0.1:19180");
            // The URL setting is written before the sender is created and started.
            Sender sender = new ServerSender();
            sender.Start();
            try
            {
                AssertMarkedWithTheAnswers();
                lock (queries) Assert.Contains("/rest/create_phone_bill 02012345678 国内长途 0.90", queries);
            }
            finally
            {
                sender.Stop();
                pms.Stop();
            }
        }

        /// <summary>
        /// 测试用发送器：第一次发送时出错（如数据库暂时不可用），之后按测试用PMS回复
        /// </summary>
        private class FailingOnceSender : Sender
        {
            private int sends;

            protected override string Send(PhoneBill phoneBill)
            {
                // sends++ == 0 holds only on the first call, so exactly one send throws and every
                // later one answers the way the local PMS would.
                if (sends++ == 0)
                {
                    throw new InvalidOperationException("数据库暂时不可用");
                }
                return Answer(phoneBill.CallNumber);
            }
        }

        [Fact]
        public void SenderStopsOnAnErrorAndCheckStartsItAgain()
        {
            Sender sender = new FailingOnceSender();
            try
            {
                // First waits for the thrown error to leave the sender not running; each later
                // poll calls Check, which is expected to restart it, until both bills are marked.
                Assert.True(TestDb.WaitFor(() => !sender.IsRunning));
                Assert.True(TestDb.WaitFor(() => { sender.Check(); return sender.IsRunning && TestDb.BillCount("is_sended") == 2; }));
                AssertMarkedWithTheAnswers();
            }
            finally
            {
                sender.Stop();
            }
        }

        [Fact]
        public void ClientSenderSendsUnsentBillsOverTcp()
        {
            List<string> requests = new List<string>();
            TcpListener pms = new TcpListener(IPAddress.Loopback, 19182);
            pms.Start();
            new Thread(() =>
            {
                try
                {
                    // Only one connection is accepted, so both bills are expected over the same
                    // socket.
                    using (Socket client = pms.AcceptSocket())
                    {
                        byte[] buffer = new byte[4096];
                        int length;
                        // Each Receive is taken as one whole request, and the reply is chosen by
                        // looking for the 8202 call-number element; Receive returning 0 means the
                        // sender closed the socket.
                        while ((length = client.Receive(buffer)) > 0)
                        {
                            string request = Encoding.UTF8.GetString(buffer, 0, length);
                            lock (requests) requests.Add(request);
                            client.Send(Encoding.UTF8.GetBytes(Answer(request.Contains("<CallNumber>8202</CallNumber>") ? "8202" : "8201")));
                        }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            TestDb.Setting("PMS.Sender.Client.IP", "127.0.0.1");
            TestDb.Setting("PMS.Sender.Client.Port", "19182");
            Sender sender = new ClientSender();
            sender.Start();
            try
            {
                AssertMarkedWithTheAnswers();
                // The XML must begin with the account type set in the constructor and carry the
                // bill fields in exactly this order.
                lock (requests) Assert.Contains(requests, r => r.StartsWith("<IpmsRequest><PhoneBill><AccountType>1</AccountType>")
                    && r.Contains("<CallNumber>8201</CallNumber><CalledNumber>02012345678</CalledNumber><Money>0.90</Money><CallTypeName>国内长途</CallTypeName>"));
            }
            finally
            {
                sender.Stop();
                pms.Stop();
            }
        }
    }
}
