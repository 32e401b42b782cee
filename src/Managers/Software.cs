/*
 * Holds the settings for reading call records from one of two kinds of source. A database source
 * uses a connection string, a query and the column name for each call attribute. A file source
 * uses a filename pattern and extension, plus start and end character positions for each
 * attribute. The integer constants supply the values for Type, DbType and FileType. The class only
 * stores values and validates none of them; its only logic is the Length properties, which derive
 * a field's inclusive width from its start and end positions.
 */
using System;

namespace Syrovio.Phone.Managers
{
    public class Software
    {
        /// <summary>
        /// TYPE_DB selects the database region's fields below, and TYPE_FILE selects the file
        /// region's fields.
        /// </summary>
        public const int TYPE_DB = 0;
        public const int TYPE_FILE = 1;

        /// <summary>
        /// These are plain int constants, so DbType, like Type and FileType, will accept any
        /// integer, not only the values defined here.
        /// </summary>
        public const int DB_TYPE_OLE_DB = 0;
        public const int DB_TYPE_SQL_SERVER = 1;

        /// <summary>
        /// FILE_TYPE_POSITION goes with the start/end offsets in the field-position region, and
        /// FILE_TYPE_SEPARATOR with delimited files.
        /// </summary>
        public const int FILE_TYPE_POSITION = 0;
        public const int FILE_TYPE_SEPARATOR = 1;

        #region 基本信息
        private string name;
        /// <summary>
        /// An int field defaults to 0, so a new instance reports TYPE_DB until Type is set.
        /// </summary>
        private int type;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        #endregion

        #region 数据库类型使用的字段
        /// <summary>
        /// Because dbType also defaults to 0, an unset instance reports DB_TYPE_OLE_DB.
        /// </summary>
        private int dbType;
        private string dbConnectionString;
        private string dbQuerySql;

        public int DbType
        {
            get { return dbType; }
            set { dbType = value; }
        }

        public string DbConnectionString
        {
            get { return dbConnectionString; }
            set { dbConnectionString = value; }
        }

        public string DbQuerySql
        {
            get { return dbQuerySql; }
            set { dbQuerySql = value; }
        }
        #endregion

        #region 数据库字段的列名
        /// <summary>
        /// These hold column names rather than values. Any that are never set stay null, not empty.
        /// </summary>
        private string callNumberField;
        private string calledNumberField;
        private string calledAreaField;
        private string callStartDateField;
        private string callStartTimeField;
        private string callTimeSpanField;
        private string moneyField;

        public string CallNumberField
        {
            get { return callNumberField; }
            set { callNumberField = value; }
        }

        public string CalledNumberField
        {
            get { return calledNumberField; }
            set { calledNumberField = value; }
        }

        public string CalledAreaField
        {
            get { return calledAreaField; }
            set { calledAreaField = value; }
        }

        public string CallStartDateField
        {
            get { return callStartDateField; }
            set { callStartDateField = value; }
        }

        public string CallStartTimeField
        {
            get { return callStartTimeField; }
            set { callStartTimeField = value; }
        }

        public string CallTimeSpanField
        {
            get { return callTimeSpanField; }
            set { callTimeSpanField = value; }
        }

        public string MoneyField
        {
            get { return moneyField; }
            set { moneyField = value; }
        }
        #endregion

        #region 文件类型使用的字段
        /// <summary>
        /// fileType defaults to 0, which is FILE_TYPE_POSITION.
        /// </summary>
        private int fileType;
        private string filenameFormat;
        private string filenameExt;

        public int FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        public string FilenameFormat
        {
            get { return filenameFormat; }
            set { filenameFormat = value; }
        }

        public string FilenameExt
        {
            get { return filenameExt; }
            set { filenameExt = value; }
        }
        #endregion

        #region 字段位置
        //电话号码字段开始位置
        private int callNumberStart;
        //电话号码字段结束位置
        private int callNumberEnd;
        //被叫电话号码字段开始位置
        private int calledNumberStart;
        //被叫电话号码字段结束位置
        private int calledNumberEnd;
        //通话时间开始位置
        private int callStartTimeStart;
        //通话时间结束位置
        private int callStartTimeEnd;
        //通话长度开始位置
        private int callTimeSpanStart;
        //通话长度结束位置
        private int callTimeSpanEnd;
        //被叫地区开始位置
        private int calledAreaStart;
        //被叫地区结束位置
        private int calledAreaEnd;
        //通话费用开始位置
        private int moneyStart;
        //通话费用结束位置
        private int moneyEnd;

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
        /// Both ends are inclusive. For example, start 3 and end 13 gives 13 - 3 + 1 = 11. With
        /// both left at 0 the result is 1, not 0, and an end below start - 1 gives a negative
        /// width.
        /// </summary>
        public int CallNumberLength
        {
            get { return callNumberEnd - callNumberStart + 1; }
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
        /// Uses the same inclusive rule. For example, start 20 and end 30 gives 11 characters.
        /// </summary>
        public int CalledNumberLength
        {
            get { return calledNumberEnd - calledNumberStart + 1; }
        }

        public int CallStartTimeStart
        {
            get { return callStartTimeStart; }
            set { callStartTimeStart = value; }
        }
        public int CallStartTimeEnd
        {
            get { return callStartTimeEnd; }
            set { callStartTimeEnd = value; }
        }
        /// <summary>
        /// Gives the inclusive width of the start-time field. It returns 1 on a fresh instance.
        /// </summary>
        public int CallStartTimeLength
        {
            get { return callStartTimeEnd - callStartTimeStart + 1; }
        }

        public int CallTimeSpanStart
        {
            get { return callTimeSpanStart; }
            set { callTimeSpanStart = value; }
        }
        public int CallTimeSpanEnd
        {
            get { return callTimeSpanEnd; }
            set { callTimeSpanEnd = value; }
        }
        /// <summary>
        /// Gives the inclusive width of the call-duration field. Start 40 and end 45 gives 6.
        /// </summary>
        public int CallTimeSpanLength
        {
            get { return callTimeSpanEnd - callTimeSpanStart + 1; }
        }

        public int CalledAreaStart
        {
            get { return calledAreaStart; }
            set { calledAreaStart = value; }
        }
        public int CalledAreaEnd
        {
            get { return calledAreaEnd; }
            set { calledAreaEnd = value; }
        }
        /// <summary>
        /// Gives the inclusive width of the called-area field. Nothing checks that it stays clear
        /// of the other fields' ranges.
        /// </summary>
        public int CalledAreaLength
        {
            get { return calledAreaEnd - calledAreaStart + 1; }
        }

        public int MoneyStart
        {
            get { return moneyStart; }
            set { moneyStart = value; }
        }
        public int MoneyEnd
        {
            get { return moneyEnd; }
            set { moneyEnd = value; }
        }
        /// <summary>
        /// Gives the inclusive width of the money field, using the same end - start + 1 rule as the
        /// other Length properties.
        /// </summary>
        public int MoneyLength
        {
            get { return moneyEnd - moneyStart + 1; }
        }
        #endregion

        #region 额外的字段信息
        /// <summary>
        /// These format strings describe how the start date and time text is written. They are null
        /// until set.
        /// </summary>
        private string callStartDateFormat;
        private string callStartTimeFormat;
        /// <summary>
        /// No constants for callTimeSpanType are defined in this class. Its default is 0.
        /// </summary>
        private int callTimeSpanType;

        public string CallStartDateFormat
        {
            get { return callStartDateFormat; }
            set { callStartDateFormat = value; }
        }

        public string CallStartTimeFormat
        {
            get { return callStartTimeFormat; }
            set { callStartTimeFormat = value; }
        }

        public int CallTimeSpanType
        {
            get { return callTimeSpanType; }
            set { callTimeSpanType = value; }
        }
        #endregion

        /// <summary>
        /// The constructor sets nothing. Every string starts as null and every int as 0, so each
        /// Length property returns 1 until its positions are assigned.
        /// </summary>
        public Software()
        {
        }
    }
}
