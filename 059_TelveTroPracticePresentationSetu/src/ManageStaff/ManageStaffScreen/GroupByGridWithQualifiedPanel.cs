using System;
using System.Linq;
using System.ComponentModel;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using System.Windows.Forms;

using TelveTro.Common.Glossary;

using TelveTro.Common.Controls.Grid;

using TelveTro.Practice.Images;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using Infragistics.Win.Misc;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// A user control that is a grid with a "not qualified" notice panel at the top. The panel is visible based
    /// on the bound GroupByWeekStaffModel.IsQualified property.
    /// </summary>
    public partial class GroupByGridWithQualifiedPanel : UserControl, ITranslator
    {
        /// <summary>
        /// The tile this control sits in; its settings and its Tag are read here, so it must be set
        /// before use.
        /// </summary>
        private readonly UltraTile _tile;

        /// <summary>
        /// Instantiates a GroupByGridWithQualifiedPanel.
        /// </summary>
        public GroupByGridWithQualifiedPanel(UltraTile tile)
        {
            _tile = tile;
            InitializeComponent();
        }

        /// <summary>
        /// The grid.
        /// </summary>
        public CommonAccessGrid Grid { get { return _grid; } }

        /// <summary>
        /// Set the data source to all the child grids need to display the data.
        /// </summary>
        /// <param name="newList"></param>
        [CanBeNull]
        public void SetDataSource(BindingList<GroupByWeekStaffModel> newList)
        {
            // Only the first item of the old list carries the handler, so only that one is
            // unhooked; a list emptied since binding keeps the handler on its former first item.
            var oldList = _grid.DataSource as BindingList<GroupByWeekStaffModel>;
            if (oldList != null && oldList.Count > 0)
            {
                oldList[0].PropertyChanged -= model_PropertyChanged;
            }

            // Bind the new list before hooking, so Model already returns its first item when the
            // handler fires.
            _grid.DataSource = newList;

            if (newList != null && newList.Count > 0)
            {
                var model = newList[0];

                // The qualified/not qualified property on the model will be the same for all items in the list, so we need to
                // listen to it for change on only one item. Handling the PropertyChanged on multiple items would result in the
                // property being changed more than once which would cause the panel animation to switch back and forth if the
                // item got removed from the drop-down list and then added as a member.
                _tile.Settings.ShowCloseButton = model.IsQualified ? DefaultableBoolean.False : DefaultableBoolean.True;
                // One handler on the first item only, since IsQualified is the same across the
                // list; hooking every item would flip the panel several times per change.
                model.PropertyChanged += model_PropertyChanged;
            }
        }

        /// <summary>
        /// First item of the bound list, or null when the list is null, empty or of another type.
        /// </summary>
        [CanBeNull]
        internal GroupByWeekStaffModel Model
        {
            get
            {
                var newList = _grid.DataSource as BindingList<GroupByWeekStaffModel>;
                if (newList != null && newList.Count > 0)
                {
                    return newList[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Only IsQualified changes move the panel; the flag is read from Model rather than the
        /// sender, so it always follows the current first item.
        /// </summary>
        private void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsQualified" && Model != null)
            {
                _notQualifiedPanel.Visible = !Model.IsQualified;
            }
        }

        /// <summary>
        /// The text on the panel.
        /// </summary>
        public string PanelText
        {
            get
            {
                return _notQualifiedPanel.Text;
            }
            set
            {
                _notQualifiedPanel.Text = value;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Load" /> event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The icon is loaded on Load, not in the designer code, so it is set once the control
            // is first shown.
            _notQualifiedPictureBox.Image = Loader.LoadImage("Information");;
        }

        /// <summary>
        /// The visibility of the panel.
        /// </summary>
        public bool PanelVisible
        {
            get
            {
                return _notQualifiedPanel.Visible;
            }
            set
            {
                _notQualifiedPanel.Visible = value;
            }
        }

        /// <summary>
        /// The UltraTile that this control is bound to.
        /// </summary>
        public UltraTile Tile { get; set; }

        /// <summary>
        /// Perform translations.
        /// </summary>
        public void PerformTranslation()
        {
            // The tile's controller is translated along with the label; a tile whose Tag is not a
            // GroupByWeekGridController translates only the label.
            _notQualifiedLabel.Text = Strings.ManageStaff_AssignmentsTab_GroupByWeekGrid_NotQualifiedLabelText;
            var controller = _tile.Tag as GroupByWeekGridController;
            if (controller != null)
            {
                controller.PerformTranslation();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
