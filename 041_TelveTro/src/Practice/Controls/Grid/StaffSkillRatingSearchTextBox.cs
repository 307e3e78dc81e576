/*
 * Search text box for choosing a staff skill rating, showing its description in a single wide
 * column. The static on-the-fly screen delegate is captured when each instance is constructed.
 * Add, edit and delete depend on the skill rating data role whenever an authorization token can be
 * obtained.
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
	public class StaffSkillRatingSearchTextBox : SearchUltraTextEditor
	{
		public StaffSkillRatingSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = StaffSkillRatingEntity.Instance
			};

			BuildColumnDescriptors();

			SearchTextParent.AutoCompleter = new StaffSkillRatingAutoCompleter();
			SearchTextParent.TableName = "Staff_Skill_Rating";
			SearchTextParent.ChildKeyMember = (string)StaffSkillRatingEntity.StaffSkillRatingKey;

			SearchTextParent.ChildDescriptionMember = (string)StaffSkillRatingEntity.Description;
			SearchTextParent.UseDescriptionForDisplayMember = true;

			OnTheFlyStrings = new StaffSkillRatingOnTheFlyStrings();

			// A control built before the static delegate is assigned keeps a null
			// CreateScreenDelegate even if the delegate is set later.
			if (CreateOnTheFlyScreenDelegate == null)
			{
				CreateScreenDelegate = null;
			}
			else
			{
				CreateScreenDelegate = delegate { return CreateOnTheFlyScreenDelegate(this); };
			}

			DefaultMaxLength = StaffSkillRatingEntity.Description.Precision;

			AuthorizationToken token = ServiceManager.TryGetCurrentAuthorization;
			// Without a current authorization the three permissions keep the base class values.
			if (token != null)
			{
				AllowAdd = token.Privileges.HasRole(Privileges.CSP_Data_SkillRate);
				// Edit and delete take the value just given to AllowAdd, so all three agree.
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
					new GridColumnDescriptor(StaffSkillRatingEntity.StaffSkillRatingKey) { IsKeyValue = true },
					new GridColumnDescriptor(StaffSkillRatingEntity.Description)
					{
						Label = ControlStrings.StaffSkillRatingSearchTextBox_DescriptionColumnHeader,
						Width = GridColumnWidth.Double
					}
			});
		}

		/// <summary>
		/// Rebuilding the descriptors makes the column header read the current ControlStrings text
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
