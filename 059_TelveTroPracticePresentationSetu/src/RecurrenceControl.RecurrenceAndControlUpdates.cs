/*
 * Keeps a recurrence model and a set of per-frequency editor panels in step, in both directions.
 * SetProjectRecurrence reads the selected recurrence kind and that panel's inputs, then writes
 * them into _projectRecurrence. UpdateControls works the other way: it loads the model's first
 * rule into the matching panel, or shows the rule text on the custom panel when no panel can
 * represent it. The _valueChanging flag picks the direction. SetProjectRecurrence leaves the model
 * alone while the flag is set, and UpdateControls does nothing to the panels unless it is set.
 * OnValueChanged raises ValueChanged, and OnReadOnlyChanged pushes the read-only state to the
 * editors before raising ReadOnlyChanged.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using EWSoftware.PDI;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinMaskedEdit;
using TelveTro.Common.Controls;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	///    Provides recurrence for the <see cref="Project"/>.
	/// </summary>
	public partial class RecurrenceControl : UserControl
	{
		#region Methods (14) 
		#region Private Methods (14) 

		#region SetProjectRecurrence
		/// <summary>
		///    Updates the <see cref="ProjectRecurrence"/> based on the recurrence type and what control panel is
		///    visible.
		/// </summary>
		private void SetProjectRecurrence()
		{
			// Skipped while _valueChanging is set, so control changes made by UpdateControls
			// during a load are not written back into the model. The check box visibility updates
			// at the end of the method still run.
			if (!_valueChanging)
			{
				// Falls back to None when the drop-down holds no RecurrenceType value, such as an
				// empty selection. In that case the recurrence is cleared.
				RecurrenceType recurrenceType = RecurrenceType.None;

				if (_recursDropDownList.Value is RecurrenceType)
				{
					recurrenceType = (RecurrenceType) _recursDropDownList.Value;
				}
				// The visible panel is switched first, so the panel that matches the chosen type
				// is the one shown while its values are read below.
				ChangePanel(recurrenceType);
				switch (recurrenceType)
				{
					case RecurrenceType.None:
						_projectRecurrence.ClearRecurrence();
						break;
					case RecurrenceType.Daily:
						var dailyInterval = Convert.ToInt32(_dailyNumericUpDown.Value, Formatter.CurrentCulture);

						_projectRecurrence.SetDailyRecurrence(dailyInterval);
						break;
					case RecurrenceType.Weekly:
						var weeklyInterval = Convert.ToInt32(_weeklyNumericUpDown.Value, Formatter.CurrentCulture);
						// Each checked day is OR-ed in as a flag. For example, Monday and Friday
						// checked gives Monday|Friday. With no day checked, None is passed on.
						var daysOfWeek = DaysOfWeek.None;

						if (_sundayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Sunday;
						}
						if (_mondayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Monday;
						}
						if (_tuesdayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Tuesday;
						}
						if (_wednesdayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Wednesday;
						}
						if (_thursdayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Thursday;
						}
						if (_fridayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Friday;
						}
						if (_saturdayUltraCheckEditor.Checked)
						{
							daysOfWeek |= DaysOfWeek.Saturday;
						}
						_projectRecurrence.SetWeeklyRecurrence(weeklyInterval, daysOfWeek);
						break;
					case RecurrenceType.SemiMonthly:
						// The two choices become the day pairs {1, 15} and {15, -1}.
						// UpdateControls recognises exactly these pairs when loading.
						if (_1st15thRadioButton.Checked)
						{
							_projectRecurrence.SetSemiMonthlyRecurrence(new[] { 1, 15 });
						}
						else
						{
							_projectRecurrence.SetSemiMonthlyRecurrence(new[] { 15, -1 });
						}
						break;
					case RecurrenceType.Monthly:
						if (_monthDueTheRadioButton.Checked)
						{
							bool error;

							// Because of ||, once one check fails the later HasError calls are
							// skipped. The casts below run only when every check passed.
							error = HasError(_monthlyPlaceDropDownList, typeof(MonthlyPlace));
							error = error || HasError(_monthlyTypeDropDownList, typeof(DaysOfWeek));
							if (!error)
							{
								var monthlyPlace = (int) _monthlyPlaceDropDownList.Value;
								var monthlyType = (DaysOfWeek) _monthlyTypeDropDownList.Value;
								var months = Convert.ToInt32(_monthlyMonthsNumericUpDown2.Value, Formatter.CurrentCulture);

								_projectRecurrence.SetMonthlyRecurrence(monthlyPlace, monthlyType, months);
							}
							else
							{
								// On invalid input the model is left as it was, but ValueChanged
								// is still raised.
								OnValueChanged();
							}
						}
						else
						{
							// Day-of-month form: a fixed due day plus an interval in months, both
							// read from the numeric editors.
							var monthlyDueDate = Convert.ToInt32(_monthlyDaysNumericUpDown.Value, Formatter.CurrentCulture);
							var months1 = Convert.ToInt32(_monthlyMonthsNumericUpDown1.Value, Formatter.CurrentCulture);

							_projectRecurrence.SetMonthlyRecurrence(monthlyDueDate, months1);
						}
						break;
					case RecurrenceType.Quarterly:
						if (_quarterlyDueTheRadioButton.Checked)
						{
							bool error;

							error = HasError(_quarterlyPlaceDropDownList2, typeof(MonthlyPlace));
							error = error || HasError(_quarterlyTypeDropDownList, typeof(DaysOfWeek));
							error = error || HasError(_quarterlyPlaceDropDownList3, typeof(QuarterlyPlace));
							if (!error)
							{
								var monthlyPlace = (MonthlyPlace) _quarterlyPlaceDropDownList2.Value;
								var monthlyType = (DaysOfWeek) _quarterlyTypeDropDownList.Value;
								var quarterlyPlace = (QuarterlyPlace) _quarterlyPlaceDropDownList3.Value;

								_projectRecurrence.SetQuarterlyRecurrence(monthlyPlace, monthlyType, quarterlyPlace);
							}
							else
							{
								OnValueChanged();
							}
						}
						else
						{
							// The day-number form validates only the quarter drop-down. The day
							// itself comes from a numeric editor.
							bool error = HasError(_quarterlyPlaceDropDownList1, typeof(QuarterlyPlace));

							if (!error)
							{
								var dueDate = Convert.ToInt32(_quarterlyDayNumericUpDown.Value, Formatter.CurrentCulture);
								var quarterlyPlace = (QuarterlyPlace) _quarterlyPlaceDropDownList1.Value;

								_projectRecurrence.SetQuarterlyRecurrence(dueDate, quarterlyPlace);
							}
							else
							{
								OnValueChanged();
							}
						}
						break;
					case RecurrenceType.Yearly:
						if (_annuallyDueTheRadioButton.Checked)
						{
							bool error;

							error = HasError(_annuallyPlaceDropDownList, typeof(MonthlyPlace));
							error = error || HasError(_annuallyTypeDropDownList, typeof(DaysOfWeek));
							// The month drop-down is validated as holding an int, which the cast
							// below relies on.
							error = error || HasError(_annuallyMonthDropDownList2, typeof(int));
							if (!error)
							{
								var monthlyPlace = (MonthlyPlace) _annuallyPlaceDropDownList.Value;
								var monthlyType = (DaysOfWeek) _annuallyTypeDropDownList.Value;
								var month = (int) _annuallyMonthDropDownList2.Value;

								_projectRecurrence.SetYearlyRecurrence(monthlyPlace, monthlyType, month);
							}
							else
							{
								OnValueChanged();
							}
						}
						else
						{
							bool error = HasError(_annuallyMonthDropDownList1, typeof(int));

							if (!error)
							{
								var month = (int) _annuallyMonthDropDownList1.Value;
								var dueDate = Convert.ToInt32(_annuallyDayNumericUpDown.Value, Formatter.CurrentCulture);

								_projectRecurrence.SetYearlyRecurrence(month, dueDate);
							}
							else
							{
								OnValueChanged();
							}
						}
						break;
					case RecurrenceType.Periodic:
						// Passes a new empty table with the invariant locale to the model. The
						// grid is then rebound to a table built back from the model, so it shows
						// what the model now holds.
						_projectRecurrence.SetPeriodicRecurrences(new DataTable { Locale = CultureInfo.InvariantCulture }, Formatter.CurrentUICulture);
						_periodicGrid.DataSource = _projectRecurrence.BuildPeriodicRecurrenceTable();
						break;
					case RecurrenceType.Custom:
						// The editor's raw text is handed to the model unchanged.
						_projectRecurrence.SetCustomRecurrence(_customRecurrenceUltraTextEditor.Text);
						break;
					default:
						// Debug.Assert only fires in debug builds. In release builds an unlisted
						// type simply changes nothing.
						Debug.Assert(false, "This should never occur.");
						break;
				}
			}

			// Runs whether or not _valueChanging is set, so both check boxes track the current
			// model. TabStop follows Visible, so a hidden box is skipped by the Tab key.
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Visible = AllowsMustOccurOnWeekdays;
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.TabStop = _dueDateMustOccurOnWeekDaysUltraCheckEditor.Visible;

			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Visible = AllowsClientFyeAdjustments;
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.TabStop = _dueDateBasedOnFiscalYearEndUltraCheckEditor.Visible;
		}
		#endregion

		#region UpdateControls
		#region private void UpdateControls()
		/// <summary>
		///    Sets the controls to reflect the current settings of the <see cref="ProjectRecurrence"/> as long as
		///    <see cref="_valueChanging"/> is true.
		/// </summary>
		private void UpdateControls()
		{
			// Only runs while _valueChanging is set. This keeps the control assignments below from
			// feeding back into the model through SetProjectRecurrence.
			if (_valueChanging)
			{
				bool doUpdateDescription = false;

				// The panel is switched before the drop-down value is set, so the panel for the
				// model's type is visible.
				ChangePanel(_projectRecurrence.RecurrenceType);
				_recursDropDownList.Value = _projectRecurrence.RecurrenceType;
				_dueDateMustOccurOnWeekDaysUltraCheckEditor.Visible = AllowsMustOccurOnWeekdays;
				_dueDateMustOccurOnWeekDaysUltraCheckEditor.TabStop = _dueDateMustOccurOnWeekDaysUltraCheckEditor.Visible;

				_dueDateBasedOnFiscalYearEndUltraCheckEditor.Visible = AllowsClientFyeAdjustments;
				_dueDateBasedOnFiscalYearEndUltraCheckEditor.TabStop = _dueDateBasedOnFiscalYearEndUltraCheckEditor.Visible;

				// With no rules, only None and Periodic count as shown. Any other type falls
				// through to the custom panel, whose text is then just "RRULE:" followed by no
				// rules.
				if (_projectRecurrence.Recurrences.Length == 0)
				{
					switch (_projectRecurrence.RecurrenceType)
					{
						case RecurrenceType.None:
							doUpdateDescription = true;
							break;
						case RecurrenceType.Periodic:
							_periodicGrid.DataSource = _projectRecurrence.BuildPeriodicRecurrenceTable();
							doUpdateDescription = true;
							break;
					}
				}
				else
				{
					// Only the first rule is decoded into the panels. Any further rules appear
					// only in the custom text, if that fallback is taken.
					Recurrence recurrence = _projectRecurrence.Recurrences[0];

					switch (_projectRecurrence.RecurrenceType)
					{
						case RecurrenceType.None:
							doUpdateDescription = true;
							break;
						case RecurrenceType.Daily:
							_dailyNumericUpDown.Value = recurrence.Interval;
							doUpdateDescription = true;
							break;
						case RecurrenceType.Weekly:
							_weeklyNumericUpDown.Value = recurrence.Interval;
							// ToDaysOfWeek turns the ByDay list into flags, and each day's check
							// box is set from its own bit.
							DaysOfWeek daysOfWeek = ProjectRecurrence.ToDaysOfWeek(recurrence.ByDay);

							_sundayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Sunday) != 0;
							_mondayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Monday) != 0;
							_tuesdayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Tuesday) != 0;
							_wednesdayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Wednesday) != 0;
							_thursdayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Thursday) != 0;
							_fridayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Friday) != 0;
							_saturdayUltraCheckEditor.Checked = ((int)daysOfWeek & (int)DaysOfWeek.Saturday) != 0;
							doUpdateDescription = true;
							break;
						case RecurrenceType.SemiMonthly:
							// Only the exact ordered pairs (1, 15) and (15, -1) match. For
							// example, (1, 16), or a rule with three days, leaves
							// doUpdateDescription false, so the rule is shown as custom.
							if (recurrence.ByMonthDay.Count == 2)
							{
								int day1 = recurrence.ByMonthDay[0];
								int day2 = recurrence.ByMonthDay[1];

								if (day1 == 1 && day2 == 15)
								{
									_1st15thRadioButton.Checked = true;
									doUpdateDescription = true;
								}
								else if (day1 == 15 && day2 == -1)
								{
									_15thLastRadioButton.Checked = true;
									doUpdateDescription = true;
								}
							}
							break;
						case RecurrenceType.Monthly:
							// Clears any error marks left from an earlier validation in
							// SetProjectRecurrence before new values are loaded.
							_errorProvider.SetError(_monthlyPlaceDropDownList, string.Empty);
							_errorProvider.SetError(_monthlyTypeDropDownList, string.Empty);
							_errorProvider.SetError(_monthlyMonthsNumericUpDown2, string.Empty);
							// A single BySetPos value selects the "the Nth weekday" form, with the
							// position cast to MonthlyPlace. A rule with no BySetPos and exactly
							// one month day selects the fixed-day form instead.
							if (recurrence.BySetPos.Count == 1)
							{
								_monthDueTheRadioButton.Checked = true;
								_monthlyPlaceDropDownList.Value = (MonthlyPlace) recurrence.BySetPos[0];
								_monthlyTypeDropDownList.Value = ProjectRecurrence.ToDaysOfWeek(recurrence.ByDay);
								_monthlyMonthsNumericUpDown2.Value = recurrence.Interval;
								doUpdateDescription = true;
							}
							else if (recurrence.BySetPos.Count <= 0 && recurrence.ByMonthDay.Count == 1)
							{
								int dueDate = recurrence.ByMonthDay[0];

								_monthlyDueDayRadioButton.Checked = true;
								// A month day of -1 is shown as 31 in the numeric editor. For
								// example, ByMonthDay [-1] loads the day editor with 31.
								if (dueDate == -1)
								{
									dueDate = 31;
								}
								_monthlyDaysNumericUpDown.Value = dueDate;
								_monthlyMonthsNumericUpDown1.Value = recurrence.Interval;
								doUpdateDescription = true;
							}
							break;
						case RecurrenceType.Quarterly:
							_errorProvider.SetError(_quarterlyPlaceDropDownList1, string.Empty);
							_errorProvider.SetError(_quarterlyPlaceDropDownList2, string.Empty);
							_errorProvider.SetError(_quarterlyTypeDropDownList, string.Empty);
							_errorProvider.SetError(_quarterlyPlaceDropDownList3, string.Empty);
							// Only rules with exactly four months are treated as quarterly.
							// ToQuarterlyPlace derives the quarter drop-down value from those
							// months.
							if (recurrence.ByMonth.Count == 4)
							{
								var quarterlyPlace = ProjectRecurrence.ToQuarterlyPlace(recurrence.ByMonth);

								if (recurrence.ByDay.Count > 0)
								{
									_quarterlyDueTheRadioButton.Checked = true;
									// The position is taken from the Instance of the first ByDay
									// entry only.
									var monthlyPlace = (MonthlyPlace) recurrence.ByDay[0].Instance;
									var dayOfWeek = ProjectRecurrence.ToDaysOfWeek(recurrence.ByDay);

									_quarterlyPlaceDropDownList2.Value = monthlyPlace;
									_quarterlyTypeDropDownList.Value = dayOfWeek;
									_quarterlyPlaceDropDownList3.Value = quarterlyPlace;
									doUpdateDescription = true;
								}
								else if (recurrence.ByMonthDay.Count == 1)
								{
									int dueDate = recurrence.ByMonthDay[0];

									// With monthly frequency, the single month day is a fixed due
									// day. Otherwise that day value is cast directly to
									// MonthlyPlace and paired with EveryDay in the weekday form.
									if (recurrence.Frequency == RecurFrequency.Monthly)
									{
										_quarterlyDueDayRadioButton.Checked = true;
										if (dueDate == -1)
										{
											dueDate = 31;
										}
										_quarterlyPlaceDropDownList1.Value = quarterlyPlace;
										_quarterlyDayNumericUpDown.Value = dueDate;
										doUpdateDescription = true;
									}
									else
									{
										_quarterlyDueTheRadioButton.Checked = true;
										_quarterlyPlaceDropDownList2.Value = (MonthlyPlace) dueDate;
										_quarterlyTypeDropDownList.Value = DaysOfWeek.EveryDay;
										_quarterlyPlaceDropDownList3.Value = quarterlyPlace;
										doUpdateDescription = true;
									}
								}
							}
							break;
						case RecurrenceType.Yearly:
							_errorProvider.SetError(_annuallyMonthDropDownList1, string.Empty);
							_errorProvider.SetError(_annuallyPlaceDropDownList, string.Empty);
							_errorProvider.SetError(_annuallyTypeDropDownList, string.Empty);
							_errorProvider.SetError(_annuallyMonthDropDownList2, string.Empty);
							// Yearly rules must name exactly one month. The BySetPos and
							// ByMonthDay counts then choose between the weekday form and the
							// fixed-day form, as in the monthly case.
							if (recurrence.ByMonth.Count == 1)
							{
								if (recurrence.BySetPos.Count == 1)
								{
									_annuallyDueTheRadioButton.Checked = true;
									_annuallyPlaceDropDownList.Value = (MonthlyPlace) recurrence.BySetPos[0];
									_annuallyTypeDropDownList.Value = ProjectRecurrence.ToDaysOfWeek(recurrence.ByDay);
									_annuallyMonthDropDownList2.Value = recurrence.ByMonth[0];
									doUpdateDescription = true;
								}
								else if (recurrence.BySetPos.Count <= 0 && recurrence.ByMonthDay.Count == 1)
								{
									_annuallyDueMonthRadioButton.Checked = true;
									_annuallyMonthDropDownList1.Value = recurrence.ByMonth[0];
									int dueDate = recurrence.ByMonthDay[0];

									if (dueDate == -1)
									{
										dueDate = 31;
									}
									_annuallyDayNumericUpDown.Value = dueDate;
									doUpdateDescription = true;
								}
							}
							break;
						case RecurrenceType.Periodic:
							_periodicGrid.DataSource = _projectRecurrence.BuildPeriodicRecurrenceTable();
							doUpdateDescription = true;
							break;
					}
				}

				// Reached for every rule shape the switches did not match. The model is then shown
				// on the custom panel.
				if (!doUpdateDescription) // not supported
				{
					ChangePanel(RecurrenceType.Custom);
					_recursDropDownList.Value = RecurrenceType.Custom;

					// Set the custom recurrence text to the iCS RRule value
					var stringBuilder = new StringBuilder();

					// The prefix is written once, ahead of all rules. For example, two rules give
					// "RRULE:" + first + newline + second + newline.
					stringBuilder.Append("RRULE:");
					foreach (Recurrence recurrence in _projectRecurrence.Recurrences)
					{
						stringBuilder.Append(recurrence);
						stringBuilder.Append(Environment.NewLine);
					}

					_customRecurrenceUltraTextEditor.Text = stringBuilder.ToString();
				}
			}

			// Runs in either mode, so the test box always shows the model's current Value text.
			_recurTestUltraTextEditor.Text = _projectRecurrence.Value;
		}
		#endregion

		#endregion

		#region UpdateDescription
		#region private void UpdateDescription()
		private void UpdateDescription()
		{
		}
		#endregion
		#endregion

		#region OnValueChanged
		/// <summary>
		///    Occurs when <see cref="ValueChanged"/> is raised.
		/// </summary>
		private void OnValueChanged()
		{
			// The event is raised only when at least one handler is attached.
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}
		#endregion

		#region OnReadOnlyChanged
		/// <summary>
		///    Occurs when <see cref="ReadOnlyChanged"/> is raised.
		/// </summary>
		private void OnReadOnlyChanged()
		{
			// Drop-downs, the two month-interval numeric editors and the text editors are switched
			// through ReadOnly. Radio buttons, check boxes, the other numeric editors and the grid
			// are switched through Enabled instead, using this inverted flag.
			bool enabled = !_readOnly;

			_recursDropDownList.ReadOnly = _readOnly;
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Enabled = enabled;
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Enabled = enabled;

			// Annually Group
			_annuallyMonthDropDownList2.ReadOnly = _readOnly;
			_annuallyMonthDropDownList1.ReadOnly = _readOnly;
			_annuallyTypeDropDownList.ReadOnly = _readOnly;
			_annuallyPlaceDropDownList.ReadOnly = _readOnly;
			_monthlyTypeDropDownList.ReadOnly = _readOnly;
			_monthlyPlaceDropDownList.ReadOnly = _readOnly;
			_recursDropDownList.ReadOnly = _readOnly;
			_quarterlyPlaceDropDownList2.ReadOnly = _readOnly;
			_quarterlyPlaceDropDownList3.ReadOnly = _readOnly;
			_quarterlyPlaceDropDownList1.ReadOnly = _readOnly;
			_quarterlyTypeDropDownList.ReadOnly = _readOnly;
			_annuallyDueTheRadioButton.Enabled = enabled;
			_annuallyDueMonthRadioButton.Enabled = enabled;
			_monthDueTheRadioButton.Enabled = enabled;
			_monthlyDueDayRadioButton.Enabled = enabled;
			_15thLastRadioButton.Enabled = enabled;
			_1st15thRadioButton.Enabled = enabled;
			_quarterlyDueTheRadioButton.Enabled = enabled;
			_quarterlyDueDayRadioButton.Enabled = enabled;
			_annuallyDayNumericUpDown.Enabled = enabled;
			_dailyNumericUpDown.Enabled = enabled;
			_monthlyMonthsNumericUpDown2.ReadOnly = _readOnly;
			_monthlyMonthsNumericUpDown1.ReadOnly = _readOnly;
			_monthlyDaysNumericUpDown.Enabled = enabled;
			_weeklyNumericUpDown.Enabled = enabled;
			_quarterlyDayNumericUpDown.Enabled = enabled;
			_saturdayUltraCheckEditor.Enabled = enabled;
			_fridayUltraCheckEditor.Enabled = enabled;
			_thursdayUltraCheckEditor.Enabled = enabled;
			_wednesdayUltraCheckEditor.Enabled = enabled;
			_tuesdayUltraCheckEditor.Enabled = enabled;
			_mondayUltraCheckEditor.Enabled = enabled;
			_sundayUltraCheckEditor.Enabled = enabled;
			_periodicGrid.Enabled = enabled;
			_recurTestUltraTextEditor.ReadOnly = _readOnly;
			_customRecurrenceUltraTextEditor.ReadOnly = _readOnly;
			// The enabled state is handed to the per-frequency radio button helpers after the
			// individual controls are set.
			InitializeMonthlyRadioButtons(enabled);
			InitializeQuarterlyRadioButtons(enabled);
			InitializeAnnuallyRadioButtons(enabled);

			// Raised last, so handlers see every control already in its new state.
			if (ReadOnlyChanged != null)
			{
				ReadOnlyChanged(this, EventArgs.Empty);
			}
		}
		#endregion
		#endregion
		#endregion
	}
}
