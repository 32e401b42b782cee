/*
 * Background forwarder of stored phone bills. A worker thread polls PhoneBillService every 60
 * seconds for unsent bills and passes each to the virtual Send, which the subclasses chosen by
 * CreateSender implement. A bill is marked sent only when Send returns "200" or "500". Any other
 * result, including the base null, leaves the bill for the next pass. If the loop throws, it stops
 * and clears its thread, so a later Check or Start creates a new one.
 */
using log4net;
using log4net.Config;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace Syrovio.Phone.Managers
{
    public class Sender
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Sender));

        public const string SENDER_SERVER = "Server";
        public const string SENDER_CLIENT = "Client";

        public const string RESULT_SUCCESS = "200";
        public const string RESULT_FAIL = "500";

        protected AppManager appManager;
        protected AppSettingsManager appSettingsManager;
        protected PhoneBillService phoneBillService;
        protected string type;
        protected string accountType;
        private Thread thread;

        protected bool isSendError = false;
        /// <summary>
        /// Starts true because the constructor launches the worker at once. Stop clears it, and the
        /// loop exits after its current sleep.
        /// </summary>
        protected bool isRunning = true;

        public Sender()
        {
            appManager = AppManager.GetInstance();
            appSettingsManager = appManager.AppSettingsManager;
            phoneBillService = appManager.PhoneBillService;
            type = appSettingsManager.GetSetting("PMS.Sender.Type");
            accountType = appSettingsManager.GetSetting("PMS.Sender.AccountType");
            // The worker starts here, during base construction.
            thread = new Thread(new ThreadStart(SenderThread));
            thread.Start();
        }

        public static Sender CreateSender()
        {
            AppSettingsManager appSettingsManager = AppManager.GetInstance().AppSettingsManager;
            string senderType = appSettingsManager.GetSetting("PMS.Sender.Type");
            if (senderType == SENDER_SERVER)
            {
                return new ServerSender();
            }
            else if (senderType == SENDER_CLIENT)
            {
                return new ClientSender();
            }
            return null;
        }

        /// <summary>
        /// 启动
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Start()
        {
            // Synchronized locks on this instance, the same lock the worker takes on failure. So
            // the thread check and replacement cannot interleave with the worker clearing thread.
            // A live thread is reused rather than duplicated.
            isRunning = true;
            OnStart();
            if (thread == null || !thread.IsAlive)
            {
                thread = new Thread(new ThreadStart(SenderThread));
                thread.Start();
            }
        }

        protected virtual void OnStart()
        {

        }

        /// <summary>
        /// 检查是否运行中，异常后自动重新启动
        /// </summary>
        public void Check()
        {
            // Restarts only after the worker loop has stopped itself or Stop was called.
            if (!isRunning)
            {
                Stop();
                Start();
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            isRunning = false;
            OnStop();
        }

        protected virtual void OnStop()
        {

        }

        protected virtual string Send(PhoneBill phoneBill)
        {
            return null;
        }

        public bool IsRunning
        {
            get
            {
                // Reports false while the current pass has hit a send error, even though the loop
                // may still be alive.
                return isRunning && !isSendError;
            }
        }

        /// <summary>
        /// 运行状态描述
        /// </summary>
        public virtual string Status
        {
            get
            {
                return null;
            }
        }

        private void SenderThread()
        {
            try
            {
                while (isRunning)
                {
                    // Once isSendError is set during a pass, the rest of that pass's bills are
                    // skipped. It is cleared at the start of the next pass.
                    isSendError = false;
                    IList<PhoneBill> unSended = phoneBillService.GetUnSended();
                    foreach (PhoneBill phoneBill in unSended)
                    {
                        if (!isSendError)
                        {
                            string result = Send(phoneBill);
                            // The result is stored with the bill, so a bill answered with "500" is
                            // not retried.
                            if (result == RESULT_SUCCESS || result == RESULT_FAIL)
                            {
                                phoneBill.IsSended = true;
                                phoneBill.SendResult = result;
                                phoneBillService.UpdatePhoneBill(phoneBill);
                            }
                        }

                    }
                    try
                    {
                        Thread.Sleep(60 * 1000);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                //出错后停止，由Check重新启动（线程即将结束，Start须创建新线程）
                logger.Error("发送话单出错", ex);
                // Locking this matches the Synchronized Start, so thread is not cleared in the
                // middle of a Start.
                lock (this)
                {
                    isRunning = false;
                    thread = null;
                }
            }
        }

    }
}
