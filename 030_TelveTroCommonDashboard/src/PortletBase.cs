/*
 * Base user control for dashboard portlets, with a hidden loading indicator kept centred on
 * resize. OnInitialized fires exactly once, after load, after State is assigned and while a
 * dashboard with a non-empty context menu is attached and not disposing; each of those steps
 * re-runs the same check, so they may happen in any order. Settings objects made through the
 * Create methods are keyed by dashboard key, tab text and SettingsKeyBase, and are re-keyed when a
 * tabbed dashboard renames the portlet's tab. Dispose stops that re-keying and drops the dashboard
 * reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabControl;
using TelveTro.Common.Controls;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard
{
	public class PortletBase : UserControl, IPortlet
	{
		/// <summary>
		/// Hidden until ThrobberVisible is set; PortletBase_Resize keeps it centred.
		/// </summary>
		private Throbber _throbber;
		private Container components;
		private bool _disposed;
		private DashboardScreenBaseCore _dashboard;

		public delegate void ScreenShower(Control invoker, string screenTypeName, string screenAssemblyName, object userData);
		/// <summary>
		/// Static hook shared by every portlet; it stays null until some other code assigns it.
		/// </summary>
		public static ScreenShower ShowScreen;

		public PortletBase()
		{
			InitializeComponent();
		}

		#region Properties and Event Handlers
		/// <summary>
		/// The _disposed flag makes repeated calls return early. Settings, components and the
		/// dashboard reference are released only when disposing is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(_disposed)
			{
				return;
			}

			if(disposing)
			{
				// Stop updating settings
				StopUpdatingSettings();

				if(components != null)
				{
					components.Dispose();
				}

				_dashboard = null;
			}

			_disposed = true;

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_throbber = new Throbber();
			SuspendLayout();
			// 
			// _throbber
			// 
			_throbber.Location = new System.Drawing.Point(134, 148);
			_throbber.Name = "_throbber";
			_throbber.Size = new System.Drawing.Size(30, 30);
			_throbber.TabIndex = 0;
			_throbber.Visible = false;
			// 
			// PortletBase
			// 
			AutoScroll = true;
			BackColor = System.Drawing.SystemColors.Window;
			Controls.Add(_throbber);
			Name = "PortletBase";
			Size = new System.Drawing.Size(329, 350);
			Resize += new System.EventHandler(PortletBase_Resize);
			ResumeLayout(false);
		}

		public bool UseCustomPortletTitle { get; set; }

		[CanBeNull, Browsable(false)]
		public DashboardScreenBaseCore Dashboard
		{
			get
			{
				CheckForDisposal();
				return _dashboard;
			}
			set
			{
				CheckForDisposal();
				// Only a different instance raises DashboardChanged and rechecks initialization,
				// so assigning the same dashboard again has no effect.
				if(!ReferenceEquals(_dashboard, value))
				{
					_dashboard = value;
					OnDashboardChanged(EventArgs.Empty);
					CheckForInitialized();
				}
			}
		}

		/// <summary>
		/// Walks up the parent chain to the first UltraTabControl and returns the tab whose page
		/// contains this portlet. The search stops at that first tab control, so an outer tab
		/// control is never checked.
		/// </summary>
		[CanBeNull]
		private UltraTab Tab
		{
			get
			{
				Control currentControl = this;
				while(currentControl != null)
				{
					if(currentControl is UltraTabControl ultraTabControl)
					{
						foreach(UltraTab tab in ultraTabControl.Tabs)
						{
							if(tab.TabPage.Contains(this))
							{
								return tab;
							}
						}

						return null;
					}
					currentControl = currentControl.Parent;
				}
				return null;
			}
		}

		private Infragistics.Win.UltraWinDock.DockableControlPane _pane;
		public DockableControlPane Pane
		{
			get
			{
				CheckForDisposal();
				return _pane;
			}
			set
			{
				CheckForDisposal();
				_pane = value;
			}
		}

		/// <summary>
		/// Never null: a tabbed dashboard supplies a menu for this portlet, any other dashboard its
		/// shared menu, and a new empty menu covers a missing dashboard or menu.
		/// </summary>
		[NotNull]
		protected ContextMenu DashboardContextMenu
		{
			get
			{
				if(Dashboard == null)
				{
					return new ContextMenu();
				}

				TabbedDashboardScreenBase tabbedDashboard = Dashboard as TabbedDashboardScreenBase;
				ContextMenu result = tabbedDashboard != null ? tabbedDashboard.DashboardContextMenuForPortlet(this) : Dashboard.DashboardContextMenu;
				if(result == null)
				{
					result = new ContextMenu();
				}
				return result;
			}
		}
		#endregion

		#region Methods
		protected virtual void OnDashboardChanged(EventArgs e)
		{
			if(DashboardChanged != null)
			{
				DashboardChanged(this, e);
				// This call runs only when DashboardChanged has subscribers; the Dashboard setter
				// calls CheckForInitialized again in either case.
				CheckForInitialized();
			}
		}

		public virtual void PerformTranslation()
		{
			CheckForDisposal();
		}
		#endregion

		#region Events
		public event EventHandler DashboardChanged;
		#endregion

		#region IPortlet Members
		public virtual void HeaderClickAction()
		{
			CheckForDisposal();
		}

		public virtual void RefreshData()
		{
			CheckForDisposal();
		}

		public virtual void RefreshData(Guid requestId)
		{
			// The default ignores the request id and falls back to the parameterless refresh.
			RefreshData();
		}

		public virtual string State
		{
			get
			{
				CheckForDisposal();
				return string.Empty;
			}
			// Setting State marks the state as initialized, which can trigger OnInitialized. An
			// override that skips this base setter leaves OnInitialized blocked.
			set
			{
				CheckForDisposal();
				StateInitialized = true;
			}
		}

		protected bool StateInitialized
		{
			get
			{
				return _stateInitialized;
			}
			set
			{
				_stateInitialized = value;
				CheckForInitialized();
			}
		}

		private bool _stateInitialized;

		/// <summary>
		/// Explicit implementation that maps the interface's Size to the control's own Size.
		/// </summary>
		Size IPortlet.Size
		{
			get
			{
				return Size;
			}
			set
			{
				Size = value;
			}
		}

		private bool _optionsVisible;
		public virtual bool OptionsAvailable
		{
			get
			{
				return false;
			}
		}

		public bool OptionsVisible
		{
			get
			{
				// Reads false whenever OptionsAvailable is false, even if the stored flag is true.
				// The setter stores the flag anyway and raises the event only on an actual change.
				return OptionsAvailable && _optionsVisible;
			}
			set
			{
				if(_optionsVisible != value)
				{
					_optionsVisible = value;
					OnOptionsVisibleChanged();
				}
			}
		}

		public event EventHandler OptionsVisibleChanged;
		#endregion

		private bool _loaded;
		/// <summary>
		/// Called from OnLoad, the Dashboard setter and the StateInitialized setter. All of the
		/// listed conditions must hold at once, and Initialized keeps OnInitialized from running a
		/// second time.
		/// </summary>
		private void CheckForInitialized()
		{
			if(!DesignMode && _loaded && StateInitialized && Dashboard != null && Dashboard.DashboardContextMenu != null && Dashboard.DashboardContextMenu.MenuItems.Count > 0 && !Dashboard.IsDisposing)
			{
				if(!Initialized && !IsDisposed)
				{
					Initialized = true;
					OnInitialized();
				}
			}
		}

		private bool Initialized { get; set; }

		protected virtual void OnInitialized()
		{
		}

		[NotNull]
		public string CaptionTextRoot { get; set; }

		protected virtual void OnOptionsVisibleChanged()
		{
			if(OptionsVisibleChanged != null)
			{
				OptionsVisibleChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			TabbedDashboardScreenBase tabbedDashboard = Dashboard as TabbedDashboardScreenBase;
			if(tabbedDashboard != null)
			{
				// Only tabbed dashboards report tab renames; settings keys of portlets on other
				// dashboards never change after they are created.
				tabbedDashboard.TabTextChanged += dashboard_TabTextChanged;
			}
			_loaded = true;
			CheckForInitialized();
		}

		private void dashboard_TabTextChanged(object sender, TabTextChangedEventArgs e)
		{
			// Tab renames on other tabs are ignored. For this tab, every tracked setting gets a
			// new key, because SettingsKey embeds the tab text.
			if(!e.Tab.TabPage.Contains(this))
			{
				return;
			}

			foreach(KeyValuePair<string, CommonScreenSettingsBase> kvp in _screenSettings)
			{
				kvp.Value.Key = GenerateSettingsKey(kvp.Key);
			}
		}

		[NotNull]
		protected string SettingsKeyBase { get; set; }

		private string SettingsKey
		{
			get
			{
				UltraTab ultraTab = Tab;
				// Joins the dashboard key, the tab text and SettingsKeyBase with dots, using
				// placeholder names when there is no dashboard or no tab. For example, dashboard
				// key "D", tab "T" and base "B" give "D.T.B".
				return StringFormatter.Format("{0}.{1}.{2}", Dashboard != null ? Dashboard.SettingsKey : "Unknown Dashboard", ultraTab == null || ultraTab.Text == null ? "Unknown Tab" : ultraTab.Text, SettingsKeyBase);
			}
		}

		[NotNull]
		private string GenerateSettingsKey([NotNull] string uniqueSettingsKey)
		{
			return SettingsKey + "." + uniqueSettingsKey;
		}

		/// <summary>
		/// Removing a setting stops it from being re-keyed on tab renames. A key that isn't tracked
		/// is ignored.
		/// </summary>
		protected void AbandonScreenSetting([NotNull] string uniqueSettingsKey)
		{
			if(_screenSettings.ContainsKey(uniqueSettingsKey))
			{
				_screenSettings.Remove(uniqueSettingsKey);
			}
		}

		[NotNull]
		protected CommonGridSettings CreateGridSettings([NotNull] string uniqueSettingsKey)
		{
			CommonGridSettings result = new CommonGridSettings(GenerateSettingsKey(uniqueSettingsKey), true);
			// Dictionary.Add throws on a duplicate key, so each uniqueSettingsKey can be created
			// once until it is abandoned or cleared.
			_screenSettings.Add(uniqueSettingsKey, result);
			return result;
		}

		[NotNull]
		protected CommonFilterSettings CreateFilterSettings([NotNull] string uniqueSettingsKey)
		{
			CommonFilterSettings result = new CommonFilterSettings(GenerateSettingsKey(uniqueSettingsKey));
			_screenSettings.Add(uniqueSettingsKey, result);
			return result;
		}

		private readonly Dictionary<string, CommonScreenSettingsBase> _screenSettings = new Dictionary<string, CommonScreenSettingsBase>();

		/// <summary>
		/// After clearing, tab renames no longer change the keys of settings objects that were
		/// already handed out.
		/// </summary>
		protected void StopUpdatingSettings()
		{
			_screenSettings.Clear();
		}

		/// <summary>
		/// Only logs the control name as a warning; it does not throw, so the caller carries on
		/// after disposal.
		/// </summary>
		protected void CheckForDisposal()
		{
			if(_disposed)
			{
				TelveTro.Common.Log.Logger.Warning(Name);
			}
		}

		#region Throbber
		protected bool ThrobberVisible
		{
			get { return _throbber.Visible; }
			set { _throbber.Visible = value; }
		}

		private void PortletBase_Resize(object sender, EventArgs e)
		{
			// Integer centring: at the default 329x350 size with a 30x30 throbber, the location is
			// ((329-30)/2, (350-30)/2) = (149, 160).
			_throbber.Location = new Point((Width - _throbber.Width) / 2, (Height - _throbber.Height) / 2);
		}
		#endregion
	}
}
