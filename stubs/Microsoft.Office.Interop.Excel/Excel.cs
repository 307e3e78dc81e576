// Stand-in for the Excel COM interop assembly Microsoft.Office.Interop.Excel (not served by any registry):
// written from this program's calls. Excel is found only through the running-object table, which these
// machines lack, so these types are never instantiated here.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbook ActiveWorkbook { get; }
    }

    public interface Workbook
    {
        void Activate();
    }
}
