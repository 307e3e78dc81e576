using System;
using System.ComponentModel;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// Asynchronously executes one of the <see cref="ScheduleItemsData"/> class' GetBy*() methods, based on
	/// the input values given.  If the <see cref="ScheduleItemsAsyncOperationInput.ClientKey"/> input property has a value
	/// then the class will call <see cref="ScheduleItemsData.GetByClient"/>.  If the
	/// <see cref="ScheduleItemsAsyncOperationInput.StaffKey"/> has a value then the class will
	/// call <see cref="ScheduleItemsData.GetByStaff"/>.  Other inputs allow for
	/// composition but not completely.  Be careful about the mix of inputs you use to compose your async
	/// operation so that you get the expected result.
	/// </summary>
	/// <remarks>
	/// This class allows an operation that gets records from the ScheduleItems table to execute in a background thread so that a 
	/// user interface control such as a form remains responsive while this potentially
	/// lengthy operation is taking place.
	/// </remarks>
	internal class ScheduleItemsAsyncOperation : AsyncOperationEx<ScheduleItemsAsyncOperationInput,DataTable>
	{
		#region Constructors

		public ScheduleItemsAsyncOperation(ISynchronizeInvoke target)
			: base(target)
		{
		}

		#endregion

		#region Base Class Overrides

		protected override void DoWork()
		{
			// The client key takes precedence over the staff key. When it is set,
			// IncludeClientFamily must also have a value, or reading .Value throws.
			if(Input.ClientKey != null)
			{
				Output = ScheduleItemsData.GetByClient(ServiceManager.CurrentDataService, Input.ClientKey.Value,
					Input.IncludeClientFamily.Value, Input.FilterArgs, Input.VisibleCustomFieldKeys, Input.GetSchemaOnly);
			}
			else if(Input.StaffKey != null)
			{
				Output = ScheduleItemsData.GetByStaff(ServiceManager.CurrentDataService, Input.StaffKey.Value,
					Input.FilterArgs, Input.VisibleCustomFieldKeys, Input.GetSchemaOnly);
			}
			else
			{
				// This is raised on the worker thread when neither key is given, since no query
				// can be chosen without one.
				throw new InvalidOperationException("A client key or staff key must be specified.");
			}
		}

		#endregion
	}
}
