namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Stored as a byte. Values 0 to 6 are message and phone subtypes, and 7 to 19 are file
    /// transfer and portal events.
    /// </summary>
    public enum InteractionSubtype : byte
    {
        Email = 0,
        Note = 1,
        IncomingPhoneCall = 2,
        OutgoingPhoneCall = 3,
        PleaseCallBackPhoneMessage = 4,
        WillCallBackPhoneMessage = 5,
        ReturnedYourCallPhoneMessage = 6,

        Created = 7,
        FileUploaded = 8,
        FileDeleted = 9,
        WaitingForFiles = 10,
        ReadyForDownload = 11,
        EmailNotificationSent = 12,
        FileDownloaded = 13,
        FileSigned = 14,
        FileRejected = 15,
        Completed = 16,
        Expired = 17,
        Canceled = 18,
        AllFilesPurged = 19,
        NotDefined = 20,
        Meeting = Email,
        ScheduledMeeting = Note,
        Link = PleaseCallBackPhoneMessage,
        LinkReceived = WillCallBackPhoneMessage,
        LinkSent = ReturnedYourCallPhoneMessage,
        OutboundMail = Created,
        InboundMail = FileUploaded,
        DocumentSent = FileDeleted,
        DocumentReceived = WaitingForFiles,
        OutboundEmail = ReadyForDownload,
        InboundEmail = EmailNotificationSent,
        OutboundMsteamsChat = FileDownloaded,
        InboundMsteamsChat = FileSigned,
        OutboundSms = FileRejected,
        InboundSms = Completed,
        Other = Expired,
        OutboundEmailSingleFile = Canceled,
        InboundEmailSingleFile = AllFilesPurged,
    }
}
