/*
 * Byte-sized interaction subtypes 0 to 20, where most values carry two names, e.g. FileSigned and
 * InboundMsteamsChat are both 14.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum InteractionSubtype : byte
    {
        /// <summary>
        /// Email, the default zero, also reads as Meeting.
        /// </summary>
        Email = 0,
        Meeting = Email,
        Note = 1,
        ScheduledMeeting = Note,
        /// <summary>
        /// IncomingPhoneCall and OutgoingPhoneCall, 2 and 3, have no aliases.
        /// </summary>
        IncomingPhoneCall = 2,
        OutgoingPhoneCall = 3,
        PleaseCallBackPhoneMessage = 4,
        Link = PleaseCallBackPhoneMessage,
        WillCallBackPhoneMessage = 5,
        LinkReceived = WillCallBackPhoneMessage,
        ReturnedYourCallPhoneMessage = 6,
        LinkSent = ReturnedYourCallPhoneMessage,

        /// <summary>
        /// From 7 to 19 each value has exactly two names, so a switch can list only one of them.
        /// </summary>
        Created = 7,
        OutboundMail = Created,
        FileUploaded = 8,
        InboundMail = FileUploaded,
        FileDeleted = 9,
        DocumentSent = FileDeleted,
        WaitingForFiles = 10,
        DocumentReceived = WaitingForFiles,
        ReadyForDownload = 11,
        OutboundEmail = ReadyForDownload,
        EmailNotificationSent = 12,
        InboundEmail = EmailNotificationSent,
        FileDownloaded = 13,
        OutboundMsteamsChat = FileDownloaded,
        FileSigned = 14,
        InboundMsteamsChat = FileSigned,
        FileRejected = 15,
        OutboundSms = FileRejected,
        Completed = 16,
        InboundSms = Completed,
        Expired = 17,
        Other = Expired,
        Canceled = 18,
        OutboundEmailSingleFile = Canceled,
        AllFilesPurged = 19,
        InboundEmailSingleFile = AllFilesPurged,
        /// <summary>
        /// NotDefined, 20, is the only value above 6 without an alias.
        /// </summary>
        NotDefined = 20,
    }
}
