/*
 * Shows entries from StateList in a multi-column dropdown, backed by a two-column DataTable of
 * postal code and name. FillBindingObject rebuilds the table at construction and again whenever
 * one of the three include flags changes. Closing the dropdown copies the chosen postal code and
 * its looked-up name into read-only fields, and typing a letter opens the dropdown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.States;

namespace TelveTro.Common.Controls.SmartControls.Combo {
  public class SmartComboStateMultiColumn : SmartComboBase {
    /// <summary>
    /// Created once, then reused: each FillBindingObject run clears its rows and columns before
    /// refilling it.
    /// </summary>
    private DataTable BindingSource;
    private string selectedPostalCode;
    private string selectedStateName;
    private bool includeCanadianProvinces = true;
    private bool includeUSTerritories = true;
    private bool includeRegions = false;

    [Browsable( false )]
    public string SelectedPostalCode {
      get { return selectedPostalCode; }
    }

    [Browsable( false )]
    public string SelectedStateName {
      get { return selectedStateName; }
    }

    [Category( "States" )]
    [Description( "Indicates whether Canadian provinces will be included in the dropdown." )]
    [DefaultValue( true )]
    public bool IncludeCanadianProvinces {
      get { return includeCanadianProvinces; }
      // Each setter rebuilds the whole list at once, so setting all three flags in turn rebuilds
      // it three times.
      set { includeCanadianProvinces = value; FillBindingObject(); }
    }

    [Category( "States" )]
    [Description( "Indicates whether US territories will be included in the dropdown." )]
    [DefaultValue( true )]
    public bool IncludeUSTerritories {
      get { return includeUSTerritories; }
      set { includeUSTerritories = value; FillBindingObject(); }
    }

    [Category( "States" )]
    [Description( "Indicates whether regions will be included in the dropdown." )]
    [DefaultValue( false )]
    public bool IncludeRegions {
      get { return includeRegions; }
      set { includeRegions = value; FillBindingObject(); }
    }
    public SmartComboStateMultiColumn( System.ComponentModel.IContainer container ) {
      this.FillBindingObject();
      container.Add( this );
      this.InitializeComponent();
    }
    public SmartComboStateMultiColumn( System.ComponentModel.IContainer container, bool useCanadianProvinces, bool useUSTerritories, bool useRegions ) {
      includeCanadianProvinces = useCanadianProvinces;
      includeUSTerritories = useUSTerritories;
      includeRegions = useRegions;
      this.FillBindingObject();
      container.Add( this );
      this.InitializeComponent();
    }

    public SmartComboStateMultiColumn() {
      this.FillBindingObject();
      this.InitializeComponent();
    }

    private void InitializeComponent() {
      ( (System.ComponentModel.ISupportInitialize)( this ) ).BeginInit();
      this.AfterCloseUp += new System.EventHandler( this.SmartComboStateMultiColumn_AfterCloseUp );
      this.KeyDown += new KeyEventHandler( this.SmartComboStateMultiColumn_KeyDown );
      ( (System.ComponentModel.ISupportInitialize)( this ) ).EndInit();
    }

    void FillBindingObject() {
      // When this environment check is true, the table is neither built nor bound, and DataSource
      // is left untouched.
      if( TelveTro.Common.ZenlelixEnvironment.InVisualStudio ) {
        return;
      }
      if( BindingSource == null ) {
        BindingSource = new DataTable { Locale = System.Globalization.CultureInfo.InvariantCulture };
      }
      BindingSource.Rows.Clear();
      BindingSource.Columns.Clear();
      foreach( string columnName in new[] { "Postal Code", "Name" } ) {
        // The columns are added without names, so DataTable gives them default names such as
        // Column1, and only the Caption carries the label.
        BindingSource.Columns.Add( new DataColumn() );
        BindingSource.Columns[BindingSource.Columns.Count - 1].Caption = columnName;
      }
      State[] states = new StateList( includeCanadianProvinces, includeUSTerritories, includeRegions ).GetStateList( includeCanadianProvinces, includeUSTerritories, includeRegions );
      try {
        foreach( State state in states ) {
          BindingSource.Rows.Add( state.PostalCode, state.Name );
        }
      } catch( System.Exception ) {

      }
      // Display and value both use the first column, so the box shows and returns the postal code,
      // not the name.
      this.DisplayMember = BindingSource.Columns[0].ColumnName;
      this.ValueMember = BindingSource.Columns[0].ColumnName;
      this.DataSource = BindingSource;
    }

    void SmartComboStateMultiColumn_AfterCloseUp( object sender, EventArgs e ) {
      // Value is read as a string, so any non-string value leaves SelectedPostalCode null before
      // the name lookup.
      selectedPostalCode = this.Value as string;
      selectedStateName = new StateList( includeCanadianProvinces, includeUSTerritories, includeRegions ).GetStateNameFromPostalCode( selectedPostalCode );
      this.Text = selectedPostalCode;
    }

    void SmartComboStateMultiColumn_KeyDown( object sender, KeyEventArgs e ) {
      // Only the letter keys A through Z open the list, and the delegate checks IsDroppedDown
      // again so that a list already open is not toggled shut.
      if( e.KeyCode <= Keys.Z && e.KeyCode >= Keys.A ) {
        this.SafeBeginInvoke( new Action( () => {
          if( !this.IsDroppedDown ) {
            this.ToggleDropdown();
          }
        } ) );
      }
    }
  }
}
