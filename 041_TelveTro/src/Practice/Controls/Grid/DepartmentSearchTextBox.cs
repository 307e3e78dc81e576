/*
 * Configures a search text box for departments with key, id and description columns, an
 * auto-completer and on-the-fly screens. The on-the-fly delegate is captured only if the static
 * CreateOnTheFlyScreenDelegate is already set when the control is constructed. Add, edit and
 * delete rights are read from the current authorization when one exists. Translation replaces the
 * columns with freshly built descriptors so their resource labels follow the current culture.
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
	public class DepartmentSearchTextBox : SearchUltraTextEditor
	{
		#region Constructors

		public DepartmentSearchTextBox()
		{
			// The column set is copied into a new list so PerformTranslation can clear and refill
			// it independently of the array returned by Columns.
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = DepartmentEntity.Instance,
				Columns = new List<GridColumnDescriptor>(Columns)
			};

			SearchTextParent.AutoCompleter = new DepartmentAutoCompleter();
			SearchTextParent.TableName = "Department";
			SearchTextParent.ChildKeyMember = DepartmentEntity.DepartmentKey;
			SearchTextParent.ChildDescriptionMember = DepartmentEntity.Description;
			SearchTextParent.ChildIdMember = DepartmentEntity.DepartmentId;
			OnTheFlyStrings = new DepartmentOnTheFlyStrings();
			// ** required: default on-th-fly
			CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : obj => CreateOnTheFlyScreenDelegate(this);

		  DefaultMaxLength = OfficeEntity.Description.Precision;
			// With no authorization available, the Allow flags keep their base values.
			var t = ServiceManager.TryGetCurrentAuthorization;
			if (t != null)
			{
				AllowAdd = t.Privileges.HasRole(Privileges.CSP_Data_Office_Add);
				AllowEdit = t.Privileges.HasRole(Privileges.CSP_Data_Office_Edit);
				AllowDelete = t.Privileges.HasRole(Privileges.CSP_Data_Office_Delete);
			}
			FinishConstructorInitialization();
		}

		#endregion Constructors

		/// <summary>
		/// Builds a new array on every read, so labels come from ControlStrings in whatever culture
		/// is current at that moment.
		/// </summary>
		private static IEnumerable<GridColumnDescriptor> Columns
		{
			get
			{
				return new[]
				{
					new GridColumnDescriptor(DepartmentEntity.DepartmentKey) {IsKeyValue = true},
					new GridColumnDescriptor(DepartmentEntity.DepartmentId)
					{
						Label = ControlStrings.DepartmentSearchTextBox_IDColumnHeader,
						Width = 1,
						Proportional = GridColumnWidthOption.Proportional
					},
					new GridColumnDescriptor(DepartmentEntity.Description)
					{
						Label = ControlStrings.DepartmentSearchTextBox_DescriptionColumnHeader,
						Width = 2
					}
				};
			}
		}

		#region Implementation of ITranslate

		public override void PerformTranslation()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(Columns);
			base.PerformTranslation();
		}

		#endregion

		/// <summary>
		/// Read only in the constructor. A control built while this is null gets no on-the-fly
		/// delegate, and a later assignment does not reach that control.
		/// </summary>
		[NotNull]
		public static CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }
	}
}
