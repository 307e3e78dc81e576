/*
 * Lists 32 education delivery formats, numbered 1 to 32 in declaration order with no aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
public enum EducationDeliveryFormat
    {
        /// <summary>
        /// Each member has an explicit value, so adding a name in the middle changes no other
        /// value; the next free number is 33.
        /// </summary>
        AudioGroup = 1,
        Audiotape = 2,
        CompactDiscCD = 3,
        ComputerCDRom = 4,
        Correspondence = 5,
        DigitalVideodiscDvd = 6,
        LiveExamPrepCourse = 7,
        LiveSeminar = 8,
        LiveUniversityGradCourse = 9,
        OnlineAudioLive = 10,
        OnlineAudioRecorded = 11,
        OnlineSelfStudy = 12,
        OnlineVideoLive = 13,
        OnlineVideoRecorded = 14,
        /// <summary>
        /// Other is 15, not the last value.
        /// </summary>
        Other = 15,
        PassExam = 16,
        PodcastAudioFile = 17,
        PublicService = 18,
        Publication = 19,
        Reading = 20,
        Research = 21,
        Satellite = 22,
        TeachingCEPanelist = 23,
        TeachingCEPresenter = 24,
        TeachingFulltime = 25,
        TeachingPartTime = 26,
        Teleconference = 27,
        VideoGroup = 28,
        Videoconference = 29,
        VideoconferenceInteractive = 30,
        Videotape = 31,
        WebConference = 32
    }
}
