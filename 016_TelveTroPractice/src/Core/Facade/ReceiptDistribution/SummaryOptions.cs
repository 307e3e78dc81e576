/*
 * Defines the grouping choices for a receipt's distribution details and turns the checked ones
 * into a sort order. SummaryOptions creates ten SummaryOption entries, and setting any entry's
 * Checked calls back into its parent, which raises OptionChanged so listeners such as
 * AppliedAmountViewModel can regroup. As an IComparer, SummaryOptions compares two details field
 * by field over the checked options only, so details that tie on every checked field form one
 * group. The static helpers read and write each option's Checked flag as a boolean keyed by its
 * PropertyName under a caller-supplied settings key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade.ReceiptDistribution
{
	public class SummaryOption
	{
		private bool _checked;

		public SummaryOption(SummaryOptions parent, string propertyName, Func<string> description)
		{
			Parent = parent;
			PropertyName = propertyName;
			Description = description;
		}

		public string PropertyName { get; private set; }

		/// <summary>
		/// Held as a delegate so the caption is looked up each time it is read, picking up the
		/// current resource strings and glossary terms.
		/// </summary>
		public Func<string> Description { get; private set; }

		public SummaryOptions Parent { get; private set; }

		public bool Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				// Notifies the parent on every assignment, even when the value is unchanged, so
				// each set triggers a regroup in subscribers.
				Parent.ChildOptionChanged();
			}
		}
	}

	public class SummaryOptions : IComparer<IDetailModel>
	{
		private readonly SummaryOption _invoiceComponent;
		private readonly SummaryOption _entryType;
		private readonly SummaryOption _clientId;
		private readonly SummaryOption _engagementTemplateId;
		private readonly SummaryOption _projectTemplateId;
		private readonly SummaryOption _staffId;
		private readonly SummaryOption _activityId;
		private readonly SummaryOption _activityMethod;
		private readonly SummaryOption _entryDate;
		private readonly SummaryOption _taxingAuthority;
		/// <summary>
		/// Holds the ten options in constructor order. This is the order Options exposes, not the
		/// order in which Compare tests them.
		/// </summary>
		private readonly ReadOnlyCollection<SummaryOption> _options;

		public event EventHandler OptionChanged;

		public ReadOnlyCollection<SummaryOption> Options
		{
			get { return _options; }
		}

		public SummaryOptions()
		{
			// Each field is assigned inside the array initialiser, so the named fields and the
			// collection refer to the same instances.
			_options = new ReadOnlyCollection<SummaryOption>(
				new[]
				{
					_invoiceComponent = new SummaryOption(this, "InvoiceComponent", () => Strings.SummaryOptions_InvoiceComponentCaption),
					_entryType = new SummaryOption(this, "EntryType", () => Strings.SummaryOptions_EntryTypeCaption),
					_clientId = new SummaryOption(this,"ClientId",() =>GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null,null).Singular),
					_engagementTemplateId = new SummaryOption(this,"EngagementTemplateId", ()=>GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null,null).Singular),
					_projectTemplateId = new SummaryOption(this,"ProjectTemplateId", ()=> GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project, null,null).Singular),
					_staffId = new SummaryOption(this,"StaffId", ()=> GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null,null).Singular),
					_activityId = new SummaryOption(this,"ActivityId", ()=>GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity, null,null).Singular),
					_activityMethod = new SummaryOption(this, "ActivityMethod", ()=> Strings.SummaryOptions_ActivityMethodCaption),
					_entryDate = new SummaryOption(this,"EntryDate", ()=> Strings.SummaryOptions_EntryDateCaption),
					_taxingAuthority = new SummaryOption(this, "TaxingAuthorityDescription", ()=> Strings.SummaryOptions_TaxingAuthorityCaption)
				}
				);
		}

		public void ChildOptionChanged()
		{
			// Copying the handler to a local before the null check keeps a handler removed on
			// another thread from being invoked as null.
			var handler = OptionChanged;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Compares on each checked option in a fixed order and stops at the first difference;
		/// entry date is tested before project template. Strings compare ordinally ignoring case,
		/// so abc and ABC tie. For example, with EntryType and StaffId checked, (Time, S1) against
		/// (time, S2) ties on entry type and returns a negative value from the staff comparison.
		/// </summary>
		public int Compare(IDetailModel x, IDetailModel y)
		{
			// Records whether any option was checked, which decides the fallback below.
			bool partsCheck = false;
			var result = 0;

			if (result == 0 && _invoiceComponent.Checked)
			{
				result = string.Compare(x.InvoiceComponent, y.InvoiceComponent, StringComparison.OrdinalIgnoreCase);
				partsCheck = true;
			}

            if (result == 0 && _entryType.Checked)
            {
                result = string.Compare(x.EntryType, y.EntryType, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }

            if (result == 0 && _clientId.Checked)
            {
                result = string.Compare(x.ClientId, y.ClientId, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }

            if (result == 0 && _engagementTemplateId.Checked)
            {
                result = string.Compare(x.EngagementTemplateId, y.EngagementTemplateId, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }

            if (result == 0 && _entryDate.Checked)
            {
                // EntryDate is compared with its own CompareTo rather than as text.
                result = x.EntryDate.CompareTo(y.EntryDate);
                partsCheck = true;
            }

            if (result == 0 && _projectTemplateId.Checked)
            {
                result = string.Compare(x.ProjectTemplateId, y.ProjectTemplateId, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }

            if (result == 0 && _staffId.Checked)
            {
                result = string.Compare(x.StaffId, y.StaffId, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }

            if (result == 0 && _activityId.Checked)
            {
                result = string.Compare(x.ActivityId, y.ActivityId, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }

            if (result == 0 && _activityMethod.Checked)
            {
                result = string.Compare(x.ActivityMethod, y.ActivityMethod, StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }
            
            if (result == 0 && _taxingAuthority.Checked)
            {
                result = string.Compare(x.TaxingAuthorityDescription, y.TaxingAuthorityDescription,
                    StringComparison.OrdinalIgnoreCase);
                partsCheck = true;
            }
            
			// With no option checked, details are ordered and grouped by invoice component alone.
			// When options are checked and all of them tie, 0 is returned and the details share a
			// group.
			if (result == 0 && !partsCheck)
			{
				if (result == 0)
				{
					result = string.Compare(x.InvoiceComponent, y.InvoiceComponent, StringComparison.OrdinalIgnoreCase);
				}
			}
			return result;
		}

		/// <summary>
		/// Options absent from the stored settings come back unchecked. Setting Checked fires
		/// OptionChanged, but the new instance has no subscribers yet.
		/// </summary>
		public static SummaryOptions GetSummaryOptionsFromClientSettings(string formSettingKey)
		{
			var summaryOptions = new SummaryOptions();
			var clientSettings = new CommonStringKeyValueSettings(formSettingKey);
			foreach (var option in summaryOptions.Options)
			{
				option.Checked = clientSettings.GetBoolean(option.PropertyName) ?? false;
			}
			return summaryOptions;
		}

		/// <summary>
		/// Writes every option, checked or not, so a later load restores the same state.
		/// </summary>
		public static void SaveSummaryOptionsFromClientSettings(SummaryOptions summaryOptions, string formSettingKey)
		{
			var clientSettings = new CommonStringKeyValueSettings(formSettingKey);
			foreach (var option in summaryOptions.Options)
			{
				clientSettings.SetBoolean(option.PropertyName, option.Checked);
			}
		}
	}
}
