#pragma warning disable 1591

// The file-cabinet server's application and page-adder objects, declared as the type library's other coclasses
// are. The server is a COM program these machines lack: creating either class fails as on a machine without it.
namespace Galsatix
{
    /// <summary>
    /// TypeLibType 2 is TypeLibTypeFlags.FCanCreate, which marks the class as creatable.
    /// ClassInterfaceType.None means no class interface is generated, so callers reach the object
    /// through IServerApplication or ServerApplication. If no COM class is registered under this
    /// GUID, new throws a COMException at that point.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [System.Runtime.InteropServices.Guid("1C49B7C7-6D21-4E7A-BC56-BBB2F72DD389")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    public class ServerApplicationClass : ServerApplication, IServerApplication
    {
        /// <summary>
        /// Every extern member returns the COM method's own int or string result. None of them uses
        /// PreserveSig, so a failing HRESULT from the server is raised as an exception instead of
        /// being returned.
        /// </summary>
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int launch(int mode);

        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int hasClientData(string clientID);

        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int viewClientData(string clientID);

        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int addClient(string clientID, string clientName);

        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int addClient_pth(string clientID, string clientName, string dataPath);

        /// <summary>
        /// By default the DateTime argument is marshalled as an OLE Automation date. That format
        /// keeps the date and time but not the DateTimeKind, so any local or UTC distinction is
        /// lost on the way across.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int addClientApp(string clientID, string clientName, string applicationName, System.DateTime fiscalYearEnd, string dataPath);

        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int setClientTIN(string clientID, string tin, string dataPath);

        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int setClientEmail(string clientID, string emailAddress, string dataPath);

        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int canUseCurYrSystem(string applicationName, string productVersion);

        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int setTemporaryDataDirectory(string dataPath);

        /// <summary>
        /// The string results of DispIds 11 to 13 come back as BSTRs, which the interop layer
        /// converts to managed strings and releases. A null BSTR arrives as null.
        /// </summary>
        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string getDataDirectory();

        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string getDatapathList();

        [System.Runtime.InteropServices.DispId(13)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string getDatapathDescList();

        /// <summary>
        /// DispId 14 is the last id in use. A new member needs the next free id in both this class
        /// and IServerApplication; reusing an id would send late-bound calls to the wrong method.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int version();
    }

    /// <summary>
    /// TypeLibType 4160 is FDispatchable plus FDual. This interface has no ComImport of its own, so
    /// calls made through it resolve to ServerApplicationClass's extern members, which carry the
    /// same DispIds.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.Guid("ACC22C5F-435F-4B85-91C0-224C9A9B1A15")]
    public interface IServerApplication
    {
        [System.Runtime.InteropServices.DispId(1)]
        int launch(int mode);

        [System.Runtime.InteropServices.DispId(2)]
        int hasClientData(string clientID);

        [System.Runtime.InteropServices.DispId(3)]
        int viewClientData(string clientID);

        [System.Runtime.InteropServices.DispId(4)]
        int addClient(string clientID, string clientName);

        [System.Runtime.InteropServices.DispId(5)]
        int addClient_pth(string clientID, string clientName, string dataPath);

        [System.Runtime.InteropServices.DispId(6)]
        int addClientApp(string clientID, string clientName, string applicationName, System.DateTime fiscalYearEnd, string dataPath);

        [System.Runtime.InteropServices.DispId(7)]
        int setClientTIN(string clientID, string tin, string dataPath);

        [System.Runtime.InteropServices.DispId(8)]
        int setClientEmail(string clientID, string emailAddress, string dataPath);

        [System.Runtime.InteropServices.DispId(9)]
        int canUseCurYrSystem(string applicationName, string productVersion);

        [System.Runtime.InteropServices.DispId(10)]
        int setTemporaryDataDirectory(string dataPath);

        [System.Runtime.InteropServices.DispId(11)]
        string getDataDirectory();

        [System.Runtime.InteropServices.DispId(12)]
        string getDatapathList();

        [System.Runtime.InteropServices.DispId(13)]
        string getDatapathDescList();

        [System.Runtime.InteropServices.DispId(14)]
        int version();
    }

    /// <summary>
    /// Empty interface that derives from IServerApplication under its own GUID. TypeLibType 4176
    /// adds FHidden to the dual and dispatchable flags. ServerApplicationClass implements it, so
    /// code holding the object as ServerApplication can still call every IServerApplication member.
    /// </summary>
    [System.Runtime.InteropServices.Guid("9EA0C277-85A8-4D51-A314-2CB313060F11")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4176)))]
    public interface ServerApplication : IServerApplication
    {
    }

    /// <summary>
    /// Follows the same pattern as ServerApplicationClass under its own class GUID: it is
    /// creatable, has no generated class interface, and forwards every member to the COM object.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [System.Runtime.InteropServices.Guid("440D74D7-A5DB-4B25-B559-E32DFB4249EC")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImport()]
    public class PageAdderClass : PageAdder, IPageAdder
    {
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int setDatapath(string dataPath);

        /// <summary>
        /// The readOnly flag is declared as an int, not a bool, so the caller's integer reaches the
        /// server unchanged with no boolean conversion.
        /// </summary>
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int setDatapathReadonly(int readOnly);

        /// <summary>
        /// As with addClientApp, the fiscalYearEnd DateTime crosses as an OLE Automation date and
        /// loses its DateTimeKind.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int init(string clientID, string clientName, string applicationName, System.DateTime fiscalYearEnd);

        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int initNoClient();

        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string idForPageGroup(string clientID, string pageGroupName);

        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int startPageGroup(string pageGroupName);

        /// <summary>
        /// hMetafile is declared as a plain int, so the caller's value is handed over unchanged as
        /// 32 bits. The interop layer does no handle conversion or lifetime tracking for it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int submitPage(int hMetafile, string pageDescription);

        [System.Runtime.InteropServices.DispId(8)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int submitFile(string fileName);

        [System.Runtime.InteropServices.DispId(9)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int submitPageGroupToPortal();

        [System.Runtime.InteropServices.DispId(10)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int endPageGroup();

        [System.Runtime.InteropServices.DispId(11)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int done();

        [System.Runtime.InteropServices.DispId(12)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int doneNoUI();
    }

    /// <summary>
    /// Same flags and role as IServerApplication. Its DispIds 1 to 12 must stay in step with
    /// PageAdderClass, or late-bound calls through this interface would reach different methods
    /// than direct calls on the class.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.Guid("22ED2A02-81AF-4927-9FB5-03134DF6476D")]
    public interface IPageAdder
    {
        [System.Runtime.InteropServices.DispId(1)]
        int setDatapath(string dataPath);

        [System.Runtime.InteropServices.DispId(2)]
        int setDatapathReadonly(int readOnly);

        [System.Runtime.InteropServices.DispId(3)]
        int init(string clientID, string clientName, string applicationName, System.DateTime fiscalYearEnd);

        [System.Runtime.InteropServices.DispId(4)]
        int initNoClient();

        [System.Runtime.InteropServices.DispId(5)]
        string idForPageGroup(string clientID, string pageGroupName);

        [System.Runtime.InteropServices.DispId(6)]
        int startPageGroup(string pageGroupName);

        [System.Runtime.InteropServices.DispId(7)]
        int submitPage(int hMetafile, string pageDescription);

        [System.Runtime.InteropServices.DispId(8)]
        int submitFile(string fileName);

        [System.Runtime.InteropServices.DispId(9)]
        int submitPageGroupToPortal();

        [System.Runtime.InteropServices.DispId(10)]
        int endPageGroup();

        [System.Runtime.InteropServices.DispId(11)]
        int done();

        [System.Runtime.InteropServices.DispId(12)]
        int doneNoUI();
    }

    /// <summary>
    /// Empty hidden interface over IPageAdder. It plays the same part for the page adder object
    /// that ServerApplication plays for the application object.
    /// </summary>
    [System.Runtime.InteropServices.Guid("F54708BF-B5CE-4F78-919B-8D67E9B62BD9")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4176)))]
    public interface PageAdder : IPageAdder
    {
    }
}
