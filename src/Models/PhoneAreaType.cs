/*
 * Simple id-and-name pair for a phone area type, set through the constructor or the read-write
 * properties.
 */
using Iesi.Collections.Generic;

namespace Syrovio.Phone.Models
{
    public class PhoneAreaType
    {
        private int id;
        private string name;

        public PhoneAreaType(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int ID
        {
            get { return id; }
            set { this.id = value; }
        }
        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }
    }
}
