// Stand-in for the Word COM interop assembly Microsoft.Office.Interop.Word (not served by any registry):
// written from this program's calls. Word is found only through the running-object table, which these
// machines lack, so these types are never instantiated here.
namespace Microsoft.Office.Interop.Word
{
    public interface Application { }

    public interface Document { }

    public class ApplicationClass : Application { }
}
