/*
 * A combo box offering the three engagement surcharge methods. Each item's data value is the
 * method's integer and its text is the method's translated description. InitListItems builds the
 * items when the control is created and rebuilds them in PerformTranslation, which keeps the
 * selected position across the rebuild. The IValueControl setters select an item by text or by
 * enum value; both turn a method into an item index by taking its integer less one. SaveValues
 * writes the selected data value into a hashtable under the key name given to the constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Controls
{
	public class EngagementSurChargeTypeDropDownControl : UltraComboEditor, IValueControl, IMultiEditControl, ITranslator
	{
		/// <summary>
		/// SaveValues stores the selection under this key; it is set by the constructor or through
		/// KeyName.
		/// </summary>
		private string keyName = string.Empty;

		public EngagementSurChargeTypeDropDownControl(string keyName)
		{
			this.keyName = keyName;
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			this.AutoCompleteMode = AutoCompleteMode.Append;
			InitListItems(this.Items);
			this.MaxDropDownItems = 3;
			// Index 2 is the third item, FlatAmount, so a new control starts on that method;
			// setting Nullable to false stops the selection from being cleared to nothing.
			this.SelectedIndex = 2;
			this.Nullable = false;
		}

		public string KeyName
		{
			get { return keyName; }
			set { keyName = value; }
		}

		private static void InitListItems(ValueListItemsCollection items)
		{
			items.Clear();
			// The items must stay in enum order, because every setter turns a method into an index
			// by subtracting one from its integer.
			items.AddRange(new[]
			               {
			               	                       new ValueListItem((int) EngagementSurchargeMethod.NoSurcharge, EngagementSurchargeMethod.NoSurcharge.GetTranslatedEnumDescription()),
			               	                       new ValueListItem((int) EngagementSurchargeMethod.BasedOnActivity, EngagementSurchargeMethod.BasedOnActivity.GetTranslatedEnumDescription()),
			               	                       new ValueListItem((int) EngagementSurchargeMethod.FlatAmount, EngagementSurchargeMethod.FlatAmount.GetTranslatedEnumDescription())
			               	       });
		}

		#region IValueControl Members

		string IValueControl.Text
		{
			get { return this.Text; }
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentException("value is not valid.");
				}

				// Text that matches none of the three descriptions under the current culture's
				// comparison keeps this default, so unknown text selects the first item instead of
				// throwing.
				int selectedMethod = (int) EngagementSurchargeMethod.NoSurcharge;
				CompareInfo _comparer = Formatter.CurrentCulture.CompareInfo;
				if (_comparer.Compare(value, EngagementSurchargeMethod.NoSurcharge.GetTranslatedEnumDescription()) == 0)
				{
					selectedMethod = (int) EngagementSurchargeMethod.NoSurcharge;
				}
				else if (_comparer.Compare(value, EngagementSurchargeMethod.BasedOnActivity.GetTranslatedEnumDescription()) == 0)
				{
					selectedMethod = (int) EngagementSurchargeMethod.BasedOnActivity;
				}
				else if (_comparer.Compare(value, EngagementSurchargeMethod.FlatAmount.GetTranslatedEnumDescription()) == 0)
				{
					selectedMethod = (int) EngagementSurchargeMethod.FlatAmount;
				}

				this.SelectedIndex = selectedMethod - 1;
			}
		}

		object IValueControl.Value
		{
			get { return this.SelectedItem.DataValue; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// The incoming value is the enum's integer; a non-int value fails the cast.
				var selectedMethod = (EngagementSurchargeMethod) (int) value;
				if (!Enum.IsDefined(typeof (EngagementSurchargeMethod), selectedMethod))
				{
					throw new ArgumentOutOfRangeException("value");
				}
				// The items are listed in enum order from NoSurcharge (1), so the item index is the
				// enum's integer less one.
				this.SelectedIndex = (int) selectedMethod - 1;
			}
		}

		public string TextForLabel
		{
			get { return Text; }
		}

		event EventHandler IValueControl.ValueChanged
		{
			add { ValueChanged += value; }
			remove { ValueChanged -= value; }
		}

		event EventHandler IValueControl.Leave
		{
			add { Leave += value; }
			remove { Leave -= value; }
		}

		event System.Windows.Forms.KeyEventHandler IValueControl.KeyUp
		{
			add { KeyUp += value; }
			remove { KeyUp -= value; }
		}

		#endregion

		#region IMultiEditControl Members

		public bool SaveValues(Hashtable ht)
		{
			var result = false;

			try
			{
				// Hashtable.Add throws when the key is already present or is null; the catch turns
				// that, or any other exception here, into a false return.
				ht.Add(keyName, SelectedItem.DataValue);
				result = true;
			}
			catch
			{
			}

			return result;
		}

		#endregion

		#region ITranslator Members

		public void PerformTranslation()
		{
			// Rebuilding the items clears the selection, so the index is saved first and then
			// restored against the newly translated items.
			var selectedMethod = this.SelectedIndex;
			InitListItems(this.Items);
			this.SelectedIndex = selectedMethod;
		}

		#endregion
	}
}
