/*
 * Setup facade for tracking descriptions. It refuses edits and deletes of system-defined rows and
 * leaves data validation to the TrackingDescription table module.
 */
using System.Data;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
   public class TrackingDescriptionSetupFacade : GroupingSetupFacade
   {
      public override bool CanEdit(DataRow row)
      {
         return !CheckIsSystemDefinedRow(row);
      }

      public override bool CanDelete(DataRow row)
      {
         return !CheckIsSystemDefinedRow(row);
      }

      public override bool Validate(DataSet dataSet)
      {
         return new TrackingDescription(dataSet, DataService).DataValidation();
      }

      /// <summary>
      /// When it returns true, it also sets the row's RowError as a side effect, so both CanEdit
      /// and CanDelete leave a visible reason on a refused row.
      /// </summary>
      private static bool CheckIsSystemDefinedRow(DataRow row)
      {
         if (TrackingDescription.IsSystemDefinedRow(row))
         {
            row.RowError = FacadeStrings.TrackingDescriptionSetupFacade_CannotChangeSystemRowError;
            return true;
         }
         return false;
      }
   }
}
