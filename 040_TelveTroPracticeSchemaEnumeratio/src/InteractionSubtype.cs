namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Stored as a byte. Values 0 to 6 are message and phone subtypes, and 7 to 19 are file
    /// transfer and portal events.
    /// </summary>
    public enum InteractionSubtype : byte
    {
        Meeting = Email,
        Email = 0,
        Note = 1,
        ScheduledMeeting = Note,
        IncomingPhoneCall = 2,
        OutgoingPhoneCall = 3,
        PleaseCallBackPhoneMessage = 4,
        Link = PleaseCallBackPhoneMessage,
        LinkReceived = WillCallBackPhoneMessage,
        WillCallBackPhoneMessage = 5,
        LinkSent = ReturnedYourCallPhoneMessage,
        ReturnedYourCallPhoneMessage = 6,

        Created = 7,
        OutboundMail = Created,
        FileUploaded = 8,
        InboundMail = FileUploaded,
        FileDeleted = 9,
        DocumentSent = FileDeleted,
        DocumentReceived = WaitingForFiles,
        WaitingForFiles = 10,
        OutboundEmail = ReadyForDownload,
        ReadyForDownload = 11,
        EmailNotificationSent = 12,
        InboundEmail = EmailNotificationSent,
        FileDownloaded = 13,
        OutboundMsteamsChat = FileDownloaded,
        FileSigned = 14,
        InboundMsteamsChat = FileSigned,
        OutboundSms = FileRejected,
        FileRejected = 15,
        InboundSms = Completed,
        Completed = 16,
        Expired = 17,
        Other = Expired,
        Canceled = 18,
        OutboundEmailSingleFile = Canceled,
        AllFilesPurged = 19,
        InboundEmailSingleFile = AllFilesPurged,
        NotDefined = 20,
    }
}
