/*
 * Base for receivers that pick up call records. CreateReceiver picks the concrete subclass from
 * the Receiver.Type setting. The virtual lifecycle, status and command members do nothing here, so
 * subclasses override only what they support. The constructor takes shared settings and the
 * phone-bill service from the AppManager singleton.
 */
using System;
using System.Collections.Concurrent;
using log4net;  
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;
using Syrovio.Phone.Utils;

namespace Syrovio.Phone.Managers
{
    public class Receiver
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Receiver));

        public const string RECEIVER_COM = "COM";
        public const string RECEIVER_SOCKET_SERVER = "SocketServer";
        public const string RECEIVER_SOCKET_CLIENT = "SocketClient";
        public const string RECEIVER_SOFTWARE = "Software";

        protected AppManager appManager;
        protected AppSettingsManager appSettingsManager;
        protected PhoneBillService phoneBillService;
        /// <summary>
        /// Set by subclasses, and read through IsRunning and by Check to decide on a restart.
        /// </summary>
        protected bool isRunning = false;

        public Receiver()
        {
            appManager = AppManager.GetInstance();
            appSettingsManager = appManager.AppSettingsManager;
            phoneBillService = appManager.PhoneBillService;
        }
        
        /// <summary>
        /// The setting must match exactly, including case. An unknown or missing type returns null,
        /// which callers must handle.
        /// </summary>
        public static Receiver CreateReceiver()
        {
            AppSettingsManager appSettingsManager = AppManager.GetInstance().AppSettingsManager;
            string receiverType = appSettingsManager.GetSetting("Receiver.Type");
            if (receiverType == RECEIVER_COM)
            {
                return new ComReceiver();
            }
            else if (receiverType == RECEIVER_SOCKET_SERVER)
            {
                return new SocketServerReceiver();
            }
            else if (receiverType == RECEIVER_SOCKET_CLIENT)
            {
                return new SocketClientReceiver();
            }
            else if (receiverType == RECEIVER_SOFTWARE)
            {
                return new SoftwareReceiver();
            }
            return null;
        }

        public virtual void Start()
        {
            
        }

        public virtual void Check()
        {
            
        }

        public virtual void Stop()
        {
            
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
        }

        /// <summary>
        /// Returns null here; subclasses supply a readable status.
        /// </summary>
        public virtual string Status
        {
            get
            {
                return null;
            }
        }

        public virtual void SetAlarm(string phoneNo, DateTime alarmTime)
        {

        }

        public virtual void CloseAlarm(string phoneNo, DateTime alarmTime)
        {

        }

        public virtual void SetPhoneClass(string phoneNo, int phoneClass)
        {

        }
    }
}
