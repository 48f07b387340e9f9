using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents the IContact interface.
    /// </summary>
    public interface IContact : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the street address.
        /// </summary>
        /// <value>The street address.</value>
        string StreetAddress { get; set; }
        /// <summary>
        /// Gets or sets the streetaddrss second part.
        /// </summary>
        /// <value>The streetaddrss second part.</value>
        string StreetAddressSecondPart { get; set; }
        /// <summary>
        /// Gets or sets the postal code.
        /// </summary>
        /// <value>The postal code.</value>
        string PostalCode { get; set; }
        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        string City { get; set; }
        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        /// <value>The phone.</value>
        string Phone { get; set; }
        /// <summary>
        /// Gets or sets the mobile phone.
        /// </summary>
        /// <value>The mobile phone.</value>
        string MobilePhone { get; set; }
        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        string Email { get; set; }
        /// <summary>
        /// gets or sets web site.
        /// </summary>
        string Website { get; set; }
    }
}
