/*
 * Declares one contract: given a filter id, its filter configuration data set and a common data
 * service, return a list of FilterReportOption entries.
 */
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
   {
   public interface IFilterReportOptions
      {
      List<FilterReportOption> GetFilterReportOptionList( int filterId, FilterConfigurationDataSet filterData, ICommonDataService dataService);
      }
   }
