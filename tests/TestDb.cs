/*
 * Gives the tests direct SQL access to the test database through Npgsql, plus a polling helper for
 * work that other threads finish. Each call opens its own connection. The assembly attribute runs
 * tests one at a time, because all of them share this one database and the AppManager singleton.
 */
using System;
using System.Threading;
using Npgsql;
using Syrovio.Phone.Managers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Syrovio.Phone.Tests
{
    /// <summary>
    /// 测试库（syrovio_phone_test，见 hibernate.cfg.xml）的辅助方法
    /// </summary>
    public static class TestDb
    {
        public const string ConnectionString = "Host=127.0.0.1;Database=syrovio_phone_test;Username=syrovio;Password=syrovio";

        public static object Scalar(string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// 清除测试数据，保留初始的三个默认区域和四个费率
        /// </summary>
        public static void Reset()
        {
            // The three kept areas are the one with type 0 and no code, type 1 with code 0, and
            // type 2 with code 00.
            Scalar("DELETE FROM phone_bill; DELETE FROM discount_period; DELETE FROM phone_area_prefix;"
                + " DELETE FROM phone_area WHERE NOT ((type = 0 AND code IS NULL) OR (type = 1 AND code = '0') OR (type = 2 AND code = '00'));"
                + " DELETE FROM phone_rate WHERE id NOT IN (1, 3, 5, 6);");
        }

        public static long BillCount(string where)
        {
            // The where text is inserted as written, so callers pass SQL conditions such as
            // is_sended; the count comes back as a long.
            return (long)Scalar("SELECT count(*) FROM phone_bill WHERE " + where);
        }

        public static void Setting(string key, string value)
        {
            // Writes through the shared AppManager, so the code under test sees the new value.
            AppManager.GetInstance().AppSettingsManager.UpdateSetting(key, value);
        }

        public static bool WaitFor(Func<bool> condition, int tries = 100)
        {
            // Polls every 100 ms and returns true at the first success; the default 100 tries give
            // up with false after about 10 seconds.
            for (int i = 0; i < tries; i++)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
