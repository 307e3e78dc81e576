/*
 * Configures a search text editor for picking Activity records: it names the Activity entity and
 * its key, id and description members, supplies an auto-completer and on-the-fly strings, and sets
 * add, edit and delete permissions from the current authorization. Five filter properties each
 * store a flag or an activity method and rebuild the SystemFilter expression from all of them
 * together whenever a value changes. A static delegate, shared by every instance, decides whether
 * controls created afterwards can open an on-the-fly screen. PerformTranslation rebuilds the
 * column list so captions are fetched again for the current culture.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

using E = TelveTro.PracticeSchema.ActivityEntity;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.AutoComplete;

#region Extension Using Statements

// Optionally feel free to add your custom using statements here.
// Visual Studio will keep them sorted above the line.
#endregion

namespace TelveTro.Practice.Controls.Grid
{
	/// <summary>
	/// Provides methods for using an UltraTextEdit control in a data-bound,
	/// drop-down list capacity.
	/// </summary>
	/// <remarks>
	/// <para>
	/// When developing this control, if you need to work with any "on-the-fly"
	/// data you should use the "CreateOnTheFlyScreenDelegate" property.  Using this
	/// property you can instruct this control to launch another screen where you can
	/// configure the control for additions and updates.  This screen
	/// will be run as a child of the parent control.
	/// </para>
	/// <para>
	/// Setting the "CreateOnTheFlyScreenDelegate" to "null" will shut off
	/// all "on-the-fly" capabilities.
	/// </para>
	/// </remarks>
	public class ActivitySearchTextBox : SearchUltraTextEditor
	{
		/// <summary>
		/// Shared by all instances; the constructor reads it, so a control built while it is null
		/// gets no on-the-fly screen even if it is set later.
		/// </summary>
		private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;

		/// <summary>
		/// Each filter flag adds one condition to SystemFilter when true; RebuildSystemFilter
		/// combines them.
		/// </summary>
		private bool _filterActiveOnly;
		private bool _filterBillableOnly;
		private bool _filterAdministrativeOnly;
		private bool _filterNonAdministrativeOnly;
		private ActivityMethod? _filterByActivityMethod;

		public ActivitySearchTextBox ()
		{
			// The columns are copied into a new List so PerformTranslation can clear and refill
			// it.
			InitializerInformation = new DropDownSearchFilterIntializer
			{
				Entity = E.Instance,
				Columns = new List<GridColumnDescriptor> (Columns)
			};

			SearchTextParent.AutoCompleter = new ActivityAutoCompleter ();
			SearchTextParent.TableName = "Activity";
			SearchTextParent.ChildKeyMember = E.ActivityKey;
			SearchTextParent.ChildIdMember = E.ActivityId;
			SearchTextParent.ChildDescriptionMember = E.Description;

			OnTheFlyStrings = new ActivityOnTheFlyStrings ();
			// The wrapper ignores its argument and passes this control to the static delegate,
			// reading the static property when invoked, so a later reassignment reaches controls
			// already built with a non-null delegate.
			CreateScreenDelegate = (CreateOnTheFlyScreenDelegate == null) ? null : new OnTheFlyStarter.CreateScreenDelegate (delegate (object b) { return CreateOnTheFlyScreenDelegate (this); });

			// Typed text is capped at the stored precision of the Description field.
			DefaultMaxLength = E.Description.Precision;

			// With no current authorization the Allow flags keep whatever the base class gave
			// them.
			AuthorizationToken authorization = ServiceManager.TryGetCurrentAuthorization;
			if (authorization != null)
			{
				AllowAdd = authorization.Privileges.HasRole (Privileges.CSP_Data_Activity_Add);
				AllowEdit = authorization.Privileges.HasRole (Privileges.CSP_Data_Activity_Edit);
				AllowDelete = authorization.Privileges.HasRole (Privileges.CSP_Data_Activity_Delete);
			}

			// Called last, once entity, members, strings and permissions are set.
			FinishConstructorInitialization ();
		}

		/// <summary>
		/// Returns a new array on each read: a key column, an id column with normal sorting, and a
		/// description column with Width 2; captions are fetched through LabelGetter for the
		/// current UI culture.
		/// </summary>
		private static IEnumerable<GridColumnDescriptor> Columns
		{
			get
			{
				return new GridColumnDescriptor[]
					{
						new GridColumnDescriptor (E.ActivityKey) { IsKeyValue = true },
						new GridColumnDescriptor (E.ActivityId){ LabelGetter = delegate () { return DesktopEntityExtensions.GetCaption (Formatter.CurrentUICulture, "Activity", E.ActivityId); }, SortOption = GridColumnSortOption.Normal },
						new GridColumnDescriptor (E.Description) { LabelGetter = delegate () { return DesktopEntityExtensions.GetCaption (Formatter.CurrentUICulture, "Activity", E.Description); }, Width = 2 },
					};
			}
		}

		public override void PerformTranslation ()
		{
			// Replaces the descriptors with fresh ones before the base translation runs.
			InitializerInformation.Columns.Clear ();
			InitializerInformation.Columns.AddRange (Columns);

			base.PerformTranslation ();
		}

		public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get { return _createOnTheFlyScreenDelegate; }
			set { _createOnTheFlyScreenDelegate = value; }
		}

		[DefaultValue (false)]
		public bool FilterActiveOnly
		{
			get { return _filterActiveOnly; }
			set
			{
				if (_filterActiveOnly != value)
				{
					_filterActiveOnly = value;

					RebuildSystemFilter ();
				}
			}
		}

		[DefaultValue (false)]
		public bool FilterBillableOnly
		{
			get { return _filterBillableOnly; }
			set
			{
				if (_filterBillableOnly != value)
				{
					_filterBillableOnly = value;

					RebuildSystemFilter ();
				}
			}
		}

		[DefaultValue (false)]
		public bool FilterAdministrativeOnly
		{
			get { return _filterAdministrativeOnly; }
			set
			{
				if (_filterAdministrativeOnly != value)
				{
					_filterAdministrativeOnly = value;

					RebuildSystemFilter ();
				}
			}
		}

		[DefaultValue (false)]
		public bool FilterNonAdministrativeOnly
		{
			get { return _filterNonAdministrativeOnly; }
			set
			{
				if(_filterNonAdministrativeOnly != value)
				{
					_filterNonAdministrativeOnly = value;

					RebuildSystemFilter ();
				}
			}
		}

		[DefaultValue (null)]
		public ActivityMethod? FilterByActivityMethod
		{
			get { return _filterByActivityMethod; }
			set
			{
				if (_filterByActivityMethod != value)
				{
					_filterByActivityMethod = value;

					RebuildSystemFilter ();
				}
			}
		}

		/// <summary>
		/// Combines every active filter with And in a fixed order: active status, billable class,
		/// administrative class, non-administrative class, then activity method. With no flag set
		/// and no method, boolExpress stays null and SystemFilter is cleared; with only
		/// FilterActiveOnly and FilterBillableOnly true, the result requires status Active and
		/// class Billable together.
		/// </summary>
		private void RebuildSystemFilter ()
		{
			Expression boolExpress = null;

			if (_filterActiveOnly)
			{
				boolExpress = Expression.And(boolExpress, new FieldReference(E.ActivityStatusKey) == ActivityStatus.Active);
			}

			if (_filterBillableOnly)
			{
				boolExpress = Expression.And(boolExpress, new FieldReference(E.ActivityClassKey) == TelveTro.PracticeSchema.Enumerations.ActivityClass.Billable);
			}

			if (_filterAdministrativeOnly)
			{
				boolExpress = Expression.And(boolExpress, new FieldReference(E.ActivityClassKey) == TelveTro.PracticeSchema.Enumerations.ActivityClass.Administrative);
			}

			if (_filterNonAdministrativeOnly)
			{
				boolExpress = Expression.And(boolExpress, new FieldReference(E.ActivityClassKey) != TelveTro.PracticeSchema.Enumerations.ActivityClass.Administrative);
			}

			if (_filterByActivityMethod.HasValue)
			{
				boolExpress = Expression.And(boolExpress, new FieldReference(E.ActivityMethodKey) == _filterByActivityMethod.Value);
			}

			SystemFilter = boolExpress;
		}
	}
}
