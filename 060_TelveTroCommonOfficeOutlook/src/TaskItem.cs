using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.TaskItem</summary>
	public interface TaskItem : Item {
		/// <summary>Gets or sets the start date of the task.</summary>
		DateTime StartDate { get; set; }
		/// <summary>Gets or sets the due date of the task.</summary>
		DateTime DueDate { get; set; }
		/// <summary>Gets or sets the status of the task.</summary>
		OlTaskStatus Status { get; set; }
		/// <summary>Gets or sets the percentage of the task completed.</summary>
		int PercentComplete { get; set; }
	}
}
