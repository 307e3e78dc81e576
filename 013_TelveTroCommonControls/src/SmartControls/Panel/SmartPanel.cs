/*
 * Sets up, at runtime, the smart controls placed beside or inside this panel. Starting from
 * ConfigureSmartControls, it walks the controls, and for each one the first handler whose type
 * matches claims it, while controls no handler claims are descended into. The handlers set
 * drop-down lists, bound-column captions, max lengths, nullability and glossary-translated text.
 * Labels, checkboxes and grids that were handled are remembered, so that a later
 * GlossaryTermsChanged event can retranslate them from their original text. The glossary and
 * user-preference subscriptions made here are removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Services;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.SmartControls.Panel
{
	[Designer(typeof(SmartPanelDesigner))]
	public class SmartPanel : SafePanel
	{
		/// <summary>
		/// Set at the end of the first ConfigureSmartControls call, whatever actions were passed.
		/// Later calls then do nothing, and an enclosing panel's walk skips this panel's subtree.
		/// </summary>
		private bool _alreadyConfigured;
		/// <summary>
		/// Starts false, so the constructor's assignment of true goes through the setter and
		/// subscribes.
		/// </summary>
		private bool _handleGlossaryChanges;
		/// <summary>
		/// Guards Dispose so the unsubscriptions and the base dispose run only once.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Keyed by label or checkbox, holding its text from the first time it was configured.
		/// Translation always starts from this stored text, so a translated result is never
		/// translated again.
		/// </summary>
		private readonly Dictionary<Control, string> _originalLabelText = new Dictionary<Control, string>();
		/// <summary>
		/// Grids already handed to ConfigureSmartGrid, so each grid is configured once and can have
		/// its headers refreshed on glossary changes.
		/// </summary>
		private readonly List<SmartGridBase> _knownSmartGrids = new List<SmartGridBase>();

		public SmartPanel()
		{
			// In the designer no glossary subscription is made, and the flag stays false.
			if (! DesignEnvironment.InDevStudio)
			{
				HandleGlossaryChanges = true;
			}
		}

		[Browsable(true)]
		[Description("Determines how to configure smart calculator drop down 'implied decimal' behavior.")]
		[DefaultValue(ImpliedDecimalType.None)]
		[MergableProperty(true)]
		public ImpliedDecimalType ImpliedDecimal { get; set; }

		/// <summary>
		/// Receives forwarded user-preference and glossary events; cleared on dispose.
		/// </summary>
		public ISmartUserControl SmartUserControl { get; set; }

		[Browsable(true)]
		[DefaultValue(true)]
		public bool HandleGlossaryChanges
		{
			get
			{
				return _handleGlossaryChanges;
			}
			set
			{
				// Returning early for an unchanged value keeps the handler from being added to the
				// event twice.
				if (_handleGlossaryChanges == value)
				{
					return;
				}

				_handleGlossaryChanges = value;

				if (! DesignEnvironment.InDevStudio)
				{
					RegisterForGlossaryChanges();
				}
			}
		}
	
		protected virtual void HandleUserPreferencesChanged(object sender, EventArgs e)
		{
			if (SmartUserControl != null)
			{
				SmartUserControl.HandleUserPreferencesChanged(sender, e);
			}
		}

		/// <summary>
		/// Forwards to the user control first, then retranslates this panel's remembered labels and
		/// grids.
		/// </summary>
		protected virtual void HandleGlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e)
		{
			if (SmartUserControl != null)
			{
				SmartUserControl.HandleGlossaryTermsChanged(sender, e);
			}
			HandleGlossaryTermsChange();
		}

		/// <summary>
		/// Once a handle exists, base size-change handling is queued through BeginInvoke and runs
		/// after the current message. Without a handle, BeginInvoke cannot be used, so the base
		/// runs inline.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if (IsHandleCreated)
			{
				BeginInvoke((MethodInvoker) (() => CallBaseOnSizeChanged(e)));
			}
			else
			{
				base.OnSizeChanged(e);
			}
		}
		
		private void CallBaseOnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Unhooks from the shared glossary instance and preference service, whose events would
		/// otherwise keep referring to this panel.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				SmartUserControl = null;

				if (GlossaryTerms.Instance != null)
				{
					GlossaryTerms.Instance.GlossaryTermsChanged -= HandleGlossaryTermsChanged;
				}

				// Uses the same availability check as InitializeInstanceProperties, so the removal
				// matches the subscription.
				if (SmartComboBase.IsUserPreferenceAvailable)
				{
					CommonServiceManager.UserPreferenceService.UserPreferencesChanged -= HandleUserPreferencesChanged;
				}
			}
			_disposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// All does everything. Configure only sets up combo drop-down lists. PerformTranslation
		/// does captions, text, max lengths and calculator/calendar settings, though calendar null
		/// behaviour needs All. Labels and grids are handled under any value.
		/// </summary>
		public enum SmartControlActions
		{
			All = 0,
			Configure,
			PerformTranslation
		}

		public void ConfigureSmartControls(GlossaryTerms glossaryTerms, SmartControlActions actions)
		{
			if(! _alreadyConfigured)
			{
				// Shared across the whole walk so each data source resolves its max-length
				// provider only once.
				var maxLengthProviders = new Dictionary<object, IMaxLengthProvider>();

				var controlsToConfigure = ControlsToConfigure;
				if (controlsToConfigure == null)
				{
					// By default the walk covers the panel's siblings, which include the panel
					// itself. Because _alreadyConfigured is still false at that point, the walk
					// descends into the panel's own children. With no parent, only the children
					// are walked.
					controlsToConfigure = Parent == null ? Controls : Parent.Controls;
				}
				foreach (Control c in controlsToConfigure)
				{
					ConfigureSmartControls(c, glossaryTerms, actions, maxLengthProviders);
				}
			}
			_alreadyConfigured = true;
		}

		/// <summary>
		/// When set, replaces the default scope of the walk.
		/// </summary>
		public Control.ControlCollection ControlsToConfigure { get; set; }

		public void EnableDoubleBuffering()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			UpdateStyles();
		}

		/// <summary>
		/// If GlossaryTerms.Instance is null, nothing is subscribed and nothing is retried later.
		/// </summary>
		private void RegisterForGlossaryChanges()
		{
			if (GlossaryTerms.Instance != null)
			{
				if (HandleGlossaryChanges)
				{
					GlossaryTerms.Instance.GlossaryTermsChanged += HandleGlossaryTermsChanged;
				}
				else
				{
					GlossaryTerms.Instance.GlossaryTermsChanged -= HandleGlossaryTermsChanged;
				}
			}
		}

		/// <summary>
		/// Must be called for preference events to be forwarded; Dispose removes the subscription.
		/// </summary>
		internal void InitializeInstanceProperties()
		{
			if (SmartComboBase.IsUserPreferenceAvailable)
			{
				CommonServiceManager.UserPreferenceService.UserPreferencesChanged += HandleUserPreferencesChanged;
			}
		}

		/// <summary>
		/// Reads GlossaryTerms.Instance without a null check and rewrites each remembered control
		/// from its stored original.
		/// </summary>
		internal void HandleGlossaryTermsChange()
		{
			var glossaryTerms = GlossaryTerms.Instance;
			foreach (var kvp in _originalLabelText)
			{
				kvp.Key.Text = glossaryTerms.Translate(kvp.Value);
			}
			foreach (var grid in _knownSmartGrids)
			{
				grid.UpdateGridHeadersWithNewGlossaryTerms(glossaryTerms);
			}
		}

		/// <summary>
		/// The order decides which handler claims a control that matches several types. Any claimed
		/// control returns here, so its children are not visited.
		/// </summary>
		private void ConfigureSmartControls(Control mainControl, GlossaryTerms glossaryTerms, SmartControlActions actions,
			IDictionary<object,IMaxLengthProvider> maxLengthProviders)
		{
			if (ConfigureSmartCombo(mainControl, actions) ||
				ConfigureSearchTextBox(mainControl) ||
				IsSmartPanelConfigured(mainControl) ||
				ConfigureSmartCalculatorDropDown(mainControl, actions)  ||
				ConfigureSmartCalendarDropDown(mainControl, actions) ||
				ConfigureSmartCheckbox(mainControl, glossaryTerms, actions) ||
				ConfigureSmartTextbox(mainControl, actions, maxLengthProviders) ||
				ConfigureLabel(mainControl, glossaryTerms) ||
				ConfigureSmartGrid(mainControl, glossaryTerms))
			{
				return;
			}
			foreach (Control c in mainControl.Controls)
			{
				ConfigureSmartControls(c, glossaryTerms, actions, maxLengthProviders);
			}
		}

		private bool ConfigureSmartTextbox(Control mainControl, SmartControlActions actions, IDictionary<object, IMaxLengthProvider> maxLengthProviders)
		{
			// Any SmartTextbox is claimed, even when the actions skip all work for it.
			var sc = mainControl as SmartTextbox;
			if (sc == null)
			{
				return false;
			}
			if (actions == SmartControlActions.All || actions == SmartControlActions.PerformTranslation)
			{
				foreach (Binding kvp in sc.DataBindings)
				{
					if (kvp.PropertyName == nameof(SmartTextbox.Text))
					{
						PerformTranslationOnDataField(kvp.DataSource, kvp.BindingMemberInfo.BindingMember,
							sc.Name, nameof(SmartTextbox), sc.GlossaryErrorCaption);

						// Only non-null providers are cached, so data sources without one are
						// resolved again for every binding.
						if (!maxLengthProviders.TryGetValue(kvp.DataSource, out var maxLengthProvider))
						{
							maxLengthProvider = GetMaxLengthProvider(kvp.DataSource);
							if (maxLengthProvider != null)
							{
								maxLengthProviders[kvp.DataSource] = maxLengthProvider;
							}
						}
						if (maxLengthProvider != null)
						{
							var maxLength = maxLengthProvider.MaxLength(kvp.BindingMemberInfo.BindingMember);
							// A null length leaves the existing MaxLength unchanged.
							if (maxLength != null)
							{
								sc.MaxLength = maxLength.Value;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Unwraps chains of BindingSources recursively. For example, BindingSource → BindingSource
		/// → model implementing IMaxLengthProvider returns the model, and anything else gives null.
		/// </summary>
		private static IMaxLengthProvider GetMaxLengthProvider(object dataSource)
		{
			if (dataSource is IMaxLengthProvider maxLengthProvider)
			{
				return maxLengthProvider;
			}

			if (dataSource is BindingSource bindingSource)
			{
				return GetMaxLengthProvider(bindingSource.DataSource);
			}
			
			return null;
		}

		private bool ConfigureSmartCheckbox(Control mainControl, GlossaryTerms glossaryTerms,  SmartControlActions actions)
		{
			var sc = mainControl as SmartCheckbox;
			if (sc == null)
			{
				return false;
			}
			if (actions == SmartControlActions.All || actions == SmartControlActions.PerformTranslation)
			{
				foreach (Binding kvp in sc.DataBindings)
				{
					if (kvp.PropertyName == nameof(SmartCheckbox.Text))
					{
						PerformTranslationOnDataField(kvp.DataSource, kvp.BindingMemberInfo.BindingMember,
							sc.Name, nameof(SmartCheckbox), sc.GlossaryErrorCaption);
					}
				}
				if (!_originalLabelText.ContainsKey(sc))
				{
					_originalLabelText[sc] = sc.Text;
				}
				string originalText = _originalLabelText[sc];
				sc.Text = glossaryTerms.Translate(originalText);
			}
			return true;
		}

		private static bool ConfigureSmartCalendarDropDown(Control mainControl, SmartControlActions actions)
		{
			var sc = mainControl as SmartCalendarDropDown;
			if (sc == null)
			{
				return false;
			}
			if (actions == SmartControlActions.All || actions == SmartControlActions.PerformTranslation)
			{
				foreach (Binding kvp in sc.DataBindings)
				{
					if (kvp.PropertyName == nameof(SmartCalendarDropDown.Value))
					{
						if (actions == SmartControlActions.All && sc.BindingDeterminesNullBehavior)
						{
							// When a bound data column is found, the column decides nullability
							// and the default value.
							var bindingInfo = DropDownCalendar.GetBoundDataColumn(kvp.DataSource, kvp.BindingMemberInfo.BindingMember);
							if (bindingInfo != null)
							{
								sc.AllowNull = bindingInfo.AllowDBNull;
								sc.DefaultValue = Convert.ToString(bindingInfo.DefaultValue, Formatter.CurrentCulture);
							}
							else
							{
								var property = GetModelProperty(kvp.DataSource, kvp.BindingMemberInfo.BindingMember);
								if (property != null && property.PropertyType == typeof(DateTime?))
								{
									// A nullable DateTime? model property with an empty value is
									// filled with today's short date.
									if (sc.Value == null)
									{
										sc.Value = DateTime.Now.ToString(@"d", Formatter.CurrentCulture);
									}
									sc.AllowNull = true;
								}
								// Non-nullable calendars default to today's date; nullable ones
								// get no default.
								sc.DefaultValue = sc.AllowNull ? null : DateTime.Now.ToString(@"d", Formatter.CurrentCulture);
							}
							sc.NullDateLabel = "(none)";
						}

					}
				}
			}
			return true;
		}

		/// <summary>
		/// Claims nested panels that already configured themselves, so they are not walked again.
		/// An unconfigured nested panel returns false and is walked like any container.
		/// </summary>
		private static bool IsSmartPanelConfigured(Control mainControl)
		{
			var sc = mainControl as SmartPanel;
			if (sc == null)
			{
				return false;
			}
			return sc._alreadyConfigured;
		}

		private bool ConfigureSmartCalculatorDropDown(Control mainControl, SmartControlActions actions)
		{
			var sc = mainControl as SmartCalculatorDropDown;
			if (sc == null)
			{
				return false;
			}
			if (actions == SmartControlActions.All || actions == SmartControlActions.PerformTranslation)
			{
				// The panel's setting is inherited only when the control has none of its own.
				if (ImpliedDecimal != ImpliedDecimalType.None && 
					(sc.ImpliedDecimal == ImpliedDecimalType.None))
				{
					sc.ImpliedDecimal = ImpliedDecimal;
				}

				foreach (Binding kvp in sc.DataBindings)
				{
					if (kvp.PropertyName == nameof(SmartCalendarDropDown.Text))
					{
						if (actions == SmartControlActions.All && sc.BindingDeterminesNullBehavior)
						{
							var bindingInfo = DropDownCalendar.GetBoundDataColumn(kvp.DataSource, kvp.BindingMemberInfo.BindingMember);
							if (bindingInfo != null)
							{
								sc.Nullable = sc.AllowDBNull = bindingInfo.AllowDBNull;
							}
							else
							{
								var property = GetModelProperty(kvp.DataSource, kvp.BindingMemberInfo.BindingMember);
								if (property != null)
								{
									// Nullable only for a decimal? property; if no property is
									// found, the earlier values stay.
									sc.Nullable = sc.AllowDBNull = (property.PropertyType == typeof(Decimal?));
								}
							}
							sc.DefaultValue = null;
							sc.NullText = null;
						}
						PerformTranslationOnDataField(kvp.DataSource, kvp.BindingMemberInfo.BindingMember,
							sc.Name, nameof(SmartCalculatorDropDown), sc.GlossaryErrorCaption);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Searches only this panel's direct children. It returns an empty string when there is no
		/// match or more than one.
		/// </summary>
		private string RetrieveControlsGlossaryText(string controlName)
		{
			var searchLabel = Controls.Find(controlName, false);
			if (searchLabel.Length == 1)
			{
				return searchLabel[0].Text;
			}
			return "";
		}

		/// <summary>
		/// Walks nested BindingSources, describing the Current item or else the DataSource, with a
		/// case-insensitive name match. It stops at the first match or when the chain ends.
		/// </summary>
		private static PropertyDescriptor GetModelProperty(object oDataSource, string propertyName)
		{
			var bs = oDataSource as BindingSource;
			PropertyDescriptor property = null;
			for (; property == null && bs != null; bs = bs.DataSource as BindingSource)
			{
				PropertyDescriptorCollection properties;
				if (bs.Current != null)
				{
					properties = TypeDescriptor.GetProperties(bs.Current);
				}
				else
				{
					properties = TypeDescriptor.GetProperties(bs.DataSource);
				}
				property = properties.Find(propertyName, true);
			}
			return property;
		}

		/// <summary>
		/// Runs only when the member maps to a data column, whose Caption is then replaced.
		/// </summary>
		private void PerformTranslationOnDataField(object oDataSource, string dataMember, string controlName, string controlSuffix, string glossaryErrorCaption)
		{
			var column = DropDownCalendar.GetBoundDataColumn(oDataSource, dataMember);
			if (column == null)
			{
				return;
			}

			string newValue;

			if (String.IsNullOrEmpty(glossaryErrorCaption))
			{
				// For example, "AmountSmartTextbox" with suffix "SmartTextbox" becomes
				// "AmountLabel", and that label's text is used. Every occurrence of the suffix is
				// removed.
				string searchLabelName = controlName.Replace(controlSuffix, "") + "Label";
				newValue = RetrieveControlsGlossaryText(searchLabelName);
			}
			else if (!glossaryErrorCaption.Contains(" "))
			{
				newValue = RetrieveControlsGlossaryText(glossaryErrorCaption);
			}
			else
			{
				newValue = glossaryErrorCaption;
			}

			column.Caption = newValue;
		}

		private static bool ConfigureSearchTextBox(Control mainControl)
		{
			var sc = mainControl as SearchUltraTextEditor;
			if (sc == null)
			{
				return false;
			}
			sc.ConfigureDropDownList();
			return true;
		}

		private bool ConfigureSmartCombo(Control mainControl, SmartControlActions actions)
		{
			var sc = mainControl as SmartComboBase;
			if (sc == null)
			{
				return false;
			}
			if (actions == SmartControlActions.All || actions == SmartControlActions.Configure)
			{
				sc.ConfigureDropDownList();
			}
			if (actions == SmartControlActions.All || actions == SmartControlActions.PerformTranslation)
			{
				PerformTranslationOnDataField(sc.DataSource, sc.DataMember, 
					sc.Name, "SmartCombo", sc.GlossaryErrorCaption);
			}
			return true;
		}

		private bool ConfigureLabel(Control mainControl, GlossaryTerms glossaryTerms)
		{
			var sc = mainControl as Label;
			if (sc == null)
			{
				return false;
			}
			if (! _originalLabelText.ContainsKey(sc))
			{
				_originalLabelText[sc] = sc.Text;
			}
			string originalText = _originalLabelText[sc];
			sc.Text = glossaryTerms.Translate(originalText);
			return true;
		}

		/// <summary>
		/// Each grid is registered once. It is given the panel's ImpliedDecimal and its own child
		/// controls.
		/// </summary>
		private bool ConfigureSmartGrid(Control mainControl, GlossaryTerms glossaryTerms)
		{
			var sc = mainControl as SmartGridBase;
			if (sc == null)
			{
				return false;
			}
			if (_knownSmartGrids.Contains(sc))
			{
				return true;
			}
			_knownSmartGrids.Add(sc);

			sc.ConfigureSmartGrid(glossaryTerms, ImpliedDecimal, mainControl.Controls);
			return true;
		}
	}
}
