namespace TelveTro.Common.DataService
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Globalization;

    using JetBrains.Annotations;

    /// <summary>
    /// Represents an error while performing administration on the Data Service.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1064:ExceptionsShouldBePublic", Justification = "Not intended for public consumption.")]
    [Serializable]
    public class DataServiceAdministrationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataServiceAdministrationException"/> class.
        /// </summary>
        public DataServiceAdministrationException()
        {
            // Only the parameterless constructor sets Custom; the other constructors leave Kind at
            // the enum's default value.
            Kind = DataServiceAdministrationExceptionKind.Custom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataServiceAdministrationException"/> class.
        /// </summary>
        public DataServiceAdministrationException(string msg, Exception inner)
            : base(msg, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataServiceAdministrationException"/> class.
        /// </summary>
        public DataServiceAdministrationException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataServiceAdministrationException"/> class.
        /// </summary>
        public DataServiceAdministrationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            DataServiceAdministrationExceptionKind kind;

            // Kind is stored as its name, not as a number, so renaming a member of the enum stops
            // older serialized data from loading.
            if (!Enum.TryParse(info.GetString("Kind"), out kind))
            {
                throw new SerializationException("Unknow DataServiceAdministrationException Kind value.");
            }

            Kind = kind;
            Name = info.GetString("Name");
        }

        /// <summary>
        /// GetObjectData method customized to serialize our custom variable members.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            base.GetObjectData(info, context);
            // These keys must match the ones read back in the serialization constructor.
            info.AddValue("Kind", Kind.ToString());
            info.AddValue("Name", Name);
        }

        /// <summary>
        /// Gets or sets the issue code.
        /// </summary>
        public DataServiceAdministrationExceptionKind Kind { get; set; }

        /// <summary>
        /// Gets or sets the (client) name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// returns the message in the en-US language.
        /// </summary>
        public override string Message
        {
            // Message always uses en-US, whatever the current culture is; call GetMessage for
            // other languages.
            get { return GetMessage(new CultureInfo("en-US")); }
        }

        /// <summary>
        /// Returns the error message based on the language.
        /// </summary>
        public string GetMessage([NotNull] CultureInfo language)
        {
            switch (Kind)
            {
                case DataServiceAdministrationExceptionKind.AlreadyExists:
                    return StringFormatter.Format(DataServiceStrings.DataServiceAdministrationException_AlreadyExistsError(language), Name);
                case DataServiceAdministrationExceptionKind.InvalidBackupFile:
                    return StringFormatter.Format(DataServiceStrings.DataServiceAdministrationException_InvalidBackupFileError(language), Name);
                case DataServiceAdministrationExceptionKind.UnsupportedFileTypes:
                    return DataServiceStrings.DataServiceAdministrationException_UnsupportedFileTypes(language);
                case DataServiceAdministrationExceptionKind.NoDataFile:
                    return DataServiceStrings.DataServiceAdministrationException_NoDataFile(language);
                case DataServiceAdministrationExceptionKind.NoLogFile:
                    return DataServiceStrings.DataServiceAdministrationException_NoLogFile(language);
                case DataServiceAdministrationExceptionKind.DeleteFailed:
                    // The first placeholder is always filled with the fixed text "<Firm>", and the
                    // base message is passed as the third argument.
                    return StringFormatter.Format(DataServiceStrings.DataServiceAdministrationException_DeleteFailed(language), "<Firm>", Name, base.Message);
                case DataServiceAdministrationExceptionKind.InvalidBrand:
                    return StringFormatter.Format(DataServiceStrings.DataServiceAdministrationException_InvalidBrand(language), BrandManager.GetProductName(language));
                default:
                    // Kinds with no case here, including Custom, fall back to the message given to
                    // the constructor.
                    return base.Message;
            }
        }
    }
}
