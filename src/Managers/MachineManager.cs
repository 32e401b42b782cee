/*
 * Converts a bill-machine definition between a Machine object and an XML file. LoadMachine reads
 * the file, walks the root element's direct children and copies each recognised element's text
 * into the matching Machine property, converting to int or bool where needed. StoreMachine writes
 * the same element names under a "Machine" root, so a file it produces can be read back by
 * LoadMachine. Some groups are written only under conditions (bill types, end time or time span,
 * command settings), and any element absent on load leaves that property at its new-Machine value.
 * Both methods log the failure together with the file name and rethrow it.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.IO;
using System.Xml;

namespace Syrovio.Phone.Managers
{
    internal class MachineManager
    {
        /// <summary>
        /// Shared by LoadMachine and StoreMachine. Each logs one error entry per failed call before
        /// rethrowing.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(MachineManager));  // 获得日志对象

        // 加载机型XML文件，把机型实体对象返回，调用时需要传入XML路径
        public static Machine LoadMachine(String fileName)
        {
            // Created before the try block, so any property with no matching element keeps its
            // new-Machine value. The PhoneClasses case below writes into machine.PhoneClassDict
            // without creating it, so a new Machine must already hold that dictionary.
            Machine machine = new Machine();

            // load xml file
            try
            {
                // load xml file
                StreamReader sr = new StreamReader(fileName);
                // The whole file is read into one string and then parsed. A missing or unreadable
                // file throws here and goes to the catch block below.
                String xml = sr.ReadToEnd();
                sr.Close();

                // attach xml string to xml document
                XmlDocument doc = new XmlDocument();
                // Malformed XML throws here, which aborts the load before any property is set.
                doc.LoadXml(xml);

                // get document element node
                XmlElement root = doc.DocumentElement;

                // Only direct children of the root are examined, and the root's own name is not
                // checked. Because matching is by name and not by position, elements may come in
                // any order. If an element name repeats, the last occurrence wins.
                foreach (XmlNode node in root.ChildNodes)
                {
                    // Names are matched case-sensitively. Any element not listed here is silently
                    // ignored.
                    switch (node.Name)
                    {
                        case "Name":
                            machine.Name = node.InnerText;
                            break;
                        case "BillData":
                            machine.BillData = node.InnerText;
                            break;
                        case "CallNumberStart":
                            // Convert.ToInt32 throws on empty or non-numeric text, for example ""
                            // or "12a". That failure ends the whole load through the catch block,
                            // and no partly filled Machine is returned.
                            machine.CallNumberStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallNumberEnd":
                            machine.CallNumberEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CalledNumberStart":
                            machine.CalledNumberStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CalledNumberEnd":
                            machine.CalledNumberEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "RelayStart":
                            machine.RelayStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "RelayEnd":
                            machine.RelayEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "BillTypeStart":
                            machine.BillTypeStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "BillTypeEnd":
                            machine.BillTypeEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "BillTypes":
                            // A new list is created each time a BillTypes element appears, so a
                            // second BillTypes element replaces the bill types read from the
                            // first.
                            machine.BillTypes = new List<BillType>();

                            // Every child of BillTypes is treated as one bill type, whatever its
                            // element name. StoreMachine writes these children as "BillType".
                            foreach (XmlNode billTypeNode in node.ChildNodes)
                            {
                                // A child element missing from a bill type leaves that field at
                                // its new-BillType value.
                                BillType billType = new BillType();

                                foreach (XmlNode childNode in billTypeNode.ChildNodes)
                                {
                                    switch (childNode.Name)
                                    {
                                        case "Name":
                                            billType.Name = childNode.InnerText;
                                            break;
                                        case "IsCharge":
                                            // Convert.ToBoolean accepts "True" and "False" in any
                                            // letter case. StoreMachine writes bool.ToString(),
                                            // which gives exactly "True" or "False", so the two
                                            // methods round-trip.
                                            billType.IsCharge = Convert.ToBoolean(childNode.InnerText);
                                            break;
                                        case "Desc":
                                            billType.Desc = childNode.InnerText;
                                            break;
                                    }
                                }

                                // Bill types are added in file order, which is the order
                                // StoreMachine wrote them.
                                machine.BillTypes.Add(billType);
                            }
                            break;

                        case "CallStartTimeYearStart":
                            machine.CallStartTimeYearStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeYearEnd":
                            machine.CallStartTimeYearEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeMonthStart":
                            machine.CallStartTimeMonthStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeMonthEnd":
                            machine.CallStartTimeMonthEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeDayStart":
                            machine.CallStartTimeDayStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeDayEnd":
                            machine.CallStartTimeDayEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeHourStart":
                            machine.CallStartTimeHourStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeHourEnd":
                            machine.CallStartTimeHourEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeMinuteStart":
                            machine.CallStartTimeMinuteStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeMinuteEnd":
                            machine.CallStartTimeMinuteEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeSecondStart":
                            machine.CallStartTimeSecondStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeSecondEnd":
                            machine.CallStartTimeSecondEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeAmPmStart":
                            machine.CallStartTimeAmPmStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallStartTimeAmPmEnd":
                            machine.CallStartTimeAmPmEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "ContainCallEndTime":
                            // StoreMachine uses this flag to decide whether it writes the
                            // CallEndTime group or the CallTimeSpan group, never both. On load,
                            // whichever group is present gets parsed.
                            machine.ContainCallEndTime = Convert.ToBoolean(node.InnerText);
                            break;
                        case "CallEndTimeYearStart":
                            machine.CallEndTimeYearStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeYearEnd":
                            machine.CallEndTimeYearEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeMonthStart":
                            machine.CallEndTimeMonthStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeMonthEnd":
                            machine.CallEndTimeMonthEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeDayStart":
                            machine.CallEndTimeDayStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeDayEnd":
                            machine.CallEndTimeDayEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeHourStart":
                            machine.CallEndTimeHourStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeHourEnd":
                            machine.CallEndTimeHourEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeMinuteStart":
                            machine.CallEndTimeMinuteStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeMinuteEnd":
                            machine.CallEndTimeMinuteEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeSecondStart":
                            machine.CallEndTimeSecondStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallEndTimeSecondEnd":
                            machine.CallEndTimeSecondEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallTimeSpanHourStart":
                            machine.CallTimeSpanHourStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallTimeSpanHourEnd":
                            machine.CallTimeSpanHourEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallTimeSpanMinuteStart":
                            machine.CallTimeSpanMinuteStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallTimeSpanMinuteEnd":
                            machine.CallTimeSpanMinuteEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallTimeSpanSecondStart":
                            machine.CallTimeSpanSecondStart = Convert.ToInt32(node.InnerText);
                            break;
                        case "CallTimeSpanSecondEnd":
                            machine.CallTimeSpanSecondEnd = Convert.ToInt32(node.InnerText);
                            break;
                        case "ContainCommand":
                            // When this flag is false, StoreMachine writes none of the command
                            // elements that follow.
                            machine.ContainCommand = Convert.ToBoolean(node.InnerText);
                            break;
                        case "CommandSendType":
                            machine.CommandSendType = node.InnerText;
                            break;
                        case "CommandSendInterval":
                            machine.CommandSendInterval = Convert.ToInt32(node.InnerText);
                            break;
                        case "CommandHexSendInterval":
                            machine.CommandHexSendInterval = Convert.ToInt32(node.InnerText);
                            break;
                        case "StartSendBillCommand":
                            machine.StartSendBillCommand = node.InnerText;
                            break;
                        case "ReplySendBillCommand":
                            machine.ReplySendBillCommand = node.InnerText;
                            break;
                        case "StopSendBillCommand":
                            machine.StopSendBillCommand = node.InnerText;
                            break;
                        case "SetPhoneClassCommand":
                            machine.SetPhoneClassCommand = node.InnerText;
                            break;
                        case "PhoneClasses":
                            // Each child of PhoneClasses holds one Key/Value pair of integers.
                            // Unlike BillTypes, these pairs are added into the existing
                            // PhoneClassDict rather than into a fresh collection.
                            foreach (XmlNode phoneClassNode in node.ChildNodes)
                            {
                                // Both default to 0, so a PhoneClass with no Key element is stored
                                // under key 0.
                                Int32 key = 0;
                                Int32 value = 0;

                                // The PhoneClass child elements are matched by name, so Key and
                                // Value may appear in either order.
                                foreach (XmlNode childNode in phoneClassNode.ChildNodes)
                                {
                                    switch (childNode.Name)
                                    {
                                        case "Key":
                                            key = Convert.ToInt32(childNode.InnerText);
                                            break;
                                        case "Value":
                                            value = Convert.ToInt32(childNode.InnerText);
                                            break;
                                    }
                                }

                                // The indexer assigns rather than adds, so a duplicate key
                                // overwrites the earlier entry instead of throwing. For example,
                                // Key 3 with Value 1 and then Key 3 with Value 2 leaves
                                // PhoneClassDict[3] = 2.
                                machine.PhoneClassDict[key] = value;
                            }
                            break;
                        case "SetAlarmCommand":
                            machine.SetAlarmCommand = node.InnerText;
                            break;
                        case "CloseAlarmCommand":
                            machine.CloseAlarmCommand = node.InnerText;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message includes the file name so the log shows which definition failed.
                logger.Error("话单机定义加载失败:" + fileName, ex);
                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers see the real parse or IO error.
                throw;
            }
            
            // Reached only when the whole file has parsed without error.
            return machine;
        }

        // 把机型实体对象保存为XML文件，调用时需要传入XML文件路径和机型对象
        public static void StoreMachine(String fileName, Machine machine)
        {
            // Declared outside the try block so the finally block can close it on every path.
            XmlTextWriter writer = null;
            try
            {
                // Creates the file, or overwrites an existing one. Passing null as the encoding
                // makes XmlTextWriter write UTF-8.
                writer = new XmlTextWriter(fileName, null);
                // Indented output only adds whitespace. LoadMachine skips it, because it matches
                // elements by name.
                writer.Formatting = Formatting.Indented;

                // start document
                writer.WriteStartDocument();

                // start element
                writer.WriteStartElement("Machine");

                // element content
                writer.WriteElementString("Name", machine.Name);
                writer.WriteElementString("BillData", machine.BillData);

                // These elements are written in a different order from the load switch. That is
                // harmless, since LoadMachine does not depend on order.
                writer.WriteElementString("CallNumberStart", machine.CallNumberStart.ToString());
                writer.WriteElementString("CallNumberEnd", machine.CallNumberEnd.ToString());
                writer.WriteElementString("RelayStart", machine.RelayStart.ToString());
                writer.WriteElementString("RelayEnd", machine.RelayEnd.ToString());
                writer.WriteElementString("CalledNumberStart", machine.CalledNumberStart.ToString());
                writer.WriteElementString("CalledNumberEnd", machine.CalledNumberEnd.ToString());

                writer.WriteElementString("BillTypeStart", machine.BillTypeStart.ToString());
                writer.WriteElementString("BillTypeEnd", machine.BillTypeEnd.ToString());
                // When BillTypeEnd is -1, the BillTypes element is left out while BillTypeStart
                // and BillTypeEnd are still written. Reloading such a file leaves BillTypes at its
                // new-Machine value.
                if (machine.BillTypeEnd != -1)
                {
                    writer.WriteStartElement("BillTypes");
                    // Enumerating BillTypes requires the list to be non-null whenever BillTypeEnd
                    // is not -1. A null list throws, and the failure is logged and rethrown below.
                    foreach (BillType billType in machine.BillTypes)
                    {
                        writer.WriteStartElement("BillType");
                        writer.WriteElementString("Name", billType.Name);
                        // Written as "True" or "False", the form that Convert.ToBoolean reads back
                        // in LoadMachine.
                        writer.WriteElementString("IsCharge", billType.IsCharge.ToString());
                        writer.WriteElementString("Desc", billType.Desc);
                        // Each WriteStartElement needs a matching WriteEndElement. This one closes
                        // BillType, and the next closes BillTypes.
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                writer.WriteElementString("CallStartTimeYearStart", machine.CallStartTimeYearStart.ToString());
                writer.WriteElementString("CallStartTimeYearEnd", machine.CallStartTimeYearEnd.ToString());
                writer.WriteElementString("CallStartTimeMonthStart", machine.CallStartTimeMonthStart.ToString());
                writer.WriteElementString("CallStartTimeMonthEnd", machine.CallStartTimeMonthEnd.ToString());
                writer.WriteElementString("CallStartTimeDayStart", machine.CallStartTimeDayStart.ToString());
                writer.WriteElementString("CallStartTimeDayEnd", machine.CallStartTimeDayEnd.ToString());
                writer.WriteElementString("CallStartTimeHourStart", machine.CallStartTimeHourStart.ToString());
                writer.WriteElementString("CallStartTimeHourEnd", machine.CallStartTimeHourEnd.ToString());
                writer.WriteElementString("CallStartTimeMinuteStart", machine.CallStartTimeMinuteStart.ToString());
                writer.WriteElementString("CallStartTimeMinuteEnd", machine.CallStartTimeMinuteEnd.ToString());
                writer.WriteElementString("CallStartTimeSecondStart", machine.CallStartTimeSecondStart.ToString());
                writer.WriteElementString("CallStartTimeSecondEnd", machine.CallStartTimeSecondEnd.ToString());
                writer.WriteElementString("CallStartTimeAmPmStart", machine.CallStartTimeAmPmStart.ToString());
                writer.WriteElementString("CallStartTimeAmPmEnd", machine.CallStartTimeAmPmEnd.ToString());

                // The flag is always written, so a reader can tell which of the two time groups
                // below is present.
                writer.WriteElementString("ContainCallEndTime", machine.ContainCallEndTime.ToString());
                // Exactly one group is written. If ContainCallEndTime is true, only the
                // CallEndTime* fields are written and the CallTimeSpan* values are dropped; if
                // false, the reverse happens.
                if (machine.ContainCallEndTime)
                {
                    writer.WriteElementString("CallEndTimeYearStart", machine.CallEndTimeYearStart.ToString());
                    writer.WriteElementString("CallEndTimeYearEnd", machine.CallEndTimeYearEnd.ToString());
                    writer.WriteElementString("CallEndTimeMonthStart", machine.CallEndTimeMonthStart.ToString());
                    writer.WriteElementString("CallEndTimeMonthEnd", machine.CallEndTimeMonthEnd.ToString());
                    writer.WriteElementString("CallEndTimeDayStart", machine.CallEndTimeDayStart.ToString());
                    writer.WriteElementString("CallEndTimeDayEnd", machine.CallEndTimeDayEnd.ToString());
                    writer.WriteElementString("CallEndTimeHourStart", machine.CallEndTimeHourStart.ToString());
                    writer.WriteElementString("CallEndTimeHourEnd", machine.CallEndTimeHourEnd.ToString());
                    writer.WriteElementString("CallEndTimeMinuteStart", machine.CallEndTimeMinuteStart.ToString());
                    writer.WriteElementString("CallEndTimeMinuteEnd", machine.CallEndTimeMinuteEnd.ToString());
                    writer.WriteElementString("CallEndTimeSecondStart", machine.CallEndTimeSecondStart.ToString());
                    writer.WriteElementString("CallEndTimeSecondEnd", machine.CallEndTimeSecondEnd.ToString());
                }
                else
                {
                    writer.WriteElementString("CallTimeSpanHourStart", machine.CallTimeSpanHourStart.ToString());
                    writer.WriteElementString("CallTimeSpanHourEnd", machine.CallTimeSpanHourEnd.ToString());
                    writer.WriteElementString("CallTimeSpanMinuteStart", machine.CallTimeSpanMinuteStart.ToString());
                    writer.WriteElementString("CallTimeSpanMinuteEnd", machine.CallTimeSpanMinuteEnd.ToString());
                    writer.WriteElementString("CallTimeSpanSecondStart", machine.CallTimeSpanSecondStart.ToString());
                    writer.WriteElementString("CallTimeSpanSecondEnd", machine.CallTimeSpanSecondEnd.ToString());
                }

                // The flag is always written, and the command elements are written only when it is
                // true.
                writer.WriteElementString("ContainCommand", machine.ContainCommand.ToString());
                if (machine.ContainCommand)
                {
                    writer.WriteElementString("CommandSendType", machine.CommandSendType);
                    writer.WriteElementString("CommandSendInterval", machine.CommandSendInterval.ToString());
                    writer.WriteElementString("CommandHexSendInterval", machine.CommandHexSendInterval.ToString());
                    writer.WriteElementString("StartSendBillCommand", machine.StartSendBillCommand);
                    writer.WriteElementString("ReplySendBillCommand", machine.ReplySendBillCommand);
                    writer.WriteElementString("StopSendBillCommand", machine.StopSendBillCommand);
                    writer.WriteElementString("SetPhoneClassCommand", machine.SetPhoneClassCommand);
                    
                    // set phone class dict element
                    if (machine.SetPhoneClassCommand.Trim().Length != 0)
                    {
                        writer.WriteStartElement("PhoneClasses");
                        Dictionary<Int32, Int32> phoneClassDict = machine.PhoneClassDict;

                        // Entries are written in the dictionary's enumeration order. LoadMachine
                        // rebuilds the mapping by key, so that order does not matter.
                        foreach (Int32 key in phoneClassDict.Keys)
                        {
                            writer.WriteStartElement("PhoneClass");
                            writer.WriteElementString("Key", key.ToString());
                            writer.WriteElementString("Value", phoneClassDict[key].ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }

                    // The alarm commands are written whether or not PhoneClasses was written, as
                    // long as ContainCommand is true.
                    writer.WriteElementString("SetAlarmCommand", machine.SetAlarmCommand);
                    writer.WriteElementString("CloseAlarmCommand", machine.CloseAlarmCommand);
                }

                // Closes the "Machine" root element opened at the start.
                writer.WriteEndElement();


                // end document
                writer.WriteEndDocument();

                // write to file
                writer.Flush();

                // close
                writer.Close();
            }
            catch (Exception ex)
            {
                // The file has already been created by now, so a failure partway through leaves in
                // it whatever was written before the error.
                logger.Error("话单机定义保存失败:" + fileName, ex);
                // Rethrows the original exception to the caller once it has been logged.
                throw;
            }
            finally
            {
                // Runs on both success and failure. On the exception path, this is where the file
                // handle is released.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }
    }
}
