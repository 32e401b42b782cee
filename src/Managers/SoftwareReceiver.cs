/*
 * Polls the output of an external billing program and turns each record into a PhoneBill. The
 * source is either a database opened through OLE DB or a set of daily fixed-width text files. Each
 * bill is stored through phoneBillService unless an identical bill already exists. The constructor
 * loads the Software definition that names the columns, offsets and formats, and prepares the
 * connection string or data directory. Start launches MonitorThread, which every interval minutes
 * walks each day from lastProcessDate up to today and saves the last finished day as a setting, so
 * a restart resumes there.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using log4net;
using Syrovio.Phone.Models;
using Syrovio.Phone.Services;
using Syrovio.Phone.Utils;

namespace Syrovio.Phone.Managers
{
    public class SoftwareReceiver : Receiver
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoftwareReceiver));
                
        /// <summary>
        /// Describes the source: its Type, the DB query or the file naming, and the field names or
        /// fixed-width offsets used to pull out each value.
        /// </summary>
        private Software software;

        private Thread thread;
        private int interval;
        private string dataFilePath;
        private string password;
        private string connectionString;
        private DateTime lastDataFileWriteTime;
        /// <summary>
        /// Start of the catch-up range. It is advanced and saved each time a day finishes without
        /// error.
        /// </summary>
        private DateTime lastProcessDate;
        /// <summary>
        /// The two calls made for each date, one for the previous day's file and one for the day's
        /// own file, each keep their own last-seen write time and date, so they don't overwrite
        /// each other's cache.
        /// </summary>
        private DateTime lastYesterdayFileWriteTime;
        private DateTime lastTodayFileWriteTime;
        private DateTime lastYesterdayProcessDate;
        private DateTime lastTodayProcessDate;

        public SoftwareReceiver()
        {
            software = SoftwareManager.LoadSoftware(Path.Combine(Util.GetDataDirectory(), "Softwares", appSettingsManager.GetSetting("Receiver.Software.File")));
            interval = Convert.ToInt32(appSettingsManager.GetSetting("Receiver.Software.Interval"));

            string lastProcessDateStr = appSettingsManager.GetSetting("Receiver.Software.LastProcessDate");
            // An empty setting starts from the current day, so the first run collects only today's
            // records.
            if (lastProcessDateStr == null || lastProcessDateStr.Trim().Length == 0)
            {
                lastProcessDate = DateTime.Now;
            }
            else
            {
                lastProcessDate = DateTime.Parse(lastProcessDateStr);
            }

            dataFilePath = appSettingsManager.GetSetting("Receiver.Software.DataFilePath");
            password = appSettingsManager.GetSetting("Receiver.Software.Password");

            if (software.Type == Software.TYPE_DB)
            {
                // The template's literal DataFilePath and DbPassword tokens are replaced with the
                // configured path and password. A null password leaves its token in place.
                connectionString = software.DbConnectionString.Replace("DataFilePath", dataFilePath);
                if (password != null)
                {
                    connectionString = connectionString.Replace("DbPassword", password);
                }
            }
            else if (software.Type == Software.TYPE_FILE)
            {
                // File sources are named per day, so only the directory part is kept, e.g.
                // C:\bills\x.txt gives C:\bills. A path with no separator makes LastIndexOf return
                // -1, and Substring then throws.
                dataFilePath = dataFilePath.Substring(0, dataFilePath.LastIndexOf(Path.DirectorySeparatorChar));
            }
        }

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
            isRunning = true;
            
            thread = new Thread(new ThreadStart(MonitorThread));
            thread.Start();
        }

        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // Only clears the flag. MonitorThread notices it after its current pass and sleep,
            // which can be up to interval minutes later.
            isRunning = false;
        }

        public override string Status
        {
	        get
	        {
                if (!isRunning)
                {
                    return "启动失败";
                }
                return "正常";
	        }
        }

        public override string ToString()
        {
            return appSettingsManager.GetSetting("Receiver.Software.Name");
        }

        /// <summary>
        /// 監控綫程
        /// </summary>
        private void MonitorThread()
        {
            while (isRunning)
            {
                DateTime today = DateTime.Now;
                // Example: with lastProcessDate on day 3 and today on day 5, each pass runs days
                // 3, 4 and 5. The last recorded day is always run again because the range includes
                // it.
                for (DateTime date = lastProcessDate.Date; date <= today.Date; date = date.AddDays(1))
                {
                    bool isFinishAllProcess = true;
                    if(software.Type == Software.TYPE_DB)
                    {
                        isFinishAllProcess = ProcessDbPhoneBills(date);
                    }
                    else if (software.Type == Software.TYPE_FILE)
                    {
                        // For a file source, each date D reads both D-1's file and D's own file.
                        // The day counts as finished only if both reads succeed.
                        bool isFinishProcessYesterday = ProcessFilePhoneBills(date.AddDays(-1), true);
                        bool isFinishProcessToday = ProcessFilePhoneBills(date, false);
                        isFinishAllProcess = isFinishProcessYesterday && isFinishProcessToday;
                    }
                    
                    if (isFinishAllProcess)
                    {
                        // Only a finished day moves the start forward. Because dates rise through
                        // the loop, the value ends at the latest day in the pass that succeeded.
                        lastProcessDate = date;
                        try
                        {
                            appSettingsManager.UpdateSetting("Receiver.Software.LastProcessDate", date.ToString("yyyy-MM-dd"));
                        }
                        catch (Exception e)
                        {
                            logger.Error("", e);
                        }
                    }
                }

                try
                {
                    // interval is in minutes, e.g. 5 gives 300000 ms. An Interrupt wakes the
                    // thread early, and the exception is swallowed so the loop goes on.
                    Thread.Sleep(interval * 60 * 1000);
                }
                catch (ThreadInterruptedException)
                {
                }
            }
        }

        private bool ProcessDbPhoneBills(DateTime date)
        {
            bool isFinish = true;

            try {
                 FileInfo fileInfo = new FileInfo(dataFilePath);
                // The query is skipped only when the database file is unchanged since the last
                // query and this date is already the recorded last processed day. Otherwise it
                // runs again.
                if (fileInfo.LastWriteTime == lastDataFileWriteTime && lastProcessDate == date)
                {
                    return true;
                }
                lastDataFileWriteTime = fileInfo.LastWriteTime;
            } catch (Exception e) {
                // A failed file check is only logged, and the query below still runs.
                logger.Error("", e);
            }

            OleDbConnection conn = new OleDbConnection();
            conn.ConnectionString = connectionString;

            try
            {
                conn.Open();

                OleDbCommand cmd = conn.CreateCommand();
                // The DbQuerySql placeholders {0} and {1} receive the day before and the day after
                // date, as yyyy-MM-dd. Each query therefore spans three days, and IsPhoneBillExist
                // filters out the overlapping rows.
                string sql = String.Format(software.DbQuerySql, date.AddDays(-1).ToString("yyyy-MM-dd"), date.AddDays(1).ToString("yyyy-MM-dd"));
                cmd.CommandText = sql;
                
                OleDbDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    PhoneBill phoneBill = new PhoneBill();
                    phoneBill.CallNumber = GetCallNumber(dr[software.CallNumberField].ToString().Trim());
                    phoneBill.CalledNumber = dr[software.CalledNumberField].ToString().Trim();
                    DateTime callStartTime;
                    // An empty CallStartDateField means one column holds both date and time.
                    // Otherwise the date and time columns are parsed separately and then joined.
                    if (software.CallStartDateField.Trim().Length == 0)
                    {
                        callStartTime = GetCallStartTime(dr[software.CallStartTimeField].ToString().Trim(), software.CallStartTimeFormat);
                    }
                    else
                    {
                        callStartTime = GetCallStartTime(dr[software.CallStartDateField].ToString().Trim(), software.CallStartDateFormat, dr[software.CallStartTimeField].ToString().Trim(), software.CallStartTimeFormat);
                    }
                    phoneBill.CallStartTime = callStartTime;
                    // A CallTimeSpanType that matches neither constant leaves CallTimeSpan at its
                    // default.
                    if (software.CallTimeSpanType == (int)Constants.COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE.HHMMSS)
                    {
                        phoneBill.CallTimeSpan = GetCallTimeSpan(dr[software.CallTimeSpanField].ToString().Trim());
                    }
                    else if (software.CallTimeSpanType == (int)Constants.COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE.INT)
                    {
                        phoneBill.CallTimeSpan = int.Parse(dr[software.CallTimeSpanField].ToString().Trim());
                    }                    
                    phoneBill.Money = GetMoney(dr[software.MoneyField].ToString().Trim());
                    phoneBill.CalledArea = dr[software.CalledAreaField].ToString().Trim();

                    if (!phoneBillService.IsPhoneBillExist(phoneBill))
                    {
                        phoneBillService.CreatePhoneBill(phoneBill);
                    }
                }
                dr.Close();

                conn.Close();
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                logger.Error("", e);
                // Any failure while opening, querying or reading marks the day unfinished, so
                // lastProcessDate stays put and the day is tried again on the next pass.
                isFinish = false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }

            return isFinish;
        }

        private bool ProcessFilePhoneBills(DateTime date, bool isYesterday)
        {
            bool isFinish = true;

            // The day's file name is the date formatted by FilenameFormat plus FilenameExt, joined
            // to the data directory.
            string filename = date.ToString(software.FilenameFormat) + software.FilenameExt;
            string fullFilename = Path.Combine(dataFilePath, filename);
            FileInfo fileInfo = new FileInfo(fullFilename);

            if (!fileInfo.Exists)
            {
                // A missing file counts as finished, so a day with no file does not hold back
                // lastProcessDate.
                return true;
            }

            if (isYesterday)
            {
                if (fileInfo.LastWriteTime == lastYesterdayFileWriteTime && date == lastYesterdayProcessDate)
                {
                    return true;
                }
                // The cache is updated before reading. A read that fails here is therefore skipped
                // on later passes until the file changes again.
                lastYesterdayFileWriteTime = fileInfo.LastWriteTime;
                lastYesterdayProcessDate = date;
            }
            else
            {
                if (fileInfo.LastWriteTime == lastTodayFileWriteTime && date == lastTodayProcessDate)
                {
                    return true;
                }
                lastTodayFileWriteTime = fileInfo.LastWriteTime;
                lastTodayProcessDate = date;
            }

            string[] dataLines = null;

            try
            {
                // Read with Encoding.Default, the system's ANSI code page.
                dataLines = File.ReadAllLines(fullFilename, Encoding.Default);

                if (dataLines != null && dataLines.Length > 0)
                {
                    for (int i = 0; i < dataLines.Length; i++)
                    {
                        // Each line is parsed in its own try, so a short or malformed line is
                        // skipped silently and does not mark the day unfinished.
                        try
                        {
                            string dataLine = dataLines[i];
                            // Fields are fixed-width: each is taken by start offset and length
                            // from the Software definition and then trimmed. For example, start 0
                            // and length 8 take the first eight characters.
                            string callNumber = dataLine.Substring(software.CallNumberStart, software.CallNumberLength).Trim();
                            string calledNumber = dataLine.Substring(software.CalledNumberStart, software.CalledNumberLength).Trim();
                            string callStartTime = dataLine.Substring(software.CallStartTimeStart, software.CallStartTimeLength).Trim();
                            string callTimeSpan = dataLine.Substring(software.CallTimeSpanStart, software.CallTimeSpanLength).Trim();
                            string money = dataLine.Substring(software.MoneyStart, software.MoneyLength).Trim();
                            string calledArea = "";
                            if (software.CalledAreaLength != 0)
                            {
                                // A zero CalledAreaLength means the file has no area column, and
                                // the area stays empty. Unlike the other fields, this value is not
                                // trimmed.
                                calledArea = dataLine.Substring(software.CalledAreaStart, software.CalledAreaLength);
                            }

                            PhoneBill phoneBill = new PhoneBill();
                            phoneBill.CallNumber = callNumber;
                            phoneBill.CalledNumber = calledNumber;
                            phoneBill.CallStartTime = GetCallStartTime(callStartTime, software.CallStartTimeFormat);
                            if (software.CallTimeSpanType == (int)Constants.COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE.HHMMSS)
                            {
                                phoneBill.CallTimeSpan = GetCallTimeSpan(callTimeSpan);
                            }
                            else if (software.CallTimeSpanType == (int)Constants.COLLECTION_SOFTWARE_CALL_TIMESPAN_TYPE.INT)
                            {
                                phoneBill.CallTimeSpan = int.Parse(callTimeSpan);
                            }
                            phoneBill.Money = GetMoney(money);
                            phoneBill.CalledArea = calledArea;
                            if (!phoneBillService.IsPhoneBillExist(phoneBill))
                            {
                                phoneBillService.CreatePhoneBill(phoneBill);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                logger.Error("", e);
                isFinish = false;
            }
            return isFinish;
        }

        private string GetCallNumber(string callNumber)
        {
            // Removes every non-digit, e.g. "(010) 555-1234" becomes "0105551234".
            return Regex.Replace(callNumber, @"[^\d]*", "");
        }

        private DateTime GetCallStartTime(string dateTimeStr, string format)
        {
            DateTime callStartTime = new DateTime();

            try
            {
                // A null provider means the current culture. On a parse failure the error is
                // logged and DateTime.MinValue is returned, so the bill is still stored.
                callStartTime = DateTime.ParseExact(dateTimeStr, format, null);
            }
            catch (Exception e)
            {
                logger.Error("", e);
            }
            
            return callStartTime;
        }

        private DateTime GetCallStartTime(string dateStr, string dateFormat, string timeStr, string timeFormat)
        {
            DateTime callStartTime = new DateTime();

            try
            {
                DateTime dateTmp = DateTime.ParseExact(dateStr, dateFormat, null);
                DateTime timeTmp = DateTime.ParseExact(timeStr, timeFormat, null);

                // Keeps only the date part of the first value and the time part of the second,
                // joins them as text and parses the result back.
                callStartTime = Convert.ToDateTime(dateTmp.ToString("yyyy-MM-dd") + " " + timeTmp.ToString("HH:mm:ss"));
            }
            catch (Exception e)
            {
                logger.Error("", e);
            }
            
            return callStartTime;
        }

        private int GetCallTimeSpan(string time)
        {
            int callTimeSpan = 0;
            DateTime timeObj = new DateTime();
            try
            {
                timeObj = Convert.ToDateTime(time);

                // Parsed as a time of day, e.g. "01:02:03" gives 1*3600 + 2*60 + 3 = 3723. A value
                // that is not a valid time, such as 24 hours or more, yields 0.
                callTimeSpan = timeObj.Hour * 3600 + timeObj.Minute * 60 + timeObj.Second;
            }
            catch (Exception e)
            {
                logger.Error("", e);
            }

            return callTimeSpan;
        }

        private decimal GetMoney(string moneyStr)
        {
            decimal money = 0;
            try
            {
                // An unparsable amount is logged and recorded as 0.
                money = decimal.Parse(moneyStr);
            }
            catch (Exception e)
            {
                logger.Error("", e);
            }

            return money;
        }
    }
}
