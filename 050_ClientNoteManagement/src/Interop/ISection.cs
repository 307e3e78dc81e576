using System.Runtime.InteropServices;

namespace ClientNoteManagement.Interop
{
  /// <summary>
  /// The data sharing section that the OLE manager reads and writes, as ClientNoteSection serves
  /// it: named string fields under one TIN.
  /// </summary>
  [ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface ISection
  {
    string getTIN();
    string getSecondaryTIN();
    string getPreTIN();
    string getPreSecondaryTIN();
    string getFieldData(string fieldName);
    short getFieldMaxLength(string fieldname);
    bool TINSValid(string primaryTin, string secondaryTin);
    short fieldCount();
    string fieldAt(short pos);
    bool fieldIsDemographic(string FieldName);
    bool setFieldData(string fieldName, string var);
    string getSectionDesc();
  }
}
