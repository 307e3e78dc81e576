/*
 * Provides the setup grid for tracking descriptions by giving a TrackingDescriptionSetupFacade to
 * the shared grouping setup base, and blocks edit and delete of the selected row when the facade
 * refuses. Both guards read the row through CurrentGroupDataRowView and ask the facade. On refusal
 * they show the row's RowError, translated through the glossary, in an information box titled with
 * the product name. Otherwise they defer to the base behaviour.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.Setup
{
    public class TrackingDescriptionSetupControl : GroupingSetupControl
    {
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base release
        /// the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion Windows Form Designer generated code

        public TrackingDescriptionSetupControl() : base(new TrackingDescriptionSetupFacade())
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }



        #region Event Handlers

        /// <summary>
        /// Returning false cancels the edit; the base edit runs only when the facade's CanEdit
        /// accepts the current row.
        /// </summary>
        protected override bool OnEdit()
        {
            if (!_groupingSetupFacade.CanEdit(CurrentGroupDataRowView.Row))
            {
                // The message text is the row's RowError, so whatever error is set on that row is
                // what the user sees as the reason.
                MessageBox.Show(FindForm(),
                                GlossaryTerms.Instance.Translate(CurrentGroupDataRowView.Row.RowError),
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else
            {
                return base.OnEdit();
            }
        }

        /// <summary>
        /// Same guard as OnEdit but for deletion: a false result stops the delete before the base
        /// handler sees it.
        /// </summary>
        protected override bool OnBeforeDelete()
        {
            if (!_groupingSetupFacade.CanDelete(CurrentGroupDataRowView.Row))
            {
                MessageBox.Show(FindForm(),
                                GlossaryTerms.Instance.Translate(CurrentGroupDataRowView.Row.RowError),
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else
            {
                return base.OnBeforeDelete();
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// Casts the binding manager's current item, so the bound list must yield DataRowView
        /// items; any other item type throws InvalidCastException.
        /// </summary>
        protected DataRowView CurrentGroupDataRowView
        {
            get { return (DataRowView)_itemBindingManager.Current; }
        }
    }
}
