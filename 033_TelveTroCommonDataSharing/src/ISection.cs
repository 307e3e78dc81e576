/*
 * Declares the COM dual interface for one data section: its TIN values, field values looked up by
 * name, and field names walked by position through fieldCount and fieldAt. setFieldData takes its
 * value by ref, so the callee may replace the caller's variant.
 */
namespace TelveTro.Common.Datasharing
{
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface ISection
    {
        [DispId(0x0)]
        string getTIN();
        [DispId(0x1)]
        string getSecondaryTIN();
        [DispId(0x2)]
        string getPreTIN();
        [DispId(0x3)]
        string getPreSecondaryTIN();
        [DispId(0x4)]
        object getFieldData(string fieldName);
        [DispId(0x5)]
        int getFieldMaxLength(string fieldName);
        [DispId(0x6)]
        bool TINSValid(string strTIN, string strTIN2);
        [DispId(7)]
        int fieldCount();
        [DispId(8)]
        string fieldAt(int pos);
        [DispId(9)]
        bool fieldIsDemographic(string fieldName);
        [DispId(10)]
        bool setFieldData(string fieldname, ref object var);
        [DispId(11)]
        string getSectionDesc();
    }
}
