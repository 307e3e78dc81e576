/*
 * A combo editor that lists states and displays each one as its postal code, its name, or both.
 * Three inclusion flags control which kinds of entries StateList returns. Every display or
 * inclusion setter stores its flag and then calls LoadStates, which clears Items and rebuilds
 * them, so the list matches the current flags. The two display flags cannot both be false: setting
 * one to false while the other is already false shows a message box and keeps the old value. Both
 * constructors run InitializeComponent before LoadStates, and no items are loaded while running
 * inside Visual Studio.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common.States;

namespace TelveTro.Common.Controls.States
{
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "None")]
	public class StateCombo : UltraComboEditor
	{
		#region Private Members
		private Container components;
		private bool showPostalCode = true;
		private bool showStateName = false;
		private bool includeCanadianProvinces = true;
		private	bool includeUSTerritories = true;
		private bool includeRegions = false;
		#endregion

		#region Custom Properties
		[Category("States"), Description("Indicates whether to show the postal code in the dropdown."), DefaultValue(true)]
		public bool ShowPostalCode
		{
			set
			{
				// With ShowStateName already false, setting this to false only shows the prompt
				// and showPostalCode stays true, so at least one display part is always on.
				if(!showStateName && !value)
				{
					MessageBox.Show(StringFormatter.Format(ControlStrings.StateCombo_MustShowPostalCodeOrStatePrompt,
						BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture) ?? "Zip",
						BrandManager.GetString("State", Formatter.CurrentUICulture) ?? "State"),
						BrandManager.GetProductName(Formatter.CurrentUICulture));
				}
				else
				{
					this.showPostalCode = value;
					// Rebuilding the items right away makes the new display format take effect
					// without any further call.
					this.LoadStates();	
				}
			}
			get{ return this.showPostalCode; }
		}// End ShowPostalCode Method

		[Category("States"), Description("Indicates whether to show the state name in the dropdown."), DefaultValue(false)]
		public bool ShowStateName
		{
			set
			{
				// Mirrors the ShowPostalCode check: hiding the name is refused while the postal
				// code is hidden.
				if(!showPostalCode && !value)
				{
					MessageBox.Show(StringFormatter.Format(ControlStrings.StateCombo_MustShowPostalCodeOrStatePrompt, 
						BrandManager.GetString("Zip_Code", Formatter.CurrentUICulture) ?? "Zip", 
						BrandManager.GetString("State", Formatter.CurrentUICulture) ?? "State"),
						BrandManager.GetProductName(Formatter.CurrentUICulture));
				}
				else
				{
					this.showStateName = value;
					this.LoadStates();	
				}	
			}
			get{return this.showStateName;}
		}// End ShowStateName

		[Category("States"), Description("Indicates whether Canadian provinces will be included in the dropdown."), DefaultValue(true)]
		public bool IncludeCanadianProvinces
		{
			set
			{
				this.includeCanadianProvinces = value;
				this.LoadStates();	
				
			}
			get{ return this.includeCanadianProvinces;}
		}// End IncludeCanadianProvinces

		[Category("States"), Description("Indicates whether US territories will be included in the dropdown."), DefaultValue(true)]
		public bool IncludeUSTerritories
		{
			set
			{
				this.includeUSTerritories = value;
				this.LoadStates();	
			}
			get{ return this.includeUSTerritories; }
		}// End IncludeUSTerritories

		[Category("States"), Description("Indicates whether regions will be included in the dropdown."), DefaultValue(false)]
		public bool IncludeRegions
		{
			set
			{
				this.includeRegions = value;
				this.LoadStates();	
				
			}
			get{ return this.includeRegions; }
		}


		[DefaultValue(true)]
		public bool AutoComplete
		{
			set
			{
				// True maps to Append mode and false maps to None.
				if(value == true)
					this.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
				else
					this.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;

			}
			get
			{
				// Every mode other than None reads back as true, including any mode set directly
				// on the base property.
				if(this.AutoCompleteMode == Infragistics.Win.AutoCompleteMode.None)
					return false;
				else
					return true;
			}
		}// End AutoComplete Setter

		/// <summary>
		/// Hides the base property so that a DefaultValue of Ascending applies to it; get and set
		/// pass straight through to base.
		/// </summary>
		[DefaultValue(ValueListSortStyle.Ascending)]
		public new ValueListSortStyle SortStyle
		{
			set
			{
				base.SortStyle = value;
			}
			get
			{
				return base.SortStyle;
			}
		}
		#endregion // End Custom Properties

		#region Constructors
		public StateCombo(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			this.LoadStates();
		}

		public StateCombo()
		{
			InitializeComponent();
			this.LoadStates();
		}
		#endregion

		#region Dispose Methods
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows.Forms Designer generated code
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			// 
			// StateCombo
			// 
			this.AutoComplete = true;
			this.SortStyle = ValueListSortStyle.Ascending;
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion
		
		#region Helper Methods
		private void LoadStates()
		{
			// Inside the Visual Studio environment the method returns before touching Items.
			if(ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			// Clearing first stops the repeated calls from each setter from duplicating entries.
			this.Items.Clear();

			StateList  stateList =  new StateList();
			foreach(TelveTro.Common.States.State st in stateList.GetStateList(this.IncludeCanadianProvinces,this.IncludeUSTerritories,this.IncludeRegions))
			{
				// For any pair of display flags the setters allow, exactly one branch matches; if
				// both flags were false, no item would be added.
				if(this.ShowPostalCode && !this.ShowStateName)
					this.Items.Add(st.PostalCode);
				else if (this.ShowStateName && !this.ShowPostalCode)
					this.Items.Add(st.Name);
				else if(this.ShowPostalCode && this.ShowStateName)
				{
					// Joins the code and the name with one space, e.g. PostalCode "XX" and Name
					// "Sample" give "XX Sample".
					string item = st.PostalCode + " " + st.Name;
					this.Items.Add(item);
				}
			}
		}
		#endregion		


	}// End StateCombo Class
}// End TelveTro.Common.Controls.States Namespace
