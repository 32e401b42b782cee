/*
 * Holds one process-wide AppManager that owns the application's communication parts, services and
 * data-access objects. Each is created lazily on the first read of its property and then reused,
 * so all callers share the same instances. Start reaches the receiver, sender and PMS listener
 * through their properties, which creates them. Check and Stop then use the stored fields, so they
 * expect Start to have run first. The current username is also kept here for other code to read.
 */
using System;
using log4net;
using Syrovio.Phone.Daos;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;

namespace Syrovio.Phone.Managers
{
    /**
     * 应用管理
     */
    public class AppManager
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AppManager));

        /// <summary>
        /// Created when the class is initialized; with the constructor private, GetInstance always
        /// hands out this one object.
        /// </summary>
        private static AppManager instance = new AppManager();

        //管理成员
        private AppSettingsManager appSettingsManager;
        /// <summary>
        /// These three are only started, checked and stopped through Start, Check and Stop; the
        /// properties below fill them on first access.
        /// </summary>
        private Receiver receiver;
        private Sender sender;
        private PmsListener pmsListener;

        //服务对像
        private SettingService settingService;
        private PhoneBillService phoneBillService;
        private PhoneRateService phoneRateService;
        private UserService userService;

        //Dao对像
        private SettingDao<Setting> settingDao;
        private PhoneBillDao<PhoneBill> phoneBillDao;
        private PhoneRateDao<PhoneRate> phoneRateDao;
        private PhoneAreaDao<PhoneArea> phoneAreaDao;
        private PhoneAreaPrefixDao<PhoneAreaPrefix> phoneAreaPrefixDao;
        private DiscountPeriodDao<DiscountPeriod> discountPeriodDao;
        private UserDao<User> userDao;

        //内部成员
        private String username;

        /**
         * 私有化构造函数
         */
        private AppManager()
        {
        }

        /**
         * 获取应用管理对像
         */
        public static AppManager GetInstance()
        {
            return instance;
        }

        /**
         * 启动应用
         */
        public void Start()
        {
            // Starts the receiver, then the sender, then the PMS listener. Going through the
            // properties rather than the fields is what creates each member while it is still
            // null.
            this.Receiver.Start();
            this.Sender.Start();
            this.PmsListener.Start();
        }

        /**
         * 检查话单队列
         */ 
        public void Check()
        {
            // Reads the fields, not the properties, so the receiver and sender must already have
            // been created, as Start does.
            receiver.Check();
            sender.Check();
        }

        /**
         * 停止应用
         */
        public void Stop()
        {
            // Stops in the same order Start started them and, like Check, relies on all three
            // fields having been created.
            receiver.Stop();
            sender.Stop();
            pmsListener.Stop();
        }

        public AppSettingsManager AppSettingsManager
        {
            get
            {
                // Every property below uses this check-then-create caching: the first read builds
                // the object and later reads return that same instance. Nothing here resets a
                // field to null.
                if (appSettingsManager == null)
                {
                    appSettingsManager = new AppSettingsManager();
                }
                return appSettingsManager;
            }
        }

        public Receiver Receiver
        {
            get
            {
                if (receiver == null)
                {
                    // The receiver comes from a static factory on Receiver rather than a
                    // constructor, so the cached object is whatever that factory returns.
                    receiver = Receiver.CreateReceiver();
                }
                return receiver;
            }
        }

        public Sender Sender
        {
            get
            {
                if (sender == null)
                {
                    // The cached sender is likewise whatever Sender.CreateSender returns.
                    sender = Sender.CreateSender();
                }
                return sender;
            }
        }

        public PmsListener PmsListener
        {
            get
            {
                if (pmsListener == null)
                {
                    pmsListener = new PmsListener();
                }
                return pmsListener;
            }
        }

        public SettingService SettingService
        {
            get
            {
                if (settingService == null)
                {
                    settingService = new SettingService();
                }
                return settingService;
            }
        }

        public PhoneBillService PhoneBillService
        {
            get
            {
                if (phoneBillService == null)
                {
                    phoneBillService = new PhoneBillService();
                }
                return phoneBillService;
            }
        }

        public PhoneRateService PhoneRateService
        {
            get
            {
                if (phoneRateService == null)
                {
                    phoneRateService = new PhoneRateService();
                }
                return phoneRateService;
            }
        }

        public UserService UserService
        {
            get
            {
                if (userService == null)
                {
                    userService = new UserService();
                }
                return userService;
            }
        }

        /// <summary>
        /// The DAO properties follow the same lazy pattern, each typed with its model class, so
        /// every caller gets one shared DAO per model type.
        /// </summary>
        public SettingDao<Setting> SettingDao
        {
            get
            {
                if (settingDao == null)
                {
                    settingDao = new SettingDao<Setting>();
                }
                return settingDao;
            }
        }

        public PhoneBillDao<PhoneBill> PhoneBillDao
        {
            get
            {
                if (phoneBillDao == null)
                {
                    phoneBillDao = new PhoneBillDao<PhoneBill>();
                }
                return phoneBillDao;
            }
        }

        public PhoneRateDao<PhoneRate> PhoneRateDao
        {
            get
            {
                if (phoneRateDao == null)
                {
                    phoneRateDao = new PhoneRateDao<PhoneRate>();
                }
                return phoneRateDao;
            }
        }

        public PhoneAreaDao<PhoneArea> PhoneAreaDao
        {
            get
            {
                if (phoneAreaDao == null)
                {
                    phoneAreaDao = new PhoneAreaDao<PhoneArea>();
                }
                return phoneAreaDao;
            }
        }


        public PhoneAreaPrefixDao<PhoneAreaPrefix> PhoneAreaPrefixDao
        {
            get
            {
                if (phoneAreaPrefixDao == null)
                {
                    phoneAreaPrefixDao = new PhoneAreaPrefixDao<PhoneAreaPrefix>();
                }
                return phoneAreaPrefixDao;
            }
        }

        public DiscountPeriodDao<DiscountPeriod> DiscountPeriodDao
        {
            get
            {
                if (discountPeriodDao == null)
                {
                    discountPeriodDao = new DiscountPeriodDao<DiscountPeriod>();
                }
                return discountPeriodDao;
            }
        }


        public UserDao<User> UserDao
        {
            get
            {
                if (userDao == null)
                {
                    userDao = new UserDao<User>();
                }
                return userDao;
            }
        }

        /// <summary>
        /// A plain stored value with no checks; it stays null until something sets it.
        /// </summary>
        public String Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }
        }
    }
}
