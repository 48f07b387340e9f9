/*
 * Welcome message with a type, label and validity period stored as begin and end strings.
 */
using System;

namespace DataLayer.Portable.Catalog
{
    public interface IWelcomeMessage : IBaseDataObject, IGuidBasedObject
    {
        int IdWelcomeMessage { get; set; }
        WelcomeMessageType WelcomeMessageType { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        string ValidityDateStringBegin { get; set; }
        string ValidityDateStringEnd { get; set; }

        /// <summary>
        /// These date properties are get-only, and the contract leaves producing them to the
        /// implementing class.
        /// </summary>
        DateTimeOffset ValidityDateBegin { get; }
        DateTimeOffset ValidityDateEnd { get; }
    }
}
