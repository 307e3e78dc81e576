/*
 * Search text box that looks up custom grouping records, showing key, ID and description columns
 * in its drop-down. The on-the-fly screen delegate is taken from the static property during
 * construction. Setting CustomFieldKey narrows the list to that field's groupings. When a data
 * service exists, it also enables add, edit and delete only for fields of an allowed table and
 * only for a user holding the custom field setup role.
 */
using System;
using System.Collections.Generic;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
	public class CustomGroupingSearchTextBox : SearchUltraTextEditor
	{
		private static CreateScreenDelegate _createOnTheFlyScreenDelegate;
		private int _customFieldKey;

		public CustomGroupingSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = CustomGroupingEntity.Instance,
				Columns = new List<GridColumnDescriptor>(Columns)
			};

			SearchTextParent.AutoCompleter = new CustomGroupingAutoCompleter();
			SearchTextParent.TableName = "Custom_Grouping";
			SearchTextParent.ChildKeyMember = (string)CustomGroupingEntity.CustomGroupingKey;
			SearchTextParent.ChildIdMember = (string)CustomGroupingEntity.CustomGroupingId;
			SearchTextParent.ChildDescriptionMember = (string)CustomGroupingEntity.Description;

			// The static delegate is read only here, so a control constructed before it is
			// assigned keeps a null CreateScreenDelegate.
			if (CreateOnTheFlyScreenDelegate == null)
			{
				CreateScreenDelegate = null;
			}
			else
			{
				CreateScreenDelegate = delegate { return CreateOnTheFlyScreenDelegate(this); };
			}

			DefaultMaxLength = CustomGroupingEntity.Description.Precision;

			FinishConstructorInitialization();
		}

		[NotNull]
		private static IEnumerable<GridColumnDescriptor> Columns
		{
			get
			{
				return new[]
				{
						new GridColumnDescriptor(CustomGroupingEntity.CustomGroupingKey) { IsKeyValue = true },
						new GridColumnDescriptor(CustomGroupingEntity.CustomGroupingId)
						{
								LabelGetter = delegate { return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Custom_Grouping", (string)CustomGroupingEntity.CustomGroupingId); },
								SortOption = GridColumnSortOption.Normal
						},
						new GridColumnDescriptor(CustomGroupingEntity.Description)
						{
								LabelGetter = delegate { return DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Custom_Grouping", (string)CustomGroupingEntity.Description); },
								Width = GridColumnWidth.Double
						}
				};
			}
		}

		public override void PerformTranslation()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(Columns);
			base.PerformTranslation();
		}

		public static CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get { return _createOnTheFlyScreenDelegate; }
			set { _createOnTheFlyScreenDelegate = value; }
		}

		public int CustomFieldKey
		{
			get { return _customFieldKey; }
			set
			{
				// Only a changed key rebuilds the filter and rereads permissions; assigning the
				// same key again does nothing.
				if (_customFieldKey != value)
				{
					_customFieldKey = value;
					RebuildRequiredFilter();
					if (!ServiceManager.IsCurrentDataServiceNull())
					{
						// If no row comes back the result is null, which turns all three
						// permissions off. Example: key 5 owned by Client, with the role held,
						// enables add, edit and delete.
						int? tableInfoKey = ServiceManager.CurrentDataService.QueryScalar(
								Entities.CustomField.Restrict(Fields.CustomFieldKey == value)
										.DropAllBut(Fields.TableInformationKey)) as int?;

						bool allowAdd = tableInfoKey.HasValue && AllowAddOnTheFly(TableInfo.ForKey(tableInfoKey.Value).Name);

						AllowAdd = allowAdd;
						AllowEdit = allowAdd;
						AllowDelete = allowAdd;
					}
				}
			}
		}

		/// <summary>
		/// Returns true only for the eight listed table names, compared exactly and
		/// case-sensitively, and only when the user holds the custom field setup role; the role is
		/// checked only after a name matches.
		/// </summary>
		public static bool AllowAddOnTheFly([NotNull] string ownerTableName)
		{
			return (ownerTableName == "Activity" ||
					ownerTableName == "Client" ||
					ownerTableName == "Engagement" ||
					ownerTableName == "Office" ||
					ownerTableName == "Project" ||
					ownerTableName == "Staff" ||
					ownerTableName == "Task" ||
					ownerTableName == "Sheet_Entry") && ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_CustFields);
		}

		private void RebuildRequiredFilter()
		{
			Expression linkExp = null;

			// A key of 0 adds no condition, leaving RequiredFilter null.
			if (_customFieldKey != 0)
			{
				linkExp &= Fields.CustomFieldKey == _customFieldKey;
			}

			RequiredFilter = linkExp;
		}
	}
}
