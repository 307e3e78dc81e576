using System.Collections.Generic;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// UserControl class that derives from SearchUltraTextEditor that provides the required initialization
    /// information for the dependent control while restricting the access to the system model entity from
    /// the consuming user interface elements.
    /// </summary>
    public class ReferralSourceSearchTextBox : SearchUltraTextEditor
    {
        /// <summary>
        /// Gets or sets the delegate used to create the on-the-fly screen
        /// </summary>
        public static CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }


        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReferralSourceSearchTextBox()
        {
            DropDownSearchFilterIntializer initializer = new DropDownSearchFilterIntializer();
            initializer.Entity = ReferralSourceEntity.Instance;
            // The key column is flagged as the key value; only the description column gets a
            // visible label.
            initializer.Columns = new List<GridColumnDescriptor>(new[]
            {
                new GridColumnDescriptor(ReferralSourceEntity.ReferralSourceKey)
                {
                    IsKeyValue = true
                },
                new GridColumnDescriptor(ReferralSourceEntity.Description)
                    {
                        Label = ControlStrings.ReferralSourceSearchTextBox_DescriptionColumn
                    }
            });
            InitializerInformation = initializer;

            //Configure Auto Completion
            SearchTextParent.AutoCompleter = new ReferralSourceAutoCompleter();

            //Configure Searching Logic
            SearchTextParent.TableName = "Referral_Source";
            // The key and description members must match the entity columns so a chosen row
            // resolves to a key while the description is displayed.
            SearchTextParent.ChildKeyMember = ReferralSourceEntity.ReferralSourceKey;
            SearchTextParent.ChildDescriptionMember = ReferralSourceEntity.Description;
            SearchTextParent.UseDescriptionForDisplayMember = true;

            //Configure On the Fly Logic
            OnTheFlyStrings = new ReferralSourceOnTheFlyStrings();

            //No on-the-fly screen is created from this control
            CreateScreenDelegate = null;

            // Runs after every setting above so initialization sees the finished configuration.
            FinishConstructorInitialization();

            //Clear the system filter
            RebuildSystemFilter();
        }

        private void RebuildSystemFilter()
        {
            // A null system filter means the search lists every referral source.
            SystemFilter = null;
        }
    }
}
