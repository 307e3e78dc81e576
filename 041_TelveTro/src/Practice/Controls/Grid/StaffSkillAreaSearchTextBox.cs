/*
 * Search text box for choosing a staff skill area, showing its description in a single wide
 * column. The on-the-fly screen delegate is read from the static property at construction. Add,
 * edit and delete follow the skill area data role when an authorization is available.
 */
using System;
using System.Collections.Generic;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
	public class StaffSkillAreaSearchTextBox : SearchUltraTextEditor
	{
		public StaffSkillAreaSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = StaffSkillAreaEntity.Instance
			};

			BuildColumnDescriptors();

			SearchTextParent.AutoCompleter = new StaffSkillAreaAutoCompleter();
			SearchTextParent.TableName = "Staff_Skill_Area";
			SearchTextParent.ChildKeyMember = (string)StaffSkillAreaEntity.StaffSkillAreaKey;

			SearchTextParent.ChildDescriptionMember = (string)StaffSkillAreaEntity.Description;
			SearchTextParent.UseDescriptionForDisplayMember = true;

			OnTheFlyStrings = new StaffSkillAreaOnTheFlyStrings();

			// Instances built before the static delegate is assigned keep a null
			// CreateScreenDelegate.
			if (CreateOnTheFlyScreenDelegate == null)
			{
				CreateScreenDelegate = null;
			}
			else
			{
				CreateScreenDelegate = delegate { return CreateOnTheFlyScreenDelegate(this); };
			}

			DefaultMaxLength = StaffSkillAreaEntity.Description.Precision;

			AuthorizationToken token = ServiceManager.TryGetCurrentAuthorization;
			// With no current authorization the three permissions are left as the base class set
			// them.
			if (token != null)
			{
				AllowAdd = token.Privileges.HasRole(Privileges.CSP_Data_SkillArea);
				// Edit and delete copy AllowAdd after it is set, so all three match.
				AllowEdit = AllowAdd;
				AllowDelete = AllowAdd;
			}

			FinishConstructorInitialization();
		}

		private void BuildColumnDescriptors()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange
			(new[] {
					new GridColumnDescriptor(StaffSkillAreaEntity.StaffSkillAreaKey) { IsKeyValue = true },
					new GridColumnDescriptor(StaffSkillAreaEntity.Description)
					{
						Label = ControlStrings.StaffSkillAreaSearchTextBox_DescriptionColumnHeader,
						Width = GridColumnWidth.Double
					}
			});
		}

		/// <summary>
		/// Rebuilds the descriptors so the column header reads the current ControlStrings text
		/// again.
		/// </summary>
		public override void PerformTranslation()
		{
			BuildColumnDescriptors();
			base.PerformTranslation();
		}

		public static CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }
	}
}
