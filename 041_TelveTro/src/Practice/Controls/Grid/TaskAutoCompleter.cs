using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Practice.Core.Facade;

#region Extension Using Statements

// Optionally feel free to add your custom using statements here.
// Visual Studio will keep them sorted above the line.
#endregion

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// Autocompleter over the Task_View view, keyed by task_KEY; matches on completion order,
	/// activity id and activity description and shows task_order_description.
	/// </summary>
	public class TaskAutoCompleter : DataAutoCompleter
	{
		public TaskAutoCompleter () : base ("Task_View", "task_KEY", new string[] { "completion_order", "activity__activity_id", "activity__description" }, new string[] { "task_order_description" }) { }
	}
}
