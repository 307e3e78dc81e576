using TelveTro.Common.Models;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	/// <summary>
	/// Model for the engagement that is last worked on view
	/// </summary>
	public class ProjectViewModel : ModelBase, ISolutionModel
	{

		/// <summary>
		/// All values are read from and written to the bound data row through the base model.
		/// </summary>
		public ProjectViewModel(ICommonDataService dataService) : base(dataService)
		{
		}
		/// <summary>
		/// Builds a new expression tree on every read. Callers that need it repeatedly should keep
		/// their own reference.
		/// </summary>
		public static Expression DefaultExpression
		{
			get
			{
				// The engagement client is left-joined, so a project with no matching client still
				// appears. Its key and name are renamed to engagement-specific columns so they do
				// not clash with the second client join below.
				return Entities.Project.LeftJoin(
					Entities.Client.DropAllBut(Fields.ClientKey, Fields.Name1, Fields.PrincipalClientKey, new FieldReference("client_id_sortable"),Fields.Complexity)
						.Rename(Fields.ClientKey, Fields.EngagementClientKey)
						.Rename(Fields.Name1, Fields.ClientName1),
						Fields.EngagementClientKey
				).LeftJoin(
					Entities.Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId, new FieldReference("office_id_sortable")).Rename(Fields.OfficeKey, Fields.EngagementOfficeKey),
					Fields.EngagementOfficeKey
				).LeftJoin(
					Entities.Client
						.DropAllBut(Fields.ClientKey, Fields.ClientId, new FieldReference("client_id_sortable"))
						.Rename(Fields.ClientKey, Fields.PrincipalClientKey)
						.Rename(Fields.ClientId, new FieldReference("principal__client_id"))
						.Rename(new FieldReference("client_id_sortable"), new FieldReference("principal__client_id_sortable")),
					Fields.PrincipalClientKey
				)
				.LeftJoin(
					Entities.GofileroomWorkflow
						.Drop(Fields.FolderId, Fields.WorkflowId,Fields.WorkflowTemplateId, Fields.ServiceTypeId),
						Fields.GofileroomWorkflowKey
					)
				.LeftJoin(
					new TableReference("Filter")
						.DropAllBut(Fields.FilterKey, Fields.Description)
						.Rename(Fields.FilterKey, Fields.StaffQualificationsFilterKey, Fields.Description, Fields.StaffQualificationsFilterDescription),
						Fields.StaffQualificationsFilterKey)
				.Redefine(
					Fields.RemainingHours,
					Expression.IfThenElse(Fields.RemainingHours > 0, Fields.RemainingHours, 0)
				);

			}
		}

		/// <summary>
		/// Project entity key for the record
		/// </summary>
		/// <remarks>Corresponds to the <c>Project.project_KEY</c> database entity attribute.</remarks>
		public int ProjectKey
		{
			get => GetValue_Int(ProjectEntity.ProjectKey);
			set => SetValue_Int(ProjectEntity.ProjectKey, value);
		}

		/// <summary>
		/// Unique internal number for this project.
		/// </summary>
		/// <remarks>Corresponds to the <c>Project.project_number</c> database entity attribute.</remarks>
		public int ProjectNumber
		{
			get => GetValue_Int(ProjectEntity.ProjectNumber);
			set => SetValue_Int(ProjectEntity.ProjectNumber, value);
		}

		/// <summary>
		/// Client KEY associated with the Engagement
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public int ClientKey
		{
			get => GetValue_Int(ProjectEntity.EngagementClientKey);
			set => SetValue_Int(ProjectEntity.EngagementClientKey, value);
		}

		/// <summary>
		/// Client Id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ClientId
		{
			get => GetValue_String(ProjectEntity.EngagementClientClientId, string.Empty);
			set => SetValue_String(ProjectEntity.EngagementClientClientId, value);
		}

		/// <summary>
		/// Client complexity
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ClientComplexity
		{
			// Read-only. The value comes from the client join in DefaultExpression.
			get => GetValue_String(ClientEntity.Complexity, string.Empty);
		}

		/// <summary>
		/// Client name 1
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ClientName1
		{
			// Read-only. It uses the renamed ClientName1 column produced by the client join in
			// DefaultExpression.
			get => GetValue_String(Fields.ClientName1.Name, string.Empty);
		}

		/// <summary>
		/// Client sort
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ClientSort
		{
			get => GetValue_String(ProjectEntity.EngagementClientGalsaVelscription, string.Empty);
			set => SetValue_String(ProjectEntity.EngagementClientGalsaVelscription, value);
		}


		/// <summary>
		/// Project template Id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ProjectId
		{
			get => GetValue_String(ProjectEntity.ProjectTemplateProjectTemplateId, string.Empty);
			set => SetValue_String(ProjectEntity.ProjectTemplateProjectTemplateId, value);
		}

		/// <summary>
		/// Project description
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ProjectDescription
		{
			get => GetValue_String(ProjectEntity.Description, string.Empty);
			set => SetValue_String(ProjectEntity.Description, value);
		}

		/// <summary>
		/// Engagement Id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string EngagementId
		{
			get => GetValue_String(ProjectEntity.EngagementTemplateEngagementTemplateId, string.Empty);
			set => SetValue_String(ProjectEntity.EngagementTemplateEngagementTemplateId, value);
		}

		/// <summary>
		/// Responsible staff Id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ResponsibleStaffId
		{
			get => GetValue_String(ProjectEntity.ResponsibleStaffStaffId, string.Empty);
			set => SetValue_String(ProjectEntity.ResponsibleStaffStaffId, value);
		}

		/// <summary>
		/// Responsible staff description
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string ResponsibleStaffDescription
		{
			get => GetValue_String(ProjectEntity.ResponsibleStaffDescription, string.Empty);
			set => SetValue_String(ProjectEntity.ResponsibleStaffDescription, value);
		}

		/// <summary>
		/// Assigned staff list
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string AssignedStaffList
		{
			get => GetValue_String(ProjectEntity.AssignedStaffList, string.Empty);
			set => SetValue_String(ProjectEntity.AssignedStaffList, value);
		}

		/// <summary>
		/// Assigned staff id list
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string AssignedStaffIdList
		{
			get => GetValue_String(Fields.AssignedStaffIdList.Name, string.Empty);
			set => SetValue_String(Fields.AssignedStaffIdList.Name, value);
		}

		/// <summary>
		/// Engagement extension number
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public int Extension
		{
			get => GetValue_Int(ProjectEntity.ExtensionNumber);
			set => SetValue_Int(ProjectEntity.ExtensionNumber, value);
		}

		/// <summary>
		/// Is engagement extended
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public bool IsExtended
		{
			get => GetValue_Bool(ProjectEntity.IsExtended);
			set => SetValue_Bool(ProjectEntity.IsExtended, value);
		}

		/// <summary>
		/// Engagement due date
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public System.DateTime? DueDate
		{
			get => GetValue_NullableDateTime(ProjectEntity.CurrentDueDate);
			set => SetValue_NullableDateTime(ProjectEntity.CurrentDueDate, value);
		}

		/// <summary>
		/// Principal client KEY
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public int PrincipalClientKey
		{
			get => GetValue_Int("principal__client_KEY");
			set => SetValue_Int("principal__client_KEY", value);
		}

		/// <summary>
		/// Office id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string OfficeId
		{
			get => GetValue_String("office_id", string.Empty);
			set => SetValue_String("office_id", value);
		}

		/// <summary>
		/// Principal client Id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string PrincipalClientId
		{
			// "principal__client_id" must match the rename of the principal client's client_id in
			// DefaultExpression. Otherwise the column is not found.
			get => GetValue_String("principal__client_id", string.Empty);
			set => SetValue_String("principal__client_id", value);
		}

		/// <summary>
		/// priority description
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string PriorityDescription
		{
			get
			{
				// A missing or unrecognised priority key falls back to Priority.UnKnown. Its
				// description in the current language is then run through the glossary, so the
				// text follows both the language and any glossary terms.
				return DataService.GetGlossaryTerms().Translate(DataService.LanguageProvider.Language.GetDescription(GetValue_Enum(ProjectEntity.PriorityKey, Priority.UnKnown)));
			}
		}

		/// <summary>
		/// Priority sort
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public int PrioritySort
		{
			get => GetValue_Int(ProjectEntity.PrioritySort);
			set => SetValue_Int(ProjectEntity.PrioritySort, value);
		}

		/// <summary>
		/// Tracking description
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string TrackingDescription
		{
			get => GetValue_String(ProjectEntity.TrackingDescriptionDescription, string.Empty);
			set => SetValue_String(ProjectEntity.TrackingDescriptionDescription, value);
		}

		/// <summary>
		/// Received date
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public System.DateTime? ReceivedDate
		{
			get => GetValue_NullableDateTime(ProjectEntity.ReceivedDate);
			set => SetValue_NullableDateTime(ProjectEntity.ReceivedDate, value);
		}

		/// <summary>
		/// Actual start date
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public System.DateTime? StartedDate
		{
			get => GetValue_NullableDateTime(ProjectEntity.ActualStartDate);
			set => SetValue_NullableDateTime(ProjectEntity.ActualStartDate, value);
		}

		/// <summary>
		/// Actual completion date
		/// </summary>
		public System.DateTime? CompletedDate
		{
			get => GetValue_NullableDateTime(ProjectEntity.ActualCompleteDate);
			set => SetValue_NullableDateTime(ProjectEntity.ActualCompleteDate, value);
		}

		/// <summary>
		/// Key of the <see cref="ScheduleItemModel" /> for the engagement.
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public int ScheduleItemKey
		{
			get => GetValue_Int(ProjectEntity.ScheduleItemKey);
			set => SetValue_Int(ProjectEntity.ScheduleItemKey, value);
		}

		/// <summary>
		/// Weekly, Daily etc
		/// </summary>
		/// <remarks>Last Worked On view</remarks>
		public string SolutionTypeName
		{
			get => GetValue_String(ProjectEntity.SolutionTypeName, string.Empty);
			set => SetValue_String(ProjectEntity.SolutionTypeName, value);
		}

		/// <summary>
		/// Target
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string Target
		{
			get => GetValue_String(ProjectEntity.Target, string.Empty);
			set => SetValue_String(ProjectEntity.Target, value);
		}

		/// <summary>
		/// Target start date
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public System.DateTime? TargetStartDate
		{
			get => GetValue_NullableDateTime(ProjectEntity.TargetStartDate);
			set => SetValue_NullableDateTime(ProjectEntity.TargetStartDate, value);
		}

		/// <summary>
		/// Target completion date
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public System.DateTime? TargetCompleteDate
		{
			get => GetValue_NullableDateTime(ProjectEntity.TargetCompleteDate);
			set => SetValue_NullableDateTime(ProjectEntity.TargetCompleteDate, value);
		}

		/// <summary>
		/// Assigned staff Id
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string AssignedStaffId
		{
			get => GetValue_String(ProjectEntity.AssignedStaffStaffId);
			set => SetValue_String(ProjectEntity.AssignedStaffStaffId, value);
		}

		/// <summary>
		/// Assigned staff description
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public string AssignedStaffDescription
		{
			get => GetValue_String(ProjectEntity.AssignedStaffDescription);
			set => SetValue_String(ProjectEntity.AssignedStaffDescription, value);
		}

		/// <summary>
		/// Hours budgeted
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public decimal BudgetedHours
		{
			get => GetValue_Decimal(ProjectEntity.BudgetedHours);
			set => SetValue_Decimal(ProjectEntity.BudgetedHours, value);
		}

		/// <summary>
		/// Amount budgeted
		/// </summary>
		public decimal BudgetedAmount
		{
			get => GetValue_Decimal(ProjectEntity.BudgetedAmount);
			set => SetValue_Decimal(ProjectEntity.BudgetedAmount, value);
		}

		/// <summary>
		/// Hours posted
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public decimal PostedActualHours
		{
			get => GetValue_Decimal(ProjectEntity.PostedActualHours);
			set => SetValue_Decimal(ProjectEntity.PostedActualHours, value);
		}

		/// <summary>
		/// Amount posted
		/// </summary>
		public decimal PostedActualAmount
		{
			get => GetValue_Decimal(ProjectEntity.PostedActualAmount);
			set => SetValue_Decimal(ProjectEntity.PostedActualAmount, value);
		}

		/// <summary>
		/// Variance in hours or minutes
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public decimal BudgetedHoursVariance
		{
			// Read-only. The variance and over-budget values are read as stored in the row and are
			// not recomputed from the budgeted and posted values here.
			get => GetValue_Decimal(ProjectEntity.BudgetedHoursVariance);
		}

		/// <summary>
		/// Variance in amount
		/// </summary>
		public decimal BudgetedAmountVariance
		{
			get => GetValue_Decimal(ProjectEntity.BudgetedAmountVariance);
		}

		/// <summary>
		/// Is over budgeted hours
		/// </summary>
		public bool IsOverBudgetedHours
		{
			get => GetValue_Bool(ProjectEntity.IsOverBudgetedHours);
		}

		/// <summary>
		/// Is over budgeted amount
		/// </summary>
		public bool IsOverBudgetedAmount
		{
			get => GetValue_Bool(ProjectEntity.IsOverBudgetedAmount);
		}

		/// <summary>
		/// Remaining hours
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public decimal RemainingHours
		{
			// When the row was loaded through DefaultExpression, this value is never below zero
			// because of the clamp there. A value set here is stored as given.
			get => GetValue_Decimal(ProjectEntity.RemainingHours);
			set => SetValue_Decimal(ProjectEntity.RemainingHours, value);
		}

		/// <summary>
		/// Comments
		/// </summary>
		/// <remarks>From LastWorkedOn</remarks>
		public string Comments
		{
			get => GetValue_String(ProjectEntity.Comments);
			set => SetValue_String(ProjectEntity.Comments, value);
		}

		/// <summary>
		/// Percent complete
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public decimal PercentComplete
		{
			// Read-only. Percent complete is read as stored in the row.
			get => GetValue_Decimal(ProjectEntity.PercentComplete);
		}

		/// <summary>
		/// Has tasks
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public bool HasTasks
		{
			get => GetValue_Bool(ProjectEntity.HasTasks);
			set => SetValue_Bool(ProjectEntity.HasTasks, value);
		}

		/// <summary>
		/// Has time without task
		/// </summary>
		/// <remarks>Last worked on view</remarks>
		public bool HasTimeWithoutTask
		{
			get => GetValue_Bool(ProjectEntity.HasTimeWithoutTask);
			set => SetValue_Bool(ProjectEntity.HasTimeWithoutTask, value);
		}

		/// <summary>
		/// Gofileroom client name
		/// </summary>
		public string GofileroomClientName
		{
			get => GetValue_String(GofileroomWorkflowEntity.ClientName);
			set => SetValue_String(GofileroomWorkflowEntity.ClientName, value);
		}

		/// <summary>
		/// Gofileroom client number 
		/// </summary>
		public string GofileroomClientNumber
		{
			get => GetValue_String(GofileroomWorkflowEntity.ClientNumber);
			set => SetValue_String(GofileroomWorkflowEntity.ClientNumber, value);
		}

		/// <summary>
		/// Gofileroom engagement
		/// </summary>
		public string GofileroomEngagement
		{
			get => GetValue_String(GofileroomWorkflowEntity.Engagement);
			set => SetValue_String(GofileroomWorkflowEntity.Engagement, value);
		}

		/// <summary>
		/// Gofileroom workflow year
		/// </summary>
		public string GofileroomWorkflowYear
		{
			get => GetValue_String(GofileroomWorkflowEntity.WorkflowYear);
			set => SetValue_String(GofileroomWorkflowEntity.WorkflowYear, value);
		}

		/// <summary>
		/// Gofileroom period end
		/// </summary>
		public string GofileroomPeriodEnd
		{
			get => GetValue_String(GofileroomWorkflowEntity.PeriodEnd);
			set => SetValue_String(GofileroomWorkflowEntity.PeriodEnd, value);
		}

		/// <summary>
		/// Gofileroom workflow
		/// </summary>
		public string GofileroomWorkflow
		{
			get => GetValue_String(GofileroomWorkflowEntity.Workflow);
			set => SetValue_String(GofileroomWorkflowEntity.Workflow, value);
		}

		/// <summary>
		/// Gofileroom workflow description
		/// </summary>
		public string GofileroomWorkflowDescription
		{
			get => GetValue_String(GofileroomWorkflowEntity.WorkflowDescription);
			set => SetValue_String(GofileroomWorkflowEntity.WorkflowDescription, value);
		}

		/// <summary>
		/// Gofileroom service type
		/// </summary>
		public string GofileroomServiceType
		{
			get => GetValue_String(GofileroomWorkflowEntity.ServiceType);
			set => SetValue_String(GofileroomWorkflowEntity.ServiceType, value);
		}

		/// <summary>
		/// Gofileroom person in charge
		/// </summary>
		public string GofileroomPersonInCharge
		{
			get => GetValue_String(GofileroomWorkflowEntity.PersonInCharge);
			set => SetValue_String(GofileroomWorkflowEntity.PersonInCharge, value);
		}

		/// <summary>
		/// Description of staff qualifications filter
		/// </summary>
		public string StaffQualificationsFilterDescription
		{
			// The value comes from the renamed Filter description in DefaultExpression.
			get => GetValue_String(ScheduleItemEntity.StaffQualificationsFilterDescription);
			set => SetValue_String(ScheduleItemEntity.StaffQualificationsFilterDescription, value);
		}

		/// <summary>
		/// Indicates whether this engagement is available to be worked from the Available Work Queue.
		/// </summary>
		public bool IsInWorkQueue
		{
			// Only AssignedToGroup counts as in the queue. A missing value defaults to
			// AssignedToIndividual, so it reads as false.
			get => GetValue_Enum(ScheduleItemEntity.StaffAssignmentMethodKey, StaffAssignmentMethod.AssignedToIndividual) == StaffAssignmentMethod.AssignedToGroup;
			// Setting false always writes AssignedToIndividual, even if the stored value was some
			// other assignment method.
			set => SetValue_Enum(ScheduleItemEntity.StaffAssignmentMethodKey, value ? StaffAssignmentMethod.AssignedToGroup : StaffAssignmentMethod.AssignedToIndividual);
		}

		/// <summary>
		/// Unmapped property names come back as an empty string rather than null, so callers never
		/// have to check for null.
		/// </summary>
		public override string GetDataPropertyName(string propertyName)
		{
			return TranslateFromPropertyToFieldName(propertyName) ?? string.Empty;
		}

		/// <summary>
		/// Returns null for unknown property names and for Target. Each case must name the same
		/// column its property reads, or binding, sorting and errors will land on the wrong column.
		/// </summary>
		public static string TranslateFromPropertyToFieldName(string propertyName)
		{
			switch (propertyName)
			{
				case "ProjectKey": return ProjectEntity.ProjectKey;
				case "ProjectNumber": return ProjectEntity.ProjectNumber;
				case "ClientKey": return ProjectEntity.EngagementClientKey;
				case "ClientId": return ProjectEntity.EngagementClientClientId;
				case "ClientSort": return ProjectEntity.EngagementClientGalsaVelscription;
				case "ClientName1": return Fields.ClientName1.Name;
				case "ClientComplexity": return ClientEntity.Complexity;
				case "ProjectId": return ProjectEntity.ProjectTemplateProjectTemplateId;
				case "ProjectDescription": return ProjectEntity.Description;
				case "EngagementId": return ProjectEntity.EngagementTemplateEngagementTemplateId;
				case "ResponsibleStaffId": return ProjectEntity.ResponsibleStaffStaffId;
				case "ResponsibleStaffDescription": return ProjectEntity.ResponsibleStaffDescription;
				case "AssignedStaffList": return ProjectEntity.AssignedStaffList;
				case "Extension": return ProjectEntity.ExtensionNumber;
				case "IsExtended": return ProjectEntity.IsExtended;
				case "DueDate": return ProjectEntity.CurrentDueDate;
				case "PrincipalClientKey": return "principal__client_KEY";
				case "OfficeId": return "office_id";
				case "PrincipalClientId": return "principal__client_id";
				// PriorityDescription maps to a priority description column, while the property
				// itself computes its text from PriorityKey.
				case "PriorityDescription": return ProjectEntity.PriorityDescription;
				case "PrioritySort": return ProjectEntity.PrioritySort;
				case "TrackingDescription": return ProjectEntity.TrackingDescriptionDescription;
				case "ReceivedDate": return ProjectEntity.ReceivedDate;
				case "StartedDate": return ProjectEntity.ActualStartDate;
				case "CompletedDate": return ProjectEntity.ActualCompleteDate;
				case "ScheduleItemKey": return ProjectEntity.ScheduleItemKey;
				case "SolutionTypeName": return ProjectEntity.SolutionTypeName;
				case "Target": return null;
				case "TargetStartDate": return ProjectEntity.TargetStartDate;
				case "TargetCompleteDate": return ProjectEntity.TargetCompleteDate;
				case "AssignedStaffId": return ProjectEntity.AssignedStaffStaffId;
				case "AssignedStaffDescription": return ProjectEntity.AssignedStaffDescription;
				case "AssignedStaffIdList": return Fields.AssignedStaffIdList.Name;
				case "BudgetedHours": return ProjectEntity.BudgetedHours;
				case "PostedActualHours": return ProjectEntity.PostedActualHours;
				case "PostedActualAmount": return ProjectEntity.PostedActualAmount;
				case "BudgetedAmount": return ProjectEntity.BudgetedAmount;
				case "RemainingHours": return ProjectEntity.RemainingHours;
				case "Comments": return ProjectEntity.Comments;
				case "PercentComplete": return ProjectEntity.PercentComplete;
				case "HasTasks": return ProjectEntity.HasTasks;
				case "BudgetedHoursVariance": return ProjectEntity.BudgetedHoursVariance;
				case "BudgetedAmountVariance": return ProjectEntity.BudgetedAmountVariance;
				case "IsOverBudgetedHours": return ProjectEntity.IsOverBudgetedHours;
				case "IsOverBudgetedAmount": return ProjectEntity.IsOverBudgetedAmount;
				case "HasTimeWithoutTask": return ProjectEntity.HasTimeWithoutTask;
				case "GofileroomClientName": return GofileroomWorkflowEntity.ClientName;
				case "GofileroomClientNumber": return GofileroomWorkflowEntity.ClientNumber;
				case "GofileroomEngagement": return GofileroomWorkflowEntity.Engagement;
				case "GofileroomWorkflowYear": return GofileroomWorkflowEntity.WorkflowYear;
				case "GofileroomPeriodEnd": return GofileroomWorkflowEntity.PeriodEnd;
				case "GofileroomWorkflow": return GofileroomWorkflowEntity.Workflow;
				case "GofileroomWorkflowDescription": return GofileroomWorkflowEntity.WorkflowDescription;
				case "GofileroomServiceType": return GofileroomWorkflowEntity.ServiceType;
				case "GofileroomPersonInCharge": return GofileroomWorkflowEntity.PersonInCharge;
				// IsInWorkQueue maps to the raw assignment method key column, not to a boolean
				// column.
				case "IsInWorkQueue": return ScheduleItemEntity.StaffAssignmentMethodKey;
				case "StaffQualificationsFilterDescription": return ScheduleItemEntity.StaffQualificationsFilterDescription;
				default: return null;
			}
		}
	}
}
