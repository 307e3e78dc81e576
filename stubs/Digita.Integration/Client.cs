// Stand-in for the third-party SDK Digita.Integration (not served by any registry): written from this program's calls.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Digita.Integration.Common.Xps.DomainModel;

namespace Digita.Integration.Client
{
    public class UserContext
    {
        public UserContext(string username) { Username = username; }
        public string Username { get; set; }
    }

    /// <summary>Tells the integration who uses it, from which product.</summary>
    public abstract class UserContextProvider
    {
        protected UserContext _currentUserContext;
        protected string _productname;
        protected Icon _productIcon;

        public UserContext CurrentUserContext => _currentUserContext;
        public string ProductName { get { return _productname; } set { _productname = value; } }
        public Icon ProductIcon { get { return _productIcon; } set { _productIcon = value; } }
    }
}

namespace Digita.Integration.Client.ImportLog
{
    public enum Problem { DataTooLong, DefaultValueUsed, InconsistentData, MissingMandatoryData, MangledData }

    public enum Severity { Information, Warning, Error }

    public class ImportException
    {
        public ImportException(Problem problem, Severity severity, IDomainEntity domainEntity, string sourceField, string message)
        {
            Problem = problem; Severity = severity; DomainEntity = domainEntity; SourceField = sourceField; Message = message;
        }

        public Problem Problem { get; }
        public Severity Severity { get; }
        public IDomainEntity DomainEntity { get; }
        public string SourceField { get; }
        public string Message { get; }
    }

    public interface IImportExceptionLog
    {
        void AddException(Problem problem, Severity severity, IDomainEntity domainEntity, string sourceField, string message);
    }

    /// <summary>The problems met while taking data over from the integration.</summary>
    public class ImportExceptionLog : IImportExceptionLog
    {
        public string SourceDomain { get; set; }
        public string User { get; set; }
        public Collection<ImportException> Exceptions { get; } = new Collection<ImportException>();

        public void AddException(Problem problem, Severity severity, IDomainEntity domainEntity, string sourceField, string message)
            => Exceptions.Add(new ImportException(problem, severity, domainEntity, sourceField, message));
    }
}

// Namespaces the program imports but takes no type from.
namespace Digita.Integration.Client.Analytics { internal static class NamespaceMarker { } }
namespace Digita.Integration.Client.Log { internal static class NamespaceMarker { } }
namespace Digita.Integration.Client.Management { internal static class NamespaceMarker { } }
namespace Digita.Integration.Client.Operations { internal static class NamespaceMarker { } }
namespace Digita.Integration.Service { internal static class NamespaceMarker { } }
namespace Digita.Integration.Common.Xps.DomainModel.Query { internal static class NamespaceMarker { } }
namespace Digita.Integration.Common.Xps.DomainModel.Activity.UnincorporatedBody.Estate { internal static class NamespaceMarker { } }
