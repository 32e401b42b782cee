/*
 * Converts a phone-system source description between an XML file and a Software object.
 * LoadSoftware reads the file, walks the root's child elements and copies each recognised one into
 * the matching property. StoreSoftware writes a PhoneSystem root holding Name and Type, then only
 * the elements for the database or file source kind that Type selects, then three format elements
 * shared by both. Both methods log failures instead of throwing, so callers get no error signal
 * beyond the log.
 */
using System;
using log4net;
using System.Xml;
using System.IO;
using Syrovio.Phone.Models;

namespace Syrovio.Phone.Managers
{
    /// <summary>
    /// 系统软件管理类
    /// </summary>
    public class SoftwareManager
    {
        /// <summary>
        /// Shared by both static methods; every caught exception is logged here with an empty
        /// message, so the exception itself is the only detail recorded.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoftwareManager));

        /// <summary>
        /// Returns a new Software even when loading fails; callers cannot tell a failed load from a
        /// file whose elements are simply absent, because both leave properties at their defaults.
        /// </summary>
        public static Software LoadSoftware(string fileName)
        {
            Software software = new Software();
            try
            {
                StreamReader sr = new StreamReader(fileName);
                String xmlString = sr.ReadToEnd();
                sr.Close();
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, references to external DTDs or entities are not fetched while
                // the document loads.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xmlString);
                XmlElement root = xmlDoc.DocumentElement;

                // Only direct children of the root are read, and the root's own name is not
                // checked, so a file with a different root element still loads; element order does
                // not matter.
                foreach(XmlNode node in root.ChildNodes)
                {
                    // Names are matched case-sensitively. Unrecognised elements are ignored,
                    // missing ones leave the property at its default, and if a name repeats the
                    // last occurrence wins.
                    switch (node.Name)
                    {
                        case "Name": software.Name = node.InnerText; break;
                        // Numeric elements must hold integer text: text "1" sets Type to 1, while
                        // "1.5" or an empty element throws. That jumps to the catch and stops
                        // reading the remaining elements, though properties already set are kept.
                        case "Type": software.Type = Convert.ToInt32(node.InnerText); break;
                        case "DbType": software.DbType = Convert.ToInt32(node.InnerText); break;
                        case "DbConnectionString": software.DbConnectionString = node.InnerText; break;
                        case "DbQuerySql": software.DbQuerySql = node.InnerText; break;
                        case "CallNumberField": software.CallNumberField = node.InnerText; break;
                        case "CalledNumberField": software.CalledNumberField = node.InnerText; break;
                        case "CalledAreaField": software.CalledAreaField = node.InnerText; break;
                        case "CallStartDateField": software.CallStartDateField = node.InnerText; break;
                        case "CallStartTimeField": software.CallStartTimeField = node.InnerText; break;
                        case "CallTimeSpanField": software.CallTimeSpanField = node.InnerText; break;
                        case "MoneyField": software.MoneyField = node.InnerText; break;

                        // These elements describe a file source; they are read whenever present,
                        // whatever Type says.
                        case "FileType": software.FileType = int.Parse(node.InnerText); break;
                        case "FilenameFormat": software.FilenameFormat = node.InnerText; break;
                        case "FilenameExt": software.FilenameExt = node.InnerText; break;
                        case "CallNumberStart": software.CallNumberStart = int.Parse(node.InnerText); break;
                        case "CallNumberEnd": software.CallNumberEnd = int.Parse(node.InnerText); break;
                        case "CalledNumberStart": software.CalledNumberStart = int.Parse(node.InnerText); break;
                        case "CalledNumberEnd": software.CalledNumberEnd = int.Parse(node.InnerText); break;
                        case "CallStartTimeStart": software.CallStartTimeStart = int.Parse(node.InnerText); break;
                        case "CallStartTimeEnd": software.CallStartTimeEnd = int.Parse(node.InnerText); break;
                        case "CallTimeSpanStart": software.CallTimeSpanStart = int.Parse(node.InnerText); break;
                        case "CallTimeSpanEnd": software.CallTimeSpanEnd = int.Parse(node.InnerText); break;
                        case "CalledAreaStart": software.CalledAreaStart = int.Parse(node.InnerText); break;
                        case "CalledAreaEnd": software.CalledAreaEnd = int.Parse(node.InnerText); break;
                        case "MoneyStart": software.MoneyStart = int.Parse(node.InnerText); break;
                        case "MoneyEnd": software.MoneyEnd = int.Parse(node.InnerText); break;

                        case "CallStartDateFormat": software.CallStartDateFormat = node.InnerText; break;
                        case "CallStartTimeFormat": software.CallStartTimeFormat = node.InnerText; break;
                        case "CallTimeSpanType": software.CallTimeSpanType = int.Parse(node.InnerText); break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing file, malformed XML and bad numbers all end here, and the error is not
                // rethrown.
                logger.Error("", ex);
            }
            return software;
        }

        /// <summary>
        /// Overwrites fileName. Properties of the source kind that Type does not select are not
        /// written, so loading the file back leaves them at their defaults.
        /// </summary>
        public static void StoreSoftware(string fileName, Software software)
        {
            XmlTextWriter xmlTextWriter = null;
            try
            {
                // A null encoding makes the writer emit UTF-8 and omit the encoding attribute from
                // the XML declaration.
                xmlTextWriter = new XmlTextWriter(fileName, null);
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlTextWriter.WriteStartDocument();
                // LoadSoftware ignores this root name, but the element names below must match its
                // switch cases exactly for the values to round-trip.
                xmlTextWriter.WriteStartElement("PhoneSystem");
                xmlTextWriter.WriteElementString("Name", software.Name);
                xmlTextWriter.WriteElementString("Type", software.Type.ToString());
                // A Type matching neither constant writes only Name, Type and the shared format
                // elements.
                if (software.Type == Software.TYPE_DB)
                {
                    xmlTextWriter.WriteElementString("DbType", software.DbType.ToString());
                    xmlTextWriter.WriteElementString("DbConnectionString", software.DbConnectionString);
                    xmlTextWriter.WriteElementString("DbQuerySql", software.DbQuerySql);
                    xmlTextWriter.WriteElementString("CallNumberField", software.CallNumberField);
                    xmlTextWriter.WriteElementString("CalledNumberField", software.CalledNumberField);
                    xmlTextWriter.WriteElementString("CalledAreaField", software.CalledAreaField);
                    xmlTextWriter.WriteElementString("CallStartDateField", software.CallStartDateField);
                    xmlTextWriter.WriteElementString("CallStartTimeField", software.CallStartTimeField);
                    xmlTextWriter.WriteElementString("CallTimeSpanField", software.CallTimeSpanField);
                    xmlTextWriter.WriteElementString("MoneyField", software.MoneyField);
                }
                else if (software.Type == Software.TYPE_FILE)
                {
                    xmlTextWriter.WriteElementString("FileType", software.FileType.ToString());
                    xmlTextWriter.WriteElementString("FilenameFormat", software.FilenameFormat);
                    xmlTextWriter.WriteElementString("FilenameExt", software.FilenameExt);
                    xmlTextWriter.WriteElementString("CallNumberStart", software.CallNumberStart.ToString());
                    xmlTextWriter.WriteElementString("CallNumberEnd", software.CallNumberEnd.ToString());
                    xmlTextWriter.WriteElementString("CalledNumberStart", software.CalledNumberStart.ToString());
                    xmlTextWriter.WriteElementString("CalledNumberEnd", software.CalledNumberEnd.ToString());
                    xmlTextWriter.WriteElementString("CallStartTimeStart", software.CallStartTimeStart.ToString());
                    xmlTextWriter.WriteElementString("CallStartTimeEnd", software.CallStartTimeEnd.ToString());
                    xmlTextWriter.WriteElementString("CallTimeSpanStart", software.CallTimeSpanStart.ToString());
                    xmlTextWriter.WriteElementString("CallTimeSpanEnd", software.CallTimeSpanEnd.ToString());
                    xmlTextWriter.WriteElementString("CalledAreaStart", software.CalledAreaStart.ToString());
                    xmlTextWriter.WriteElementString("CalledAreaEnd", software.CalledAreaEnd.ToString());
                    xmlTextWriter.WriteElementString("MoneyStart", software.MoneyStart.ToString());
                    xmlTextWriter.WriteElementString("MoneyEnd", software.MoneyEnd.ToString());
                }
                // These three follow the kind-specific elements for every Type.
                xmlTextWriter.WriteElementString("CallStartDateFormat", software.CallStartDateFormat);
                xmlTextWriter.WriteElementString("CallStartTimeFormat", software.CallStartTimeFormat);
                xmlTextWriter.WriteElementString("CallTimeSpanType", software.CallTimeSpanType.ToString());
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Flush();
                xmlTextWriter.Close();
            }
            catch (Exception ex)
            {
                // The file may be left incomplete after a failure part way, since nothing here
                // deletes it or rethrows.
                logger.Error("", ex);
            }
            finally
            {
                // Runs on both paths so the file handle is released even when writing fails.
                if (xmlTextWriter != null)
                {
                    xmlTextWriter.Close();
                }
            }
        }

    }
}
