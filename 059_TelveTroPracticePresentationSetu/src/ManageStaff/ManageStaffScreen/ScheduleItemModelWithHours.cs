/*
 * Extends the image model with scheduled and unscheduled hour totals read from the same row. It
 * also holds a bindable staff list and raises PropertyChanged for Staff whenever that list
 * changes.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using JetBrains.Annotations;
using PracticeSchema;
using PracticeSchema.Enumerations;
using PracticeSchema.TableModules.Models;

internal class ScheduleItemModelWithHours : ScheduleItemModelWithImage
{
	private readonly BindingList<StaffWithHours> _staff;

	public ScheduleItemModelWithHours()
	{
		_staff = new BindingList<StaffWithHours>();
		// Relaying every ListChanged as a Staff property change lets bindings that watch this
		// model refresh after items are added, removed or edited.
		_staff.ListChanged += _staff_ListChanged;
	}

	private void _staff_ListChanged(object sender, ListChangedEventArgs e)
	{
		OnPropertyChanged(nameof(Staff));
	}

	public event PropertyChangedEventHandler PropertyChanged;
	public decimal ScheduledHours { get; set; }
	public decimal UnscheduledHours { get; set; }
	public BindingList<StaffWithHours> Staff => _staff;

	private void OnPropertyChanged([NotNull] string name)
	{
		// With no subscribers, PropertyChanged is null and no event is raised.
		if (PropertyChanged != null)
		{
			PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}

	public override void Fill(DataRow dataRow, System.Collections.Generic.HashSet<string> availableColumns)
	{
		// The base Fill runs first so the common fields are set before the hour totals.
		base.Fill(dataRow, availableColumns);

		// The column is read whatever availableColumns holds, and a null or missing value throws.
		// The value is divided by 60 and rounded to two places, so 90 gives 1.5 and 100 gives
		// 1.67.
		var unscheduledHundredths = dataRow.Field<decimal>("unscheduled_hours");
		UnscheduledHours = TelveTro.Common.MathTools.Round(unscheduledHundredths / 60.00m, 2);

		// A null within-range value counts as zero hours.
		var scheduledWithinRange = dataRow.Field<int?>(Fields.ScheduleEntryScheduledWithinRange.Name) ?? 0m;
		ScheduledHours = TelveTro.Common.MathTools.Round(scheduledWithinRange / 60.00m, 2);
	}
}
