/*
 * Persistent tariff entry linked to a set of phone areas. The constants give the IDs of the
 * default rows for local, domestic, IP and overseas calls.
 */
using System.Collections.Generic;
using Iesi.Collections.Generic;

namespace Syrovio.Phone.Models
{
    public class PhoneRate
    {
        public const int DEFAULT_LOCAL_ID = 1;
        public const int DEFAULT_DOMESTIC_ID = 3;
        public const int DEFAULT_IP_ID = 6;
        public const int DEFAULT_OVERSEAS_ID = 5;

        public virtual int ID { get; set; }
        public virtual string Code { get; set; }
        public virtual int FirstTime { get; set; }
        public virtual decimal FirstRate { get; set; }
        public virtual int UnitTime { get; set; }
        public virtual decimal UnitRate { get; set; }
        public virtual decimal Surcharge { get; set; }
        public virtual decimal ServiceCharge { get; set; }
        public virtual ISet<PhoneArea> PhoneAreas { get; set; }
    }
}
