/*
 * Persistent call record that MachineReceiver builds from a parsed line and Sender later marks as
 * sent. Its members are virtual so NHibernate can proxy them.
 */
using System;
using System.Linq;
using System.Text;
using Iesi.Collections.Generic;

namespace Syrovio.Phone.Models
{
    public class PhoneBill
    {
        public virtual string ID { get; set; }
        public virtual string CallNumber { get; set; }
        public virtual string Relay { get; set; }
        public virtual string CalledNumber { get; set; }
        public virtual string CalledArea { get; set; }
        public virtual DateTime CallStartTime { get; set; }
        /// <summary>
        /// Duration in whole seconds.
        /// </summary>
        public virtual int CallTimeSpan { get; set; }
        public virtual decimal Money { get; set; }
        public virtual bool IsSended { get; set; }
        public virtual string SendResult { get; set; }
        public virtual DateTime CreatedAt { get; set; }
        public virtual PhoneRate PhoneRate { get; set; }

        /// <summary>
        /// Start time, caller, called number and area, separated by spaces.
        /// </summary>
        public override string ToString()
        {
            return new StringBuilder().Append(CallStartTime.ToString()).Append(" ").Append(CallNumber).Append(" ").Append(CalledNumber)
                .Append(" ").Append(CalledArea).ToString();
        }
    }
}
