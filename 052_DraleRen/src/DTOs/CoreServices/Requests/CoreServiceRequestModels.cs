using DraleRen.DTOs.CoreServices.Requests;

using Newtonsoft.Json;

namespace DraleRen.DTOs.CoreServices.Requests
{
	/// <summary>
	/// Object used in the Request body of POST methods that accept post data in the filter, 
	/// search, sort and pagingData segments
	/// </summary>
	public class FilterSearchSort
	{
		/// <summary>
		/// Allows for sorting of results by a specified column and ordered specified in 
		/// the format {column}:{asc|desc}  Where column can be one of the following  
		/// values {creationDateTime|entityTypeId|firstName|clientName|managerAndOrAssociateVisible|
		/// name|sortName|lastName|priority|lastAccess|id} i.e.  "clientName:asc" 
		/// would mean the record set would be sorted 
		/// alphabeticaly on the client name column in an ascending order.
		/// </summary>
		public string OrderBy { get; set; }

		/// <summary>
		/// Represents the text that needs to be searched for, this parameter should be paired with the searchby 
		/// parameter.
		/// </summary>
		public string Search { get; set; }

		/// <summary>
		/// This value specifies which columns the system should perform 
		/// the string compare against the search value, alternatively 
		/// you an specify a star "*" to compare all searchable columns.
		/// 
		/// This is a comma deliminated list the values are 
		/// {code|nationalId|firstName|lastName|name} 
		/// as a default the *code field
		/// will be searched
		/// </summary>
		public string SearchBy { get; set; }

		/// <summary>
		/// A filter is where the settings can be greatly defined and more custom searches can be done.
		/// This field is broken down into a series of comma deliminated groups made up of 
		/// colon deliminated item settings so a filter segment might look like this.
		///
		/// {ors||combiner=or}:((managerEmployeeId|eq|1111)),{combiner=and}:((effectiveFiscalYear|gte|2017),((effectiveFiscalYear|lte|2020)))
		/// </summary>
		public string Filter { get; set; }
	}
}

namespace DraleRen.DTOs.CoreServices.Requests
{
	/// <summary>
	/// Object used in a list representing the paging settings of the request, for calls 
	/// that do not use paging they can be left blank and the call will 
	/// return all records.
	/// </summary>
	public class PagingDataRequest
	{
		/// <summary>
		/// Pined Start index, on a list of result the current 0 based index of the first element 
		/// in the page, if specified will por-ccedence over the pageIndex value.
		/// </summary>
		public int? StartIndex { get; set; }

		/// <summary>
		/// Pined Start index, on a list of result the current 0 based index of the page 
		/// being requested if specified as long as startIndex was not specified the value passed in 
		/// this parameter will be used to set the starting location of the page of data with respect 
		/// to the itemsPerPage parameter.
		/// </summary>
		public int? PageIndex { get; set; }

		/// <summary>
		/// PagedItemsV1Dto attribute, maximum number of items returned in one page of results, must be a values between 
		/// 1 and 200.
		/// </summary>
		public int? ItemsPerPage { get; set; }
	}
}
