/*
 * Configures a search text box that looks up benefits. It offers a drop-down grid of key and
 * description, an auto-completer, and on-the-fly add, edit and delete screens. Those screens work
 * on activities, so keys are mapped between benefit and activity through BenefitContextMenuStrip
 * in both directions. The displayed description is redefined so that comp-time benefits show a
 * localized caption. Optional staff and active-only filters are combined into SystemFilter
 * whenever either property changes. Translation rebuilds the columns and the description
 * expression so both follow the current UI culture.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Resources;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// BenefitSearchTextBox is a UI control that searches for and selects a benefit.
	/// </summary>
	[Designer(typeof(SearchUltraTextBoxDesigner))]
	public class BenefitSearchTextBox : SearchUltraTextEditor
	{
		#region Privates

		/// <summary>
		/// Shared by every instance. The per-instance delegate set in the constructor reads this
		/// field at call time, so a delegate assigned after a control is built still takes effect.
		/// </summary>
		[NotNull] private static CreateScreenDelegate _createOnTheFlyScreenDelegate;
		/// <summary>
		/// When set, only benefits linked to this staff member through an active StaffBenefit row
		/// are offered.
		/// </summary>
		[CanBeNull] private int? _filterByStaffKey;
		private bool _filterActiveOnly;

		#endregion Privates

		#region Constructors

		public BenefitSearchTextBox()
		{
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = BenefitEntity.Instance
			};

			BuildColumnDescriptors();

			SearchTextParent.AutoCompleter = new BenefitAutoCompleter();
			SearchTextParent.TableName = "Benefit";
			SearchTextParent.ChildKeyMember = BenefitEntity.BenefitKey;
			SearchTextParent.ChildDescriptionMember = BenefitEntity.Description;
			SearchTextParent.UseDescriptionForDisplayMember = true;
			// ** required: default on-th-fly
			OnTheFlyStrings = new BenefitOnTheFlyStrings();
			if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
			{
				// Not assigned in design mode. AddEntry, EditEntry and DeleteEntry do nothing
				// while CreateScreenDelegate is null.
				CreateScreenDelegate = obj => CreateOnTheFlyScreenDelegate(this);
			}

			DefaultMaxLength = BenefitEntity.Description.Precision;
			// Privileges are read only when the parent is not in design mode; in design mode AllowAdd,
			// AllowEdit and AllowDelete keep the base defaults.
			if (!ControlsZenlelixEnvironment.IsParentInDesignMode(this))
			{
				var privileges = ServiceManager.CurrentAuthorization.Privileges;
				AllowAdd = privileges.HasRole(Privileges.CSP_Data_Activity_Add);
				AllowEdit = privileges.HasRole(Privileges.CSP_Data_Activity_Edit);
				AllowDelete = privileges.HasRole(Privileges.CSP_Data_Activity_Delete);
			}
			FinishConstructorInitialization();
			RebuildExpression();
		}

		/// <summary>
		/// Replaces the Description column in the search query. Rows whose BenefitTypeKey is
		/// CompTime show the localized comp-time caption, and all other rows keep their stored
		/// description. PerformTranslation calls this again so the caption follows a culture
		/// change.
		/// </summary>
		private void RebuildExpression()
		{
			SearchTextParent.CustomExpression = Entities.Benefit.Redefine(Fields.Description,
				Expression.Constant(
					Expression.IfThenElse(
						Fields.BenefitTypeKey == (int) BenefitType.CompTime,
						Strings.BenefitSearchTextBox_CompTime,
						Fields.Description)));
		}

		/// <summary>
		/// Clears the columns before adding them so repeated calls from PerformTranslation do not
		/// duplicate them. The description label is a getter, resolved from the Benefit entity
		/// caption in the current UI culture each time it is read.
		/// </summary>
		private void BuildColumnDescriptors()
		{
			InitializerInformation.Columns.Clear();
			InitializerInformation.Columns.AddRange(new[]
			{
				new GridColumnDescriptor(BenefitEntity.BenefitKey) {IsKeyValue = true},
				new GridColumnDescriptor(BenefitEntity.Description)
				{
					LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Benefit", BenefitEntity.Description),
					Width = 2
				}
			});
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets and sets the CreateOnTheFlyScreenDelegate.
		/// </summary>
		[NotNull]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get { return _createOnTheFlyScreenDelegate; }
			set { _createOnTheFlyScreenDelegate = (value); }
		}

		[DefaultValue(null)]
		[CanBeNull]
		public int? FilterByStaffKey
		{
			get { return _filterByStaffKey; }
			set
			{
				// The filter is rebuilt only on an actual change, so assigning the same value does
				// not rebuild the query.
				if (_filterByStaffKey != value)
				{
					_filterByStaffKey = value;
					RebuildSystemFilter();
				}
			}
		}

		[DefaultValue(false)]
		public bool FilterActiveOnly
		{
			get { return _filterActiveOnly; }
			set
			{
				if (_filterActiveOnly != value)
				{
					_filterActiveOnly = value;
					RebuildSystemFilter();
				}
			}
		}

		#endregion Properties

		protected override void OnItemContextMenuPopup(ItemContextMenuPopupEventArgs args)
		{
			base.OnItemContextMenuPopup(args);
			if (Equals(PopupValue, 1))
			{
				PopupValue = null;
			}
		}

		/// <summary>
		/// The new item is created as an activity. The returned activity key is then mapped back to
		/// a benefit key, and if no benefit corresponds, the not-available prompt is shown instead
		/// of selecting anything.
		/// </summary>
		protected override void AddEntry(string newItem)
		{
			if (CreateScreenDelegate != null && AllowAdd)
			{
				var starter = new OnTheFlyStarter(CreateScreenDelegate);
				var activityKey = starter.AddOnTheFly(this, ActivityEntity.ActivityKey, newItem);
				int? benefitKey = BenefitContextMenuStrip.ActivityKeyToBenefitKey(activityKey as int?);
				if (benefitKey.HasValue)
				{
					UpdateAfterOnTheFlyEvent(newItem, benefitKey.Value);
				}
				else
				{
					SearchTextParent.ShowNotAvailablePrompt();
				}
			}
		}

		protected override void EditEntry(object itemValue)
		{
			if (CreateScreenDelegate != null && AllowEdit)
			{
				var starter = new OnTheFlyStarter(CreateScreenDelegate);
				// The selected benefit key is mapped to its activity key for the on-the-fly
				// screen. The control is then refreshed with the original benefit key, not the
				// activity key.
				int? activityKey = BenefitContextMenuStrip.BenefitKeyToActivityKey(itemValue as int?);
				starter.EditOnTheFly(this, ActivityEntity.ActivityKey, activityKey);
				UpdateAfterOnTheFlyEvent(null, itemValue);
			}
		}

		protected override void DeleteEntry(object itemValue)
		{
			if (CreateScreenDelegate != null && AllowDelete)
			{
				var starter = new OnTheFlyStarter(CreateScreenDelegate);
				int? activityKey = BenefitContextMenuStrip.BenefitKeyToActivityKey(itemValue as int?);
				starter.DeleteOnTheFly(this, ActivityEntity.ActivityKey, activityKey);
				UpdateAfterOnTheFlyEvent(null, itemValue);
			}
		}

		/// <summary>
		/// Starts with no filter and adds one condition per enabled option using &amp;=. With both
		/// options off, SystemFilter is set to null. Example: FilterByStaffKey = 5 and
		/// FilterActiveOnly = true restricts the list to active benefits whose key appears among
		/// the active StaffBenefit rows for staff 5.
		/// </summary>
		private void RebuildSystemFilter()
		{
			Expression expression = null;
			if (_filterByStaffKey.HasValue)
			{
				expression &= Fields.BenefitKey.In
				(
					Entities.StaffBenefit.Restrict(Fields.Active == true & Fields.StaffKey == _filterByStaffKey.Value)
						.DropAllBut(Fields.BenefitKey)
				);
			}
			if (_filterActiveOnly)
			{
				expression &= Fields.Active == true;
			}
			SystemFilter = expression;
		}

		#region Implementation of ITranslate

		/// <summary>
		/// The columns and the description expression are rebuilt before the base translation runs,
		/// so the base sees the new labels.
		/// </summary>
		public override void PerformTranslation()
		{
			BuildColumnDescriptors();
			RebuildExpression();
			base.PerformTranslation();
		}

		#endregion
	}
}
