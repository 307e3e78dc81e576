/*
 * Adds a design-time verb to SmartPanel that walks the panel's siblings, or its children if it has
 * no parent, and rewrites designer-visible properties in place. The verb sets combo default list
 * tables, text-box max lengths from bound DataSet columns, calculator style, label text and grid
 * columns. BuildNewString turns identifier-like names into captions and swaps default words for
 * glossary tokens. As in the runtime pass, the first matching handler claims a control, and only
 * unclaimed controls are recursed into.
 */
using System;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.SmartControls.Panel
{
	public class SmartPanelDesigner : ParentControlDesigner
	{
		/// <summary>
		/// Set in Initialize; the verb handler configures around this panel.
		/// </summary>
		private SmartPanel control;

		/// <summary>
		/// A new collection is built on each read.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get 
			{
				DesignerVerbCollection verbs = new DesignerVerbCollection();

				verbs.Add(new DesignerVerb("Configure smart controls.",
					ConfigureSmartControlsHandler));

				return verbs;
			}
		}

		private void ConfigureSmartControls(Control mainControl)
		{
			foreach (Control c in mainControl.Controls)
			{
				ConfigureSingleSmartControl(c);
			}
		}

		/// <summary>
		/// Only controls that no handler claims have their children visited.
		/// </summary>
		private void ConfigureSingleSmartControl(Control c)
		{
			if (ConfigureSmartCombo(c))
			{
				return;
			}
			if (ConfigureSmartTextBox(c))
			{
				return;
			}
			if (ConfigureSmartCalculatorDropDown(c))
			{
				return;
			}
			if (ConfigureSmartLabel(c))
			{
				return;
			}
			if (ConfigureSmartGrid(c))
			{
				return;
			}
			ConfigureSmartControls(c);
		}

		private bool ConfigureSmartLabel(Control c)
		{
			var lbl = c as Label;
			if (lbl != null)
			{
				String oldText = lbl.Text;
				PropertyDescriptor oldProp = TypeDescriptor.GetProperties(typeof(Label))["Text"];
				// Wrapping the change in changing/changed notifications lets the designer see the
				// edit to Text, so it is serialized and can be undone.
				var changeService = (IComponentChangeService) GetService(typeof(IComponentChangeService));
				if (changeService != null) changeService.OnComponentChanging(lbl, oldProp);
				lbl.Text = BuildNewString(lbl.Text);
				if (changeService != null) changeService.OnComponentChanged(lbl, oldProp, oldText, lbl.Text);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Forces single-band layouts and rebuilds SmartColumns from scratch, adding one entry for
		/// every column in every band, hidden columns included. Only visible columns get captions,
		/// max lengths, alignment and drop-down types.
		/// </summary>
		private static bool ConfigureSmartGrid(Control c)
		{
			var smartGrid = c as SmartGridBase;
			if (smartGrid != null)
			{
				foreach (var layout in smartGrid.Layouts)
				{
					layout.ViewStyle = ViewStyle.SingleBand;
				}

				DataTable dataTable = DropDownCalendar.RetrieveDataTable(smartGrid.DataSource as BindingSource);
				smartGrid.SmartColumns.Clear();
				// One combo instance is reused to work out a default list table for each key
				// column.
				var dropDownType = new SmartComboBase();
				foreach (UltraGridBand band in smartGrid.DisplayLayout.Bands)
				{
					foreach (var col in band.Columns)
					{
						var glossaryColumnInfo = new SmartColumnInfo(DropDownListManagerBase.DefinedLists.None)
						{
							gcKey = SmartGridBase.GenerateKeyValue(col)
						};
						smartGrid.SmartColumns.Add(glossaryColumnInfo);

						if ((! col.Hidden))
						{
							// Matching ignores case, so "ITEM_KEY" and "item_key" both qualify
							// when the column has no editor.
							if ((col.EditorComponent == null) && (col.Key.EndsWith("_KEY", StringComparison.OrdinalIgnoreCase)))
							{
								dropDownType.DefaultDDListType(col.Key);
								glossaryColumnInfo.ddType = dropDownType.DropDownManagerTable;
							}
						}

						if (! col.Hidden)
						{
							col.Header.Caption = BuildNewString(col.Header.Caption);
							if (col.DataType == typeof(string) && (col.Key != null) && 
								(dataTable != null && dataTable.Columns.Contains(col.Key) && dataTable.Columns[col.Key].MaxLength > 0))
							{
								col.MaxLength = dataTable.Columns[col.Key].MaxLength;
							}

							if (col.DataType == typeof (decimal))
							{
								col.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Right;
							}
						}
					}
				}
				return true;
			}
			return false;
		}


		private static bool ConfigureSmartCalculatorDropDown(Control c)
		{
			var smartCalculatorDropDown = c as UltraCalculatorDropDown;
			if (smartCalculatorDropDown != null)
			{
				smartCalculatorDropDown.CalculatorDropDownStyle = CalculatorDropDownStyle.Standard;
				smartCalculatorDropDown.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
				return true;
			}
			return false;
		}

		private static bool ConfigureSmartTextBox(Control c)
		{
			// Any TextBox is claimed. Max length is copied only when the Text binding's
			// BindingSource wraps a DataSet whose DataMember names a table and the column length
			// is positive.
			var smartTextbox = c as TextBox;
			if (smartTextbox != null)
			{
				var binding = smartTextbox.DataBindings["Text"];
				var bindingSource = (binding == null) ? null : (binding.DataSource as BindingSource);
				if (binding != null && bindingSource != null && bindingSource.DataSource != null && bindingSource.DataMember != null)
				{
					var dataSet = bindingSource.DataSource as DataSet;
					var dataTable = (dataSet == null) ? null : dataSet.Tables[bindingSource.DataMember];
					if (dataTable != null)
					{
						if (dataTable.Columns[binding.BindingMemberInfo.BindingField].MaxLength > 0)
						{
							smartTextbox.MaxLength = dataTable.Columns[binding.BindingMemberInfo.BindingField].MaxLength;
						}
					}
				}
				return true;
			}
			return false;
		}

		private static bool ConfigureSmartCombo(Control c)
		{
			var sc = c as SmartComboBase;
			if (sc != null)
			{
				var defaultSetting = sc.DetermineDefaultDDListType();
				sc.DropDownManagerTable = defaultSetting;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces underscores with spaces, strips list value members, upper-cases the first
		/// letter, applies glossary tokens, then trims. With no list or term matching, "order_date"
		/// → "order date" → "Order date".
		/// </summary>
		private static String BuildNewString(string oldValue)
		{
			var newValue = oldValue.Replace('_', ' ');

			foreach (var ddDef in DropDownListManagerBase.ListDefinitions)
			{
				var spaceValueMember = ddDef.ValueMember.Replace('_', ' ');
				newValue = RemoveKEYStuff(newValue, spaceValueMember);
			}

			newValue = MakeLetterUpperCase(newValue, true);

			foreach (var glossaryTerm in GlossaryTerms.DefinedTerms)
			{
				newValue = UpdateGlossaryTerm(newValue, glossaryTerm.tokenSingular, glossaryTerm.tokenPlural,
					glossaryTerm.defaultSingular, glossaryTerm.defaultPlural);
			}

			return newValue.Trim();
		}

		/// <summary>
		/// A leading '&lt;' is kept and the next character is changed instead, so "&lt;item&gt;"
		/// becomes "&lt;Item&gt;". A lone "&lt;" is returned unchanged.
		/// </summary>
		private static String MakeLetterUpperCase(String oldValue, bool makeUpperCase)
		{
			if (String.IsNullOrEmpty(oldValue))
			{
				return oldValue;
			}
			int skipChars = 0;
			if (oldValue[0] == '<')
			{
				skipChars = 1;
			}
			if (oldValue.Length == skipChars)
			{
				return oldValue;
			}
			string newValue;
			if (makeUpperCase)
			{
				newValue = oldValue.Substring(0, skipChars) +
							oldValue.Substring(skipChars, 1).ToUpper(Formatter.CurrentCulture) +
							oldValue.Substring(1 + skipChars);
			}	
			else
			{
				newValue = oldValue.Substring(0, skipChars) +
							oldValue.Substring(skipChars, 1).ToLower(Formatter.CurrentCulture) +
							oldValue.Substring(1 + skipChars);
			}
			return newValue;
		}

		private static string UpdateForSingleTerm(String oldValue, String defaultText, String token)
		{
			var newValue = oldValue;
			// Skips replacement when the token is already present, so it is not applied twice.
			if (! newValue.Contains(token))
			{
				if (!token.Contains("xpenseType") || newValue.Contains("xpense"))
				{
					// pay attention to 'expense Type' vs 'Expense Type'
					// if not 'xpense' text, don't replace incorrectly
					newValue = newValue.Replace(defaultText, token);
				}
			}

			return newValue;
		}

		/// <summary>
		/// Tries capitalised forms, then lower-case forms, singular before plural. If the result
		/// contains "&lt;&lt;", all four replacements for this term are dropped.
		/// </summary>
		private static string UpdateGlossaryTerm(String oldValue, String ucTokenSingular, String ucTokenPlural, String ucDefaultSingular, String ucDefaultPlural)
		{
			string lcTokenSingular = MakeLetterUpperCase(ucTokenSingular, false);
			string lcTokenPlural = MakeLetterUpperCase(ucTokenPlural, false);
			string lcDefaultSingular = MakeLetterUpperCase(ucDefaultSingular, false);
			string lcDefaultPlural = MakeLetterUpperCase(ucDefaultPlural, false);

			var newValue = oldValue;
			newValue = UpdateForSingleTerm(newValue, ucDefaultSingular, ucTokenSingular);
			newValue = UpdateForSingleTerm(newValue, ucDefaultPlural, ucTokenPlural);
			newValue = UpdateForSingleTerm(newValue, lcDefaultSingular, lcTokenSingular);
			newValue = UpdateForSingleTerm(newValue, lcDefaultPlural, lcTokenPlural);

			if (newValue.Contains("<<"))
			{
				return oldValue;
			}
			return newValue;
		}

		/// <summary>
		/// A key text that appears past the start is removed entirely; text that starts with it
		/// loses only every " KEY". For example, with "ITEM KEY", "Default ITEM KEY" becomes
		/// "Default " and "ITEM KEY" becomes "ITEM".
		/// </summary>
		private static string RemoveKEYStuff(String oldValue, String keyText)
		{
			if (oldValue.Contains(keyText))
			{
				if (!oldValue.StartsWith(keyText, StringComparison.Ordinal))
				{
					return oldValue.Replace(keyText, "");
				}
				return oldValue.Replace(" KEY", "");
			}
			return oldValue;
		}

		/// <summary>
		/// Uses the same default scope as the runtime pass; ControlsToConfigure is not consulted.
		/// </summary>
		protected void ConfigureSmartPanelControls(SmartPanel smartPanel)
		{
			var container = smartPanel.Parent == null ? smartPanel.Controls : smartPanel.Parent.Controls;
			foreach (Control c in container)
			{
				ConfigureSingleSmartControl(c);
			}
		}

		/// <summary>
		/// Exposes the protected GetService to other code in the assembly.
		/// </summary>
		internal object GetServiceInternal(Type serviceType)
		{
			return GetService(serviceType);
		}

		/// <summary>
		/// Casts the component to SmartPanel, which throws for any other type, and gives it the
		/// system Control back color.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			control = (SmartPanel) component;

			control.BackColor = System.Drawing.SystemColors.Control;
		}

		public void ConfigureSmartControlsHandler(Object sender, EventArgs e)
		{
			ConfigureSmartPanelControls(control);
		}
	}
}
