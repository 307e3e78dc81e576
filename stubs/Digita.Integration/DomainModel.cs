// Stand-in for the third-party SDK Digita.Integration (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;

namespace Digita.Integration.Common.Xps.DomainModel
{
    public enum DomainEntityType { Unknown, Client, ClientRelationship, Contact, Order, OrderGoal, ServiceOffering, Firm, GeneralOffering }

    public interface IDomainEntity
    {
    }

    /// <summary>An entity's data as the integration hands it over.</summary>
    public interface IPracticeDomain : IDomainEntity
    {
    }

    public interface IExtendedProperties
    {
        bool HasProperty<T>(string key);
        T GetProperty<T>(string key);
    }
}

namespace Digita.Integration.Common.Xps.DomainModel.Contacts
{
    public enum ContactType { Home, Business }

    public interface IContactDetail : IDomainEntity
    {
        ContactType ContactType { get; }
        int Usage { get; }
    }

    public interface IPostalContact : IContactDetail
    {
        Guid EntityID { get; }
        DateTime DateModified { get; }
        IEnumerable<string> AddressLines { get; }
        string Town { get; }
        string County { get; }
        string PostCode { get; }
        string Country { get; }
    }

    public interface ITelephoneNumberContact : IContactDetail
    {
        string NationalNumber { get; }
        string ExtensionNumber { get; }
        string CountryCode { get; }
        bool IsFax { get; }
        bool IsMobile { get; }
    }

    public interface IEmailContact : IContactDetail
    {
        string Address { get; }
    }
}
