/*
 * Pushes one phone bill to a remote PMS server as an HTTP GET whose query string carries the bill
 * fields, then reads the reply as text. Send builds the URL from the configured base URL and logs
 * it. It maps the reply body to RESULT_SUCCESS, RESULT_FAIL or an empty string. Any exception
 * instead sets isSendError, which Status reads to report whether the server could be reached. The
 * URL and hotel ID are read once, in the constructor.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using log4net;
using Syrovio.Phone.Models;
using Syrovio.Phone.Utils;

namespace Syrovio.Phone.Managers
{
    public class ServerSender : Sender
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ServerSender));

        private string serverUrl;
        private string hotelID;

        public ServerSender()
        {
            serverUrl = appSettingsManager.GetSetting("PMS.Sender.Server.URL");
            hotelID = appSettingsManager.GetSetting("PMS.Sender.Server.HotelID");
        }

        protected override string Send(PhoneBill phoneBill)
        {
            try
            {
                string url = serverUrl + "/rest/create_phone_bill?" + GetServerSendData(phoneBill);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                logger.Info("服务器端方式发送: " + url);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        string resultXml = streamReader.ReadToEnd();
                        logger.Info("服务器端方式发送结果: " + resultXml);
                        // Any readable reply clears the error flag, even one that matches neither
                        // result, so Status tracks whether the server answered, not whether it
                        // accepted the bill.
                        isSendError = false;
                        // Success is checked first, so a body containing both markers counts as
                        // success. A body with neither marker falls through to the empty-string
                        // return.
                        if (resultXml.IndexOf(RESULT_SUCCESS) != -1)
                        {
                            return RESULT_SUCCESS;
                        }
                        else if (resultXml.IndexOf(RESULT_FAIL) != -1)
                        {
                            return RESULT_FAIL;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Connection, HTTP error status and read failures all end up here. The bill gets
                // an empty result, and Status switches to the could-not-connect message.
                isSendError = true;
                logger.Error("", e);
            }
            return "";
        }

        public override string Status
        {
            get
            {
                if (isSendError)
                {
                    return "连接不上PMS服务器";
                }
                else
                {
                    return "正常";
                }
            }
        }

        public override string ToString()
        {
            return "服务器端";
        }

        /// <summary>
        /// Builds the bill[...] query string. String values go through EncodeValue, while
        /// accountType, CallTimeSpan and Money are appended with their default ToString and are not
        /// escaped. call_type_name uses the rate code when a rate is attached and otherwise falls
        /// back to the trimmed called area.
        /// </summary>
        private string GetServerSendData(PhoneBill phoneBill)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("bill[hotel_id]=").Append(EncodeValue(hotelID));
            stringBuilder.Append("&bill[account_type]=").Append(accountType);
            stringBuilder.Append("&bill[id]=").Append(EncodeValue(phoneBill.ID));
            stringBuilder.Append("&bill[call_date_time]=").Append(Util.ConvertToUnixEpoch(phoneBill.CallStartTime));
            stringBuilder.Append("&bill[call_time_span]=").Append(phoneBill.CallTimeSpan);
            stringBuilder.Append("&bill[call_number]=").Append(EncodeValue(phoneBill.CallNumber));
            stringBuilder.Append("&bill[called_number]=").Append(EncodeValue(phoneBill.CalledNumber));
            stringBuilder.Append("&bill[money]=").Append(phoneBill.Money);
            stringBuilder.Append("&bill[call_type_name]=").Append(EncodeValue(phoneBill.PhoneRate != null ? phoneBill.PhoneRate.Code.Trim() : phoneBill.CalledArea.Trim()));
            return stringBuilder.ToString();
        }

        private static string EncodeValue(string value)
        {
            // Null becomes an empty value instead of throwing. Otherwise reserved characters are
            // percent-encoded, e.g. "800 1&2" becomes "800%201%262".
            return value == null ? "" : Uri.EscapeDataString(value);
        }
    }
}
