/*
 * Reuses the GoFileRoom log-on dialog for DraleRen, puts a branded title in place at translation
 * time, and keys saved form settings by whether the remember checkbox is shown.
 */
using System.Windows.Forms;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Common;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    ///     Allows a user to customize the login information used (if at all) to log into DraleRen.
    /// </summary>
    public class DraleRenLogOnForm : GoFileRoomLogOnForm
    {
        public DraleRenLogOnForm()
        {
            InitializeComponent();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = StringFormatter.Format(Resources.Strings.GoFileRoomLogOnForm_Title, BrandManager.GetString("DraleRen", Formatter.CurrentUICulture));
        }

        /// <summary>
        /// Yields DraleRenLogOnFormWithCheckbox or DraleRenLogOnFormWithoutCheckbox, so each layout
        /// keeps its own saved settings.
        /// </summary>
        public string FormSettingsKey => typeof (DraleRenLogOnForm).Name + (RememberInformationVisible ? "WithCheckbox" : "WithoutCheckbox");

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(325, 141);
            this.Name = "DraleRenLogOnForm";
            this.RememberInformationVisible = true;
            this.Text = "DraleRen Login Information";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
