using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    /// <summary>
    /// Input formats for text fields. The order sets each member's integer value, so new members
    /// belong at the end to keep stored or compared values stable.
    /// </summary>
    public enum FormatType
    {
        None,
        /// <summary><para>Both Id Field and Name allow letters and numbers.</para></summary>
        COAX,
        /// <summary><para>Both Id Field and Name only allow numbers of the format ddd-dd-dddd.</para></summary>
        Ssn,
        /// <summary><para>Both Id Field and Name only allow numbers of the format dd-#######.</para></summary>
        Ein,
        /// <summary><para>Both Id Field and Name allow numbers.</para></summary>
        SsnOrEin,
        /// <summary><para>Governed by the current table cell; Id Field can't be specified here because it may change at runtime. Have to
        /// determine by type whether formatting on an id field, a phone number, or some other virtual attribute.</para></summary>
        Phone,
        /// <summary><para>Id Field and Name allow numbers with a chosen default phone number separator.</para></summary>
        PhoneNoAreaCode,
        /// <summary><para>Id Field and Name allow numbers with a chosen default phone number separator.</para></summary>
        PhoneWithAreaCode,
        /// <summary><para>Id Field and Name allow numbers with a chosen default phone number separator.</para></summary>
        PhoneAndFax,
        /// <summary><para>ID Field and Name only allow numbers and letters.</para></summary>
        ZipCode,
        /// <summary><para>Id Field and Name only allow numbers of the format dddddddddd.</para></summary>
        ZenlelixClientId,
        /// <summary>
        /// Can Contain letters as well as numbers. Field stripped upon exit (aspnet_workflow_answers)
        /// </summary>
        NumericText,
        /// <summary>
        /// Nine digit number used to identify financial institutions. (mstr_Direct_deposit)
        /// </summary>
        RoutingTransitNumber,
        /// <summary>
        /// Can contain letters as well as numbers. (PayasYouFundRequest_header)
        /// </summary>
        DirectDepositVoucherId,
        /// <summary>
        /// This is the minimum format validation needed to satisfy the import requirements.
        /// </summary>
        CustomFieldsDescription,
        UserDefined,
        AbbreviatedDate,
        Date,
        UpperCase,
    }


    /// <summary>
    ///   Defines the interface for the implementation class used to interpret text input format strings.
    /// </summary>
    public interface ICommonTextFormatter
    {
        /// <summary>
        /// leaving is true when the field is being exited, which allows a stricter check than while
        /// typing.
        /// </summary>
        bool IsValid(string value, bool leaving);
        bool ValidateChar(char c);

        ILanguageProvider LanguageProvider { get; }
        FormatType Format { get; set; }
        string FormatText(string current, bool leaving);
        /// <summary>
        /// selectionStart is passed by reference so that the caret can be moved to follow
        /// characters inserted or removed by formatting.
        /// </summary>
        string FormatText(string current, bool leaving, ref int selectionStart);
        int MinLength { get; set; }
        int MaxLength { get; set; }
        /// <summary>
        /// The format to apply when Format is SsnOrEin and the input does not decide between the
        /// two.
        /// </summary>
        FormatType SsnOrEinDefaultFormat { get; set; }

        // Applied For
        bool AppliedForIsValid { get; set; }
        bool CanEnterAppliedFor { get; set; }

        string FormatErrorText { get; }
        TextFormatImplementor Implementor { get; set; }
    }

    /// <summary>
    ///   This interface provides access to the language property
    /// </summary>
    public interface ILanguageProvider
    {
        /// <summary>
        ///   The culture information for the user
        /// </summary>
        CultureInfo Language { get; }
    }
}
