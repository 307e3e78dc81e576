/*
 * Configures a search text box for offices with key, id and description columns, an
 * auto-completer, on-the-fly screens, and add, edit and delete rights taken from the current
 * authorization when one exists. The on-the-fly delegate is created only if the static
 * CreateOnTheFlyScreenDelegate is set before construction. An optional privilege narrows the
 * offered offices through the staff office-security restriction. That restriction is rebuilt into
 * SystemFilter whenever the privilege changes. Translation rebuilds the column descriptors.
 */
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
	[Designer(typeof (SearchUltraTextBoxDesigner))]
	public class OfficeSearchTextBox : SearchUltraTextEditor
	{
		#region Privates

		/// <summary>
		/// Null means no office-security filtering is applied.
		/// </summary>
		private Privilege _filterByOtherOfficeSecurityPrivilege;

		#endregion Privates

		#region Constructors

		public OfficeSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = OfficeEntity.Instance
			};

			BuildColumnDescriptors();

			SearchTextParent.AutoCompleter = new OfficeAutoCompleter();
			SearchTextParent.TableName = "Office";
			SearchTextParent.ChildKeyMember = OfficeEntity.OfficeKey;
			SearchTextParent.ChildIdMember = OfficeEntity.OfficeId;
			SearchTextParent.ChildDescriptionMember = OfficeEntity.Description;
			OnTheFlyStrings = new OfficeOnTheFlyStrings();
			// ** required: default on-th-fly
			CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : (obj) => CreateOnTheFlyScreenDelegate(this);
			DefaultMaxLength = OfficeEntity.Description.Precision;
			// Without a current authorization, the Allow flags keep their base values.
			var t = ServiceManager.TryGetCurrentAuthorization;
			if (t != null)
			{
				AllowAdd = t.Privileges.HasRole(Privileges.CSP_Data_Office_Add);
				AllowEdit = t.Privileges.HasRole(Privileges.CSP_Data_Office_Edit);
				AllowDelete = t.Privileges.HasRole(Privileges.CSP_Data_Office_Delete);
			}
			FinishConstructorInitialization();
		}

		/// <summary>
		/// Clears the columns first so the call from PerformTranslation replaces them rather than
		/// appending. The id and description labels are getters that read the Office entity
		/// captions in the current UI culture each time they are read.
		/// </summary>
		private void BuildColumnDescriptors()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(new[]
			{
				new GridColumnDescriptor(OfficeEntity.OfficeKey) {IsKeyValue = true},
				new GridColumnDescriptor(OfficeEntity.OfficeId)
				{
					LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Office", OfficeEntity.OfficeId),
					SortOption = GridColumnSortOption.Normal
				},
				new GridColumnDescriptor(OfficeEntity.Description)
				{
					LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Office", OfficeEntity.Description),
					Width = 2
				}
			});
		}

		#endregion Constructors

		#region Implementation of ITranslate

		public override void PerformTranslation()
		{
			BuildColumnDescriptors();
			base.PerformTranslation();
		}

		#endregion

		#region Properties

		[DefaultValue(null)]
		[CanBeNull]
		public Privilege FilterByOtherOfficeSecurityPrivilege
		{
			get { return _filterByOtherOfficeSecurityPrivilege; }
			set
			{
				// The filter is rebuilt only when a different privilege is assigned.
				if (_filterByOtherOfficeSecurityPrivilege != value)
				{
					_filterByOtherOfficeSecurityPrivilege = value;
					RebuildSystemFilter();
				}
			}
		}

		/// <summary>
		/// Gets and sets the CreateOnTheFlyScreenDelegate.
		/// </summary>
		[NotNull]
		public static CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

		#endregion Properties

		/// <summary>
		/// When the privilege is null, the expression stays null and SystemFilter is cleared.
		/// Otherwise, the restriction is built against the current data service for that privilege,
		/// applied to Fields.OfficeKey.
		/// </summary>
		private void RebuildSystemFilter()
		{
			Expression expression = null;

			if (_filterByOtherOfficeSecurityPrivilege != null)
			{
				expression &= TableModules.Staff.OfficeSecurityRestriction(ServiceManager.CurrentDataService, _filterByOtherOfficeSecurityPrivilege, Fields.OfficeKey, null);
			}
			SystemFilter = expression;
		}
	}
}
