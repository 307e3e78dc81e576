/*
 * Dialog that holds a single EditMultipleClientsScreen filling its client area. It exposes the
 * screen, forwards CurrentAction to it, and takes its caption from the screen's Text during
 * translation.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;


namespace TelveTro.Practice.Presentation.Setup {
    [NoZenlelixHelp("Handled by screen")]
    [RememberSizeAndLocation]
    public partial class EditMultipleClientsForm : JalsaLiaForm {
        private EditMultipleClientsScreen _editMultipleClientsScreen;
                        
        public EditMultipleClientsForm() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public EditMultipleClientsScreen EditMultipleClientsScreen {
            get {
                return this._editMultipleClientsScreen;
            }
        }

        public EditMultipleClientsScreen.Actions CurrentAction {
            get { return this._editMultipleClientsScreen.CurrentAction; }
            set { this._editMultipleClientsScreen.CurrentAction = value; }
        }

        /// <summary>
        /// Performs the translation.
        /// </summary>
        public override void PerformTranslation() {

            // The caption is copied before base translation runs, so the window title follows
            // whatever text the screen holds at that point.
            this.Text = this._editMultipleClientsScreen.Text;

            base.PerformTranslation();

        }
    }
}
