/*
 * Holds the details of a workflow chosen in GoFileRoom, with its ids kept in a separate
 * WorkflowIdentifier. The Workflow constructor creates that identifier, and its setter is private,
 * so callers fill in its fields rather than replace it.
 */
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.GoFileRoom
{
	public class Workflow
	{
		public Workflow()
		{
			Identifier = new WorkflowIdentifier();
		}

		public WorkflowIdentifier Identifier { get; private set; }
		public string ServiceType { get; set; }
		public string WorkflowTemplateName { get; set; }
		public string WorkflowDescription { get; set; }
		public string ClientName { get; set; }
		public string ClientNumber { get; set; }
		public string EngagementType { get; set; }
		public string Year { get; set; }
		public string PeriodEnd { get; set; }
		public string PersonInCharge { get; set; }
	}

	/// <summary>
	/// The NotNull attributes are static-analysis annotations only; nothing here checks FolderId at
	/// run time.
	/// </summary>
	public class WorkflowIdentifier
	{
		[NotNull]
		public string FolderId { get; set; }
		[NotNull]
		public int WorkflowTemplateId { get; set; }
		[NotNull]
		public int WorkflowId { get; set; }
		[NotNull]
		public int ServiceTypeId { get; set; }
	}
}
