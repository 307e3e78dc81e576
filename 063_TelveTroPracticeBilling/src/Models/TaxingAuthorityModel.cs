/*
 * Wraps rows of the tax area taxing authority link table and of the taxing authority table as
 * typed models over ModelBase. Each column is read and written through the base typed get and set
 * helpers. A model is built from a DataRow, from the first row of a named table in a DataSet, or
 * with no row. The link model also exposes its related taxing authorities as a child model
 * collection. It drops its stored copy of that collection whenever its row or its taxing authority
 * key changes.
 */
using System;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice;
using System.Data;



namespace TelveTro.Practice.Billing.Models {
    /// <summary>
    /// Class that allows access to data in a TaxAreaTaxingAuthority's DataRow
    /// </summary>
    public class TaxAreaTaxingAuthorityModel : ModelBase {

        ModelCollection<TaxingAuthorityModel> _taxingAuthorityModels;
                
        /// <summary>
        /// Constructor.
        /// </summary>        
        public TaxAreaTaxingAuthorityModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            // A null row is refused with ArgumentException. The DataSet constructor, by contrast,
            // can leave the model with no row.
            if ( dr == null ) {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }
            base.DataSourceRow = dr;
        }

        /// <summary>
        /// Constructor.
        /// </summary>        
        public TaxAreaTaxingAuthorityModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null) {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }
            // Uses only the first row of the table. When the table is missing or empty, the model
            // is built with no data row.
            if ( ds != null && ds.Tables.Contains("Tax_Area_Taxing_Authority") && ds.Tables["Tax_Area_Taxing_Authority"].Rows.Count > 0 ) {
                base.DataSourceRow = ds.Tables["Tax_Area_Taxing_Authority"].Rows[0];
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>        
        public TaxAreaTaxingAuthorityModel()
        {
        }
       
        /// <summary>
        /// Returns the collection of TaxingAuthorityModel objects.
        /// </summary>
        public ModelCollection<TaxingAuthorityModel> TaxingAuthorities {
            // Calls CreateNewModelCollection on every read with the named child relation and
            // overwrites the stored field. The field therefore never short-circuits a read.
            get {
                _taxingAuthorityModels = base.CreateNewModelCollection<TaxingAuthorityModel>("Tax_Area_Taxing_Authority_Taxing_Authority", false, true);
                return _taxingAuthorityModels;
            }           
        }

        /// <summary>
        /// Gets or sets the underlying data row.
        /// </summary>
        public override DataRow DataSourceRow {
            get {
                return base.DataSourceRow;
            }
            // Clears the stored collection before switching rows, so nothing built for the old row
            // is kept.
            set {
                _taxingAuthorityModels = null;
                base.DataSourceRow = value;
            }
        }

        /// <summary>
        /// Returns the TaxAreaTaxingAuthorityKey  column value.
        /// </summary>
        public int TaxAreaTaxingAuthorityKEY {
            get {
                return base.GetValue_Int("tax_area_taxing_authority_KEY");
            }
            set {
                base.SetValue_Int("tax_area_taxing_authority_KEY", value);
            }
        }

        /// <summary>
        /// Returns the TaxAreaKey column value.
        /// </summary>
        public int TaxAreaKEY {
            get {
                return base.GetValue_Int("tax_area_KEY");
            }
            set {
                base.SetValue_Int("tax_area_KEY", value);
            }
        }

        /// <summary>
        /// Returns the TaxingAuthorityKey column value.
        /// </summary>
        public int TaxingAuthorityKEY {
            get {
                return base.GetValue_Int("taxing_authority_KEY");
            }
            // Setting the key that links to the taxing authority also discards the stored
            // collection built from this row.
            set {
                base.SetValue_Int("taxing_authority_KEY", value);
                _taxingAuthorityModels = null;
            }
        }
    }

    /// <summary>
    /// Class that allows access to data in a TaxingAuthority's DataRow
    /// </summary>
    public class TaxingAuthorityModel : ModelBase {


        /// <summary>
        /// Constructor.
        /// </summary>        
        public TaxingAuthorityModel(DataRow dr, ICommonDataService dataService)
            : base(dataService) {
            // Follows the same null rule as the link model, and the row is assigned through the
            // DataSourceRow property.
            if (dr == null) {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }
            this.DataSourceRow = dr;
        }

        /// <summary>
        /// Constructor.
        /// </summary>        
        public TaxingAuthorityModel(DataSet ds, ICommonDataService dataService)
            : base(dataService) {
            if (ds == null) {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }
            // Picks the first Taxing_Authority row if there is one; otherwise no row is set.
            if (ds != null && ds.Tables.Contains("Taxing_Authority") && ds.Tables["Taxing_Authority"].Rows.Count > 0) {
                this.DataSourceRow = ds.Tables["Taxing_Authority"].Rows[0];
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>        
        public TaxingAuthorityModel()
        {
        }

        /// <summary>
        /// Returns the TaxingAuthorityKey  column value.
        /// </summary>
        public int TaxingAuthorityKEY {
            get {
                return base.GetValue_Int("taxing_authority_KEY");
            }
            set {
                base.SetValue_Int("taxing_authority_KEY", value);
            }
        }

        /// <summary>
        /// Returns the Rate column value.
        /// </summary>
        public decimal Rate {
            get {
                return base.GetValue_Decimal("rate");
            }
            set {
                base.SetValue_Decimal("rate", value);
            }
        }

        /// <summary>
        /// Returns the TaxingAuthorityType column value.
        /// </summary>
        public TaxingAuthorityType TaxingAuthorityType {
            // Reads the type key column as the TaxingAuthorityType enum, passing NotApplicable as
            // the fallback value.
            get {
                return base.GetValue_Enum<TaxingAuthorityType>("taxing_authority_type_KEY", TelveTro.PracticeSchema.Enumerations.TaxingAuthorityType.NotApplicable);
            }
            set {
                base.SetValue_Enum<TaxingAuthorityType>("taxing_authority_type_KEY", value);
            }
        }
    }
}
