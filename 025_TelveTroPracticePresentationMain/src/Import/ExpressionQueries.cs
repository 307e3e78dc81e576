using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.Import
{
   /// <summary>
   /// Runs a query expression against the current data service.
   /// </summary>
   internal static class ExpressionQueries
   {
      /// <summary>
      /// The first row the query returns, or null when it returns none.
      /// </summary>
      internal static DataRow QueryRow(this Expression query)
      {
         return ServiceManager.CurrentDataService.QueryRow(query);
      }
   }
}
