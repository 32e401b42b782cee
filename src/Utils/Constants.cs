namespace Syrovio.Phone.Utils
{
    /// <summary>
    /// 常量定义
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// 计费软件话单读取方式
        /// </summary>
        public enum COLLECTION_SOFTWARE_TYPE { DB = 0, FILE = 1 }

        /// <summary>
        /// 计费软件数据库类型
        /// </summary>
        public enum COLLECTION_SOFTWARE_DB_TYPE { SQL = 1 }

        /// <summary>
        /// 计费软件文件类型
        /// </summary>
        public enum COLLECTION_SOFTWARE_FILE_TYPE { TXT = 0 }

        /// <summary>
        /// 计费软件通话时长类型
        /// </summary>
        public enum COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE { HHMMSS = 0, INT = 1 }
    }
}
