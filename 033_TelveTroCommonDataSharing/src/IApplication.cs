/*
 * Declares the COM dual interface an application exposes for data sharing, plus an enum of
 * supported applications and a settable record of per-application strings. Late-bound callers find
 * each method by its fixed DispId, while early-bound callers rely on declaration order for vtable
 * slots. Both the ids and the member order must therefore stay stable.
 */
namespace TelveTro.Common.Datasharing
{
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IApplication
    {
        [DispId(0x0)]
        string clientDataPath(string clientID, string appName);
        [DispId(0x1)]
        string tinListDataPath(string appName);
        [DispId(0x02)]
        bool cisEnabled();
        [DispId(0x3)]
        string getThisAppsProd();
        [DispId(0x4)]
        object getAppsKnownProds();
        [DispId(0x05)]
        string getProdFileChar(string appName);
        [DispId(0x06)]
        bool exportOnlyApp();
        [DispId(0x07)]
        bool displayAccessThisDlgMsg();
        [DispId(0x8)]
        bool getAccessThisDlgOption();
        [DispId(0x9)]
        bool setAccessThisDlgOption(bool theValue);
        [DispId(0xa)]
        bool appHasYearEnd();
    }

    public enum SupportedApplication
    {
        Csa,
        FileCabinetCS,
        UltraTaxCS,
        PracticeCS,
        FixedAssetsCS,
        AccountingCS,
        SbprCS,
        Solbenor,
    }

    public class ApplicationStringConstants
    {
        /// <summary>
        /// A plain bag with public setters; StringConstants fills one instance per enum value.
        /// </summary>
        public SupportedApplication Application { get; set; }

        public string ApplicationName { get; set; }

        public string ProductCharacter { get; set; }

        public string DisplayName { get; set; }

        public string DatasharingSubDirectory { get; set; }
    }
}
