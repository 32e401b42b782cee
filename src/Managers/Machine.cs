/*
 * Holds the configuration of one bill machine: where each field of a fixed-layout bill record
 * sits, and the command strings and timings kept for controlling the machine. Each field is given
 * as a Start/End position pair, and each matching Length property derives End - Start + 1, so
 * ranges include both ends. BillType describes one kind of bill, and BillTypeDict indexes the
 * BillTypes list by name. The constructor fills PhoneClassDict with an identity mapping for the
 * four phone class constants. Apart from the lazily built BillTypeDict, the class only stores
 * values and checks none of them.
 */
using System.Collections.Generic;

namespace Syrovio.Phone.Managers
{
    /// <summary>
    /// 话单机实体
    /// </summary>
    public class Machine
    {
        /// <summary>
        /// These are text values for the two command send modes, hexadecimal and character.
        /// CommandSendType is a plain string, so nothing compares it against these here.
        /// </summary>
        public const string COMMAND_SEND_TYPE_HEX = "十六进制方式";
        public const string COMMAND_SEND_TYPE_CHAR = "字符方式";

        /// <summary>
        /// Phone class codes 0 to 3. The constructor uses each one as both key and value of
        /// PhoneClassDict.
        /// </summary>
        public const int PHONE_CLASS_NONE = 0;
        public const int PHONE_CLASS_LOCAL = 1;
        public const int PHONE_CLASS_DOMESTIC = 2;
        public const int PHONE_CLASS_OVERSEAS = 3;

        # region 话单格式

        # region 单条话单数据格式

        /// <summary>
        /// 话单机名称
        /// </summary>
        private string name;
        /// <summary>
        /// 单条话单数据
        /// </summary>
        private string billData;
        /// <summary>
        /// 主叫号码起始位
        /// </summary>
        private int callNumberStart;
        /// <summary>
        /// 主叫号码结束位
        /// </summary>
        private int callNumberEnd;
        /// <summary>
        /// 转接起始位
        /// </summary>
        private int relayStart;
        /// <summary>
        /// 转接结束位
        /// </summary>
        private int relayEnd;
        /// <summary>
        /// 被叫号码起始位
        /// </summary>
        private int calledNumberStart;
        /// <summary>
        /// 被叫号码结束位
        /// </summary>
        private int calledNumberEnd;
        /// <summary>
        /// 话单类型起始位
        /// </summary>
        private int billTypeStart;
        /// <summary>
        /// 话单类型结束位
        /// </summary>
        private int billTypeEnd;
        /// <summary>
        /// 话单类型列表
        /// </summary>
        private List<BillType> billTypes;
        /// <summary>
        /// 话单类型字典
        /// </summary>
        private Dictionary<string, BillType> billTypeDict;
        #endregion

        #region 主叫起始时间数据格式
        /// <summary>
        /// 主叫起始时间-年份起始位
        /// </summary>
        private int callStartTimeYearStart;
        /// <summary>
        /// 主叫起始时间-年份结束位
        /// </summary>
        private int callStartTimeYearEnd;
        /// <summary>
        /// 主叫起始时间-月份起始位
        /// </summary>
        private int callStartTimeMonthStart;
        /// <summary>
        /// 主叫起始时间-月份结束位
        /// </summary>
        private int callStartTimeMonthEnd;
        /// <summary>
        /// 主叫起始时间-日期起始位
        /// </summary>
        private int callStartTimeDayStart;
        /// <summary>
        /// 主叫起始时间-日期结束位
        /// </summary>
        private int callStartTimeDayEnd;
        /// <summary>
        /// 主叫起始时间-小时起始位
        /// </summary>
        private int callStartTimeHourStart;
        /// <summary>
        /// 主叫起始时间-小时结束位
        /// </summary>
        private int callStartTimeHourEnd;
        /// <summary>
        /// 主叫起始时间-分钟起始位
        /// </summary>
        private int callStartTimeMinuteStart;
        /// <summary>
        /// 主叫起始时间-分钟结束位
        /// </summary>
        private int callStartTimeMinuteEnd;
        /// <summary>
        /// 主叫起始时间-秒起始位
        /// </summary>
        private int callStartTimeSecondStart;
        /// <summary>
        /// 主叫起始时间-秒结束位
        /// </summary>
        private int callStartTimeSecondEnd;
        /// <summary>
        /// 主叫起始时间-上下午起始位
        /// </summary>
        private int callStartTimeAmPmStart;
        /// <summary>
        /// 主叫起始时间-上下午结束位
        /// </summary>
        private int callStartTimeAmPmEnd;
        #endregion

        #region 主叫结束时间数据格式
        /// <summary>
        /// 是否包含主叫结束时间
        /// </summary>
        private bool containCallEndTime;
        /// <summary>
        /// 主叫结束时间-年份起始位
        /// </summary>
        private int callEndTimeYearStart;
        /// <summary>
        /// 主叫结束时间-年份结束位
        /// </summary>
        private int callEndTimeYearEnd;
        /// <summary>
        /// 主叫结束时间-月份起始位
        /// </summary>
        private int callEndTimeMonthStart;
        /// <summary>
        /// 主叫结束时间-月份结束位
        /// </summary>
        private int callEndTimeMonthEnd;
        /// <summary>
        /// 主叫结束时间-日期起始位
        /// </summary>
        private int callEndTimeDayStart;
        /// <summary>
        /// 主叫结束时间-日期结束位
        /// </summary>
        private int callEndTimeDayEnd;
        /// <summary>
        /// 主叫结束时间-小时起始位
        /// </summary>
        private int callEndTimeHourStart;
        /// <summary>
        /// 主叫结束时间-小时结束位
        /// </summary>
        private int callEndTimeHourEnd;
        /// <summary>
        /// 主叫结束时间-分钟起始位
        /// </summary>
        private int callEndTimeMinuteStart;
        /// <summary>
        /// 主叫结束时间-分钟结束位
        /// </summary>
        private int callEndTimeMinuteEnd;
        /// <summary>
        /// 主叫结束时间-秒起始位
        /// </summary>
        private int callEndTimeSecondStart;
        /// <summary>
        /// 主叫结束时间-秒结束位
        /// </summary>
        private int callEndTimeSecondEnd;
        #endregion

        #region 主叫时常数据格式
        /// <summary>
        /// 主叫时常-小时起始位
        /// </summary>
        private int callTimeSpanHourStart;
        /// <summary>
        /// 主叫时常-小时结束位
        /// </summary>
        private int callTimeSpanHourEnd;
        /// <summary>
        /// 主叫时常-分钟起始位
        /// </summary>
        private int callTimeSpanMinuteStart;
        /// <summary>
        /// 主叫时常-分钟结束位
        /// </summary>
        private int callTimeSpanMinuteEnd;
        /// <summary>
        /// 主叫时常-秒起始位
        /// </summary>
        private int callTimeSpanSecondStart;
        /// <summary>
        /// 主叫时常-秒结束位
        /// </summary>
        private int callTimeSpanSecondEnd;
        #endregion

        #endregion

        #region 控制命令格式

        /// <summary>
        /// 是否包含控制命令，如果有则使用命令方式采集，如果没有则使用通过话单方式采集
        /// </summary>
        private bool containCommand;
        /// <summary>
        /// 命令发送方式
        /// </summary>
        private string commandSendType;
        /// <summary>
        /// 命令发送时间间隔(毫秒)
        /// </summary>
        private int commandSendInterval;
        /// <summary>
        /// 16进制命令字节之间发送时间间隔(毫秒)
        /// </summary>
        private int commandHexSendInterval;
        /// <summary>
        /// 启动采集话单命令
        /// </summary>
        private string startSendBillCommand;
        /// <summary>
        /// 回复命令，话单机每发送一条话单会等待系统返回此命令
        /// </summary>
        private string replySendBillCommand;
        /// <summary>
        /// 停止采集话单命令
        /// </summary>
        private string stopSendBillCommand;
        /// <summary>
        /// 送受话态控制命令
        /// </summary>
        private string setPhoneClassCommand;
        /// <summary>
        /// 送受话态控制类型
        /// </summary>
        private Dictionary<int, int> phoneClassDict;
        /// <summary>
        /// 设置声光报警命令
        /// </summary>
        private string setAlarmCommand;
        /// <summary>
        /// 关闭声光报警命令
        /// </summary>
        private string closeAlarmCommand;
        #endregion

        /// <summary>
        /// billTypes starts as an empty list, so BillTypeDict can enumerate it before any types are
        /// added. billTypeDict stays null until its first read.
        /// </summary>
        public Machine()
        {
            this.billTypes = new List<BillType>();
            this.phoneClassDict = new Dictionary<int, int>();
            // Each class maps to itself, so key 2 gives 2. Entries can be remapped through
            // PhoneClassDict, which returns this same dictionary object.
            this.phoneClassDict[PHONE_CLASS_NONE] = PHONE_CLASS_NONE;
            this.phoneClassDict[PHONE_CLASS_LOCAL] = PHONE_CLASS_LOCAL;
            this.phoneClassDict[PHONE_CLASS_DOMESTIC] = PHONE_CLASS_DOMESTIC;
            this.phoneClassDict[PHONE_CLASS_OVERSEAS] = PHONE_CLASS_OVERSEAS;
        }

        #region getter/setter
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string BillData
        {
            get { return billData; }
            set { billData = value; }
        }
        /// <summary>
        /// Start and End are positions within a bill record. Nothing here checks them against
        /// BillData or against each other.
        /// </summary>
        public int CallNumberStart
        {
            get { return callNumberStart; }
            set { callNumberStart = value; }
        }
        public int CallNumberEnd
        {
            get { return callNumberEnd; }
            set { callNumberEnd = value; }
        }
        /// <summary>
        /// Length of an inclusive range: CallNumberStart 3 and CallNumberEnd 10 give 8. On a new
        /// Machine both are 0, which gives 1, not 0. An End below Start gives zero or a negative
        /// length, e.g. 5 and 3 give -1.
        /// </summary>
        public int CallNumberLength
        {
            get { return callNumberEnd - callNumberStart + 1; }
        }
        public int RelayStart
        {
            get { return relayStart; }
            set { relayStart = value; }
        }
        public int RelayEnd
        {
            get { return relayEnd; }
            set { relayEnd = value; }
        }
        /// <summary>
        /// The same inclusive rule applies here: RelayStart 11 and RelayEnd 12 give 2.
        /// </summary>
        public int RelayLength
        {
            get { return relayEnd - relayStart + 1; }
        }
        public int BillTypeStart
        {
            get { return billTypeStart; }
            set { billTypeStart = value; }
        }
        public int BillTypeEnd
        {
            get { return billTypeEnd; }
            set { billTypeEnd = value; }
        }
        /// <summary>
        /// BillTypeStart 0 and BillTypeEnd 1 give 2 positions.
        /// </summary>
        public int BillTypeLength
        {
            get { return billTypeEnd - billTypeStart + 1; }
        }
        /// <summary>
        /// Replacing the list after BillTypeDict has been read does not rebuild the dictionary,
        /// which keeps the entries from the old list.
        /// </summary>
        public List<BillType> BillTypes
        {
            get { return billTypes; }
            set { billTypes = value; }
        }
        /// <summary>
        /// The dictionary is built from billTypes on first read and then cached, so types added or
        /// removed afterwards are not reflected.
        /// </summary>
        public Dictionary<string, BillType> BillTypeDict
        {
            get
            {
                if (this.billTypeDict == null)
                {
                    this.billTypeDict = new Dictionary<string, BillType>();
                    foreach (BillType billType in this.billTypes)
                    {
                        // The indexer overwrites, so two types with the same Name leave only the
                        // later one. A null Name throws ArgumentNullException while the dictionary
                        // is being built.
                        this.billTypeDict[billType.Name] = billType;
                    }
                }
                return this.billTypeDict;
            }
        }
        public int CalledNumberStart
        {
            get { return calledNumberStart; }
            set { calledNumberStart = value; }
        }
        public int CalledNumberEnd
        {
            get { return calledNumberEnd; }
            set { calledNumberEnd = value; }
        }
        /// <summary>
        /// CalledNumberStart 13 and CalledNumberEnd 24 give 12 positions for the called number.
        /// </summary>
        public int CalledNumberLength
        {
            get { return calledNumberEnd - calledNumberStart + 1; }
        }
        public int CallStartTimeYearStart
        {
            get { return callStartTimeYearStart; }
            set { callStartTimeYearStart = value; }
        }
        public int CallStartTimeYearEnd
        {
            get { return callStartTimeYearEnd; }
            set { callStartTimeYearEnd = value; }
        }
        /// <summary>
        /// The width follows the layout: positions 0 to 3 give 4 for a four-digit year, and 0 to 1
        /// give 2.
        /// </summary>
        public int CallStartTimeYearLength
        {
            get { return callStartTimeYearEnd - callStartTimeYearStart + 1; }
        }
        public int CallStartTimeMonthStart
        {
            get { return callStartTimeMonthStart; }
            set { callStartTimeMonthStart = value; }
        }
        public int CallStartTimeMonthEnd
        {
            get { return callStartTimeMonthEnd; }
            set { callStartTimeMonthEnd = value; }
        }
        /// <summary>
        /// Month, day, hour, minute and second widths use the same End - Start + 1 rule; positions
        /// 4 to 5 give 2.
        /// </summary>
        public int CallStartTimeMonthLength
        {
            get { return callStartTimeMonthEnd - callStartTimeMonthStart + 1; }
        }
        public int CallStartTimeDayStart
        {
            get { return callStartTimeDayStart; }
            set { callStartTimeDayStart = value; }
        }
        public int CallStartTimeDayEnd
        {
            get { return callStartTimeDayEnd; }
            set { callStartTimeDayEnd = value; }
        }
        /// <summary>
        /// Positions 6 to 7 give a day width of 2; a single-position day such as 6 to 6 gives 1.
        /// </summary>
        public int CallStartTimeDayLength
        {
            get { return callStartTimeDayEnd - callStartTimeDayStart + 1; }
        }
        public int CallStartTimeHourStart
        {
            get { return callStartTimeHourStart; }
            set { callStartTimeHourStart = value; }
        }
        public int CallStartTimeHourEnd
        {
            get { return callStartTimeHourEnd; }
            set { callStartTimeHourEnd = value; }
        }
        /// <summary>
        /// Hour positions 8 to 9 give 2. Whether the hour is 12- or 24-hour is not recorded here;
        /// only the AM/PM positions below hint at it.
        /// </summary>
        public int CallStartTimeHourLength
        {
            get { return callStartTimeHourEnd - callStartTimeHourStart + 1; }
        }
        public int CallStartTimeMinuteStart
        {
            get { return callStartTimeMinuteStart; }
            set { callStartTimeMinuteStart = value; }
        }
        public int CallStartTimeMinuteEnd
        {
            get { return callStartTimeMinuteEnd; }
            set { callStartTimeMinuteEnd = value; }
        }
        /// <summary>
        /// Minute positions 10 to 11 give 2.
        /// </summary>
        public int CallStartTimeMinuteLength
        {
            get { return callStartTimeMinuteEnd - callStartTimeMinuteStart + 1; }
        }
        public int CallStartTimeSecondStart
        {
            get { return callStartTimeSecondStart; }
            set { callStartTimeSecondStart = value; }
        }
        public int CallStartTimeSecondEnd
        {
            get { return callStartTimeSecondEnd; }
            set { callStartTimeSecondEnd = value; }
        }
        /// <summary>
        /// Second positions 12 to 13 give 2.
        /// </summary>
        public int CallStartTimeSecondLength
        {
            get { return callStartTimeSecondEnd - callStartTimeSecondStart + 1; }
        }
        public int CallStartTimeAmPmStart
        {
            get { return callStartTimeAmPmStart; }
            set { callStartTimeAmPmStart = value; }
        }
        public int CallStartTimeAmPmEnd
        {
            get { return callStartTimeAmPmEnd; }
            set { callStartTimeAmPmEnd = value; }
        }
        /// <summary>
        /// Width of the AM/PM marker. As with every Length, an unset pair with both positions at 0
        /// still reports 1.
        /// </summary>
        public int CallStartTimeAmPmLength
        {
            get { return callStartTimeAmPmEnd - callStartTimeAmPmStart + 1; }
        }
        /// <summary>
        /// This is only a flag; the CallEndTime positions are stored whether or not it is set.
        /// </summary>
        public bool ContainCallEndTime
        {
            get { return containCallEndTime; }
            set { containCallEndTime = value; }
        }
        public int CallEndTimeYearStart
        {
            get { return callEndTimeYearStart; }
            set { callEndTimeYearStart = value; }
        }
        public int CallEndTimeYearEnd
        {
            get { return callEndTimeYearEnd; }
            set { callEndTimeYearEnd = value; }
        }
        /// <summary>
        /// The end-time year follows the same inclusive rule; positions 20 to 23 give 4.
        /// </summary>
        public int CallEndTimeYearLength
        {
            get { return callEndTimeYearEnd - callEndTimeYearStart + 1; }
        }
        public int CallEndTimeMonthStart
        {
            get { return callEndTimeMonthStart; }
            set { callEndTimeMonthStart = value; }
        }
        public int CallEndTimeMonthEnd
        {
            get { return callEndTimeMonthEnd; }
            set { callEndTimeMonthEnd = value; }
        }
        /// <summary>
        /// End-time month positions 24 to 25 give 2.
        /// </summary>
        public int CallEndTimeMonthLength
        {
            get { return callEndTimeMonthEnd - callEndTimeMonthStart + 1; }
        }
        public int CallEndTimeDayStart
        {
            get { return callEndTimeDayStart; }
            set { callEndTimeDayStart = value; }
        }
        public int CallEndTimeDayEnd
        {
            get { return callEndTimeDayEnd; }
            set { callEndTimeDayEnd = value; }
        }
        /// <summary>
        /// End-time day positions 26 to 27 give 2.
        /// </summary>
        public int CallEndTimeDayLength
        {
            get { return callEndTimeDayEnd - callEndTimeDayStart + 1; }
        }
        public int CallEndTimeHourStart
        {
            get { return callEndTimeHourStart; }
            set { callEndTimeHourStart = value; }
        }
        public int CallEndTimeHourEnd
        {
            get { return callEndTimeHourEnd; }
            set { callEndTimeHourEnd = value; }
        }
        /// <summary>
        /// End-time hour positions 28 to 29 give 2.
        /// </summary>
        public int CallEndTimeHourLength
        {
            get { return callEndTimeHourEnd - callEndTimeHourStart + 1; }
        }
        public int CallEndTimeMinuteStart
        {
            get { return callEndTimeMinuteStart; }
            set { callEndTimeMinuteStart = value; }
        }
        public int CallEndTimeMinuteEnd
        {
            get { return callEndTimeMinuteEnd; }
            set { callEndTimeMinuteEnd = value; }
        }
        /// <summary>
        /// End-time minute positions 30 to 31 give 2.
        /// </summary>
        public int CallEndTimeMinuteLength
        {
            get { return callEndTimeMinuteEnd - callEndTimeMinuteStart + 1; }
        }
        public int CallEndTimeSecondStart
        {
            get { return callEndTimeSecondStart; }
            set { callEndTimeSecondStart = value; }
        }
        public int CallEndTimeSecondEnd
        {
            get { return callEndTimeSecondEnd; }
            set { callEndTimeSecondEnd = value; }
        }
        /// <summary>
        /// End-time second positions 32 to 33 give 2. When ContainCallEndTime is false and these
        /// stay at 0, this still returns 1.
        /// </summary>
        public int CallEndTimeSecondLength
        {
            get { return callEndTimeSecondEnd - callEndTimeSecondStart + 1; }
        }
        public int CallTimeSpanHourStart
        {
            get { return callTimeSpanHourStart; }
            set { callTimeSpanHourStart = value; }
        }
        public int CallTimeSpanHourEnd
        {
            get { return callTimeSpanHourEnd; }
            set { callTimeSpanHourEnd = value; }
        }
        /// <summary>
        /// Duration hour positions 40 to 41 give 2. Each duration part has its own pair, so the
        /// hour, minute and second widths can differ.
        /// </summary>
        public int CallTimeSpanHourLength
        {
            get { return callTimeSpanHourEnd - callTimeSpanHourStart + 1; }
        }
        public int CallTimeSpanMinuteStart
        {
            get { return callTimeSpanMinuteStart; }
            set { callTimeSpanMinuteStart = value; }
        }
        public int CallTimeSpanMinuteEnd
        {
            get { return callTimeSpanMinuteEnd; }
            set { callTimeSpanMinuteEnd = value; }
        }
        /// <summary>
        /// Duration minute positions 42 to 43 give 2.
        /// </summary>
        public int CallTimeSpanMinuteLength
        {
            get { return callTimeSpanMinuteEnd - callTimeSpanMinuteStart + 1; }
        }
        public int CallTimeSpanSecondStart
        {
            get { return callTimeSpanSecondStart; }
            set { callTimeSpanSecondStart = value; }
        }
        public int CallTimeSpanSecondEnd
        {
            get { return callTimeSpanSecondEnd; }
            set { callTimeSpanSecondEnd = value; }
        }
        /// <summary>
        /// Duration second positions 44 to 45 give 2.
        /// </summary>
        public int CallTimeSpanSecondLength
        {
            get { return callTimeSpanSecondEnd - callTimeSpanSecondStart + 1; }
        }
        /// <summary>
        /// This is only a flag; the command strings below are kept whatever its value.
        /// </summary>
        public bool ContainCommand
        {
            get { return containCommand; }
            set { containCommand = value; }
        }
        public string CommandSendType
        {
            get { return commandSendType; }
            set { commandSendType = value; }
        }
        /// <summary>
        /// This is a plain millisecond value with no range check, so 0 or a negative number is
        /// stored as given.
        /// </summary>
        public int CommandSendInterval
        {
            get { return commandSendInterval; }
            set { commandSendInterval = value; }
        }
        public int CommandHexSendInterval
        {
            get { return commandHexSendInterval; }
            set { commandHexSendInterval = value; }
        }
        /// <summary>
        /// The command strings are stored exactly as set, with no parsing or validation here.
        /// </summary>
        public string StartSendBillCommand
        {
            get { return startSendBillCommand; }
            set { startSendBillCommand = value; }
        }
        public string ReplySendBillCommand
        {
            get { return replySendBillCommand; }
            set { replySendBillCommand = value; }
        }
        public string StopSendBillCommand
        {
            get { return stopSendBillCommand; }
            set { stopSendBillCommand = value; }
        }
        public string SetPhoneClassCommand
        {
            get { return setPhoneClassCommand; }
            set { setPhoneClassCommand = value; }
        }
        /// <summary>
        /// The getter returns the live dictionary without a setter. It cannot be replaced, but its
        /// entries can be changed, added or removed.
        /// </summary>
        public Dictionary<int, int> PhoneClassDict
        {
            get { return phoneClassDict; }
        }
        public string SetAlarmCommand
        {
            get { return setAlarmCommand; }
            set { setAlarmCommand = value; }
        }
        public string CloseAlarmCommand
        {
            get { return closeAlarmCommand; }
            set { closeAlarmCommand = value; }
        }
        #endregion
    }

    /// <summary>
    /// 话单类型
    /// </summary>
    public class BillType
    {
        /// <summary>
        /// 名称
        /// </summary>
        private string name;
        /// <summary>
        /// 是否是计费数据
        /// </summary>
        private bool isCharge;
        /// <summary>
        /// 描述
        /// </summary>
        private string desc;

        /// <summary>
        /// Used as the key when Machine.BillTypeDict is built, so a null Name fails there and
        /// duplicates collapse to the last one.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool IsCharge
        {
            get { return isCharge; }
            set { isCharge = value; }
        }
        public string Desc
        {
            get { return desc; }
            set { desc = value; }
        }
    }
}
