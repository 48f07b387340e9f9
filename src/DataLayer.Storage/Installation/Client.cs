/*
 * Plain data holder for a client's name, two-line street address, postal code, city, phone, mobile
 * and email, all settable strings that start as null.
 */
using DataLayer.Portable;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class Client : BaseDataObject, IClient
    {
        public string Name { get; set; }

        public string StreetAddress { get; set; }

        public string StreetAddressSecondPart { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Phone { get; set; }

        public string MobilePhone { get; set; }

        public string Email { get; set; }
    }
}
