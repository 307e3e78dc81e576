// Stand-in for the file-cabinet COM interop assembly cabioifc (not served by any registry): written from this
// program's calls. The server's interfaces are implemented by the program's own classes and called only by
// the native file cabinet, so no member is declared on them; the storage types carry what the program calls.
using System;

namespace cabioifc
{
    public interface IApplicationInfo { }
    public interface IDBDataLocation { }
    public interface IAllApplicationsIO { }
    public interface IAutoPortalIO { }
    public interface IClientIO { }
    public interface IClientListIO { }
    public interface IDocNamesIO { }
    public interface IFamilyIO { }
    public interface IFTemplateIO { }
    public interface IItemIO { }
    public interface ISysFoldersIO { }

    /// <summary>How an item id is to be read.</summary>
    public enum ItemID_type { }

    [Flags]
    public enum Stgm : uint
    {
        READ = 0x0, WRITE = 0x1, READWRITE = 0x2, SHARE_EXCLUSIVE = 0x10, CREATE = 0x1000, CONVERT = 0x20000
    }

    public enum Stream_Seek : uint { Set = 0, Cur = 1, End = 2 }

    public struct _LARGE_INTEGER { public long QuadPart; }
    public struct _ULARGE_INTEGER { public ulong QuadPart; }
    public struct tagRemSNB { public uint ulCntStr; public uint ulCntChar; }

    public interface IStream
    {
        void RemoteRead(ref byte pv, uint cb, ref uint pcbRead);
        void RemoteWrite(ref byte pv, uint cb, ref uint pcbWritten);
        void RemoteSeek(_LARGE_INTEGER dlibMove, uint dwOrigin, ref _ULARGE_INTEGER plibNewPosition);
        void commit(uint grfCommitFlags);
    }

    public interface IStorage
    {
        void RemoteCopyTo(uint ciidExclude, ref Guid rgiidExclude, ref tagRemSNB snbExclude, IStorage pstgDest);
        void commit(uint grfCommitFlags);
    }
}
