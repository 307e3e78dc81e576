/*
 * Holds one table's import tally: a fixed table name plus mutable imported and error counts.
 */
namespace TelveTro.Practice.Presentation.Main.Import
{
   internal class ImportStat
   {
      public int Imported;
      public int Errors;
      public readonly string TableName;

      public ImportStat(string tableName, int i, int e)
      {
         TableName = tableName;
         Imported = i;
         Errors = e;
      }
   }
}
