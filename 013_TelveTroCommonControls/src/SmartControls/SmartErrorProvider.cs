/*
 * Extends the WinForms ErrorProvider so that a SmartGridBase grid shows the error that its bound
 * IDataErrorInfo source reports for the grid's data member. The error source and property name for
 * a grid are found on first request and cached in _knownGrids. UpdateBinding then re-reads the
 * error for every cached grid after the base refresh. GetError hands other controls to the base
 * provider, and GetGridRowIndexInError scans rows for IModel items that report errors.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Models;

namespace TelveTro.Common.Controls.SmartControls {
    public class SmartErrorProvider : ErrorProvider {
        /// <summary>
        /// Holds only grids whose discovery succeeded; nothing here removes entries, so a grid
        /// keeps its cached source after its binding changes.
        /// </summary>
        private readonly Dictionary<SmartGridBase, GridErrorInfo> _knownGrids = new Dictionary<SmartGridBase, GridErrorInfo>();

        public SmartErrorProvider() {

            InitializeComponent();
        }

        public SmartErrorProvider( IContainer container ) {

            container.Add( this );
            InitializeComponent();
        }

        private IContainer components;

        private class GridErrorInfo {

            public IDataErrorInfo IDataErrorInfo { get; set; }
            public string PropertyName { get; set; }
        }

        protected override void Dispose( bool disposing ) {

            if( disposing && components != null ) {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        public string GetError( Control control ) {

            SmartGridBase grid = control as SmartGridBase;

            if( grid == null ) {
                return base.GetError( control );
            }

            return SetPossibleGridLevelError( grid );
        }

        public new void UpdateBinding() {

            base.UpdateBinding();

            // Loop on known grids and see if their data property name shows up in the errors collection.
            // We do this because UpdateBinding is triggered when the bound object in the grid is referential.
            // and therefore has a property change event. If this is done inside a begin/end update when we
            // update the row, we do not get any events at all for this, which results in the error provider
            // no re-evaluating any errors for the object.
            foreach( KeyValuePair<SmartGridBase, GridErrorInfo> knownGrid in _knownGrids ) {
 
                // The error is cleared before it is set again from the current value for the
                // grid's data member, and the grid is redrawn.
                SetError( knownGrid.Key, string.Empty );

                string error = knownGrid.Value.IDataErrorInfo[ knownGrid.Value.PropertyName ];

                SetError( knownGrid.Key, error );

                knownGrid.Key.Refresh();
            }
        }

        public string SetPossibleGridLevelError( SmartGridBase smartGrid ) {

            SetError( smartGrid, string.Empty );

            bool refreshGrid = false;

            GridErrorInfo gridErrorInfo;

            // A missing or null cache entry triggers discovery, and the grid is refreshed only
            // when the entry was newly found.
            if( !_knownGrids.TryGetValue( smartGrid, out gridErrorInfo ) || gridErrorInfo == null ) {

                gridErrorInfo = DiscoverGridsErrorInfo( smartGrid );

                refreshGrid = true;
            }

            // Returned when there is no IDataErrorInfo source or no data member; the grid's error
            // stays cleared.
            if( gridErrorInfo == null ) {

                return string.Empty;
            }

            string gridDataProperty = gridErrorInfo.PropertyName;
            string errorText = gridErrorInfo.IDataErrorInfo[ gridDataProperty ];

            // Null or empty text leaves the error cleared by the first SetError, and that same
            // text is returned to the caller.
            if( !string.IsNullOrEmpty( errorText ) ) {

                SetError( smartGrid, errorText );
            }

            if( refreshGrid ) {
                smartGrid.Refresh();
            }

            return errorText;
        }

        /// <summary>
        /// Returns the ListIndex of the first row whose list object is an IModel reporting errors,
        /// or null when the grid is null or no row qualifies.
        /// </summary>
        public int? GetGridRowIndexInError( SmartGridBase smartGrid ) {

            if( smartGrid == null ) {
                return null;
            }

            foreach( Infragistics.Win.UltraWinGrid.UltraGridRow row in smartGrid.Rows ) {

                if( GetModelErrorsFromObject( row.ListObject ) ) {

                    return row.ListIndex;
                }
            }

            return null;
        }

        /// <summary>
        /// Example: the grid's DataSource is BindingSource A, whose DataSource is BindingSource B
        /// over an IDataErrorInfo object. A is not IDataErrorInfo, so bindingSource becomes B and
        /// the error source is B.DataSource. The data member comes from the grid, or else from A,
        /// never from B. Deeper nesting is not searched.
        /// </summary>
        private GridErrorInfo DiscoverGridsErrorInfo( SmartGridBase smartGrid ) {

            string dataMember = smartGrid.DataMember;

            BindingSource bindingSource = smartGrid.DataSource as BindingSource;

            IDataErrorInfo errorInfo = smartGrid.DataSource as IDataErrorInfo;

            if( errorInfo == null && bindingSource != null ) {

                errorInfo = bindingSource.DataSource as IDataErrorInfo;

                if( string.IsNullOrEmpty( dataMember ) ) {

                    dataMember = bindingSource.DataMember;
                }

                bindingSource = bindingSource.DataSource as BindingSource;

                if( errorInfo == null && bindingSource != null ) {

                    errorInfo = bindingSource.DataSource as IDataErrorInfo;
                }
            }

            if( errorInfo != null && !string.IsNullOrEmpty( dataMember ) ) {

                GridErrorInfo gridErrorInfo = new GridErrorInfo{ IDataErrorInfo = errorInfo, PropertyName = dataMember };

                _knownGrids[ smartGrid ] = gridErrorInfo;

                return gridErrorInfo;
            }

            return null;
        }

        /// <summary>
        /// Items that are not IModel, including null, count as free of errors.
        /// </summary>
        private static bool GetModelErrorsFromObject( object item ) {

            IModel model = item as IModel;

            if( model == null ) {
                return false;
            }

            return model.HasErrors();
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
