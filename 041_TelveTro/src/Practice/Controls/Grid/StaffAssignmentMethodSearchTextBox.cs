/*
 * Configures a lookup for staff assignment methods, showing key and description in the drop-down
 * and the description in the text box. Add, edit and delete are switched off unconditionally, with
 * no authorization check. On-the-fly strings are still configured, and a screen delegate is set if
 * the static delegate already exists at construction. Translation rebuilds the columns so the
 * description header follows the current culture.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
	[Designer(typeof (SearchUltraTextBoxDesigner))]
	public class StaffAssignmentMethodSearchTextBox : SearchUltraTextEditor
	{
		#region Constructors

		public StaffAssignmentMethodSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = StaffAssignmentMethodEntity.Instance
			};

			BuildColumnDescriptors();

			SearchTextParent.AutoCompleter = new StaffAssignmentMethodAutoCompleter();
			SearchTextParent.TableName = "Staff_Assignment_Method";
			SearchTextParent.ChildKeyMember = StaffAssignmentMethodEntity.StaffAssignmentMethodKey;
			// The description member is taken from the assignment method entity.
			SearchTextParent.ChildDescriptionMember = StaffAssignmentMethodEntity.Description;
      SearchTextParent.UseDescriptionForDisplayMember = true;
			// ** required: default on-th-fly
			CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : (obj) => CreateOnTheFlyScreenDelegate(this);
			DefaultMaxLength = StaffAssignmentMethodEntity.Description.Precision;
			OnTheFlyStrings = new StaffAssignmentMethodOnTheFlyStrings();
			// Set to false for every instance; no privilege is consulted.
			AllowAdd = false;
			AllowEdit = false;
			AllowDelete = false;
			FinishConstructorInitialization();
		}

		/// <summary>
		/// Clears the columns before adding them so PerformTranslation can call this again without
		/// duplicating them. The header label is read from ControlStrings at the time this runs.
		/// </summary>
		private void BuildColumnDescriptors()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(new[]
			{
				new GridColumnDescriptor(StaffAssignmentMethodEntity.StaffAssignmentMethodKey) {IsKeyValue = true},
				new GridColumnDescriptor(StaffAssignmentMethodEntity.Description)
				{
					Label = ControlStrings.StaffAssignmentMethodSearchTextBox_DescriptionColumnHeader,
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

		/// <summary>
		/// Gets and sets the CreateOnTheFlyScreenDelegate.
		/// </summary>
		[NotNull]
		public static CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }
	}
}
