/*
 * Shows one tile per StaffTileModel in a bound list, each hosting an assignments grid for that
 * staff member. Setting DataSource rebuilds all tiles and subscribes to ListChanged, after which a
 * Reset rebuilds the tiles and an added item appends one tile. Tile state changes swap the grid's
 * personalization key between large and normal layouts and copy the state back to the model. A
 * creation filter catches presses on a tile's close button and, once the current callback has
 * returned, removes the tile, deselects its staff and, for assignment grids, drops the model from
 * its parent list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// View must be set before DataSource, since AddTile reads View and its MenuManager for every
    /// tile.
    /// </summary>
    internal class UltraTilePanelWithCustomBinding : UltraTilePanel
    {
        //These constants use the view name to get grid p13n settings... Changing them will cause existing people with grid customizations to lose them
        private const string _largeTileGridSettingsKey = "ManageStaff.Assignments.LargeTilePanelGrids";
        private const string _normalTileGridSettingsKey = "ManageStaff.Assignments.TilePanelGrids";

        private BindingList<StaffTileModel> _dataSource;
        private IContainer components;
        /// <summary>
        /// Bound to true only for the span of each Tiles.Clear call in this class.
        /// </summary>
        private DynamicallyBindable<bool> _clearingTiles = new DynamicallyBindable<bool>();

        public UltraTilePanelWithCustomBinding()
        {
            InitializeComponent();

            // The filter is what turns close-button presses into tile and model removal.
            CreationFilter = new ButtonCreationFilter();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public AssignmentsView View { get; set; }

        /// <summary>
        /// Assigning the same list is a no-op. Otherwise the old list is unhooked and its tiles
        /// cleared, then one tile is created per item of the new list in index order; assigning
        /// null leaves the panel empty.
        /// </summary>
        public BindingList<StaffTileModel> DataSource
        {
            get
            {
                return _dataSource;
            }

            set
            {
                if (_dataSource == value)
                {
                    return;
                }

                if (_dataSource != null)
                {
                    _dataSource.ListChanged -= value_ListChanged;

                    using (_clearingTiles.BoundTo(true))
                    {
                        Tiles.Clear();
                    }
                }

                _dataSource = value;

                if (value != null)
                {
                    _dataSource.ListChanged += value_ListChanged;

                    for (int index = 0; index < value.Count; index++)
                    {
                        AddTile(value[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Only Reset and ItemAdded change the tiles; removals, moves and item changes leave the
        /// existing tiles as they are.
        /// </summary>
        private void value_ListChanged(object sender, ListChangedEventArgs e)
        {
            // A Reset clears the tiles and re-adds them from the list.
            if (e.ListChangedType == ListChangedType.Reset)
            {
                using (_clearingTiles.BoundTo(true))
                {
                    Tiles.Clear();
                }

                for (int index = 0; index < _dataSource.Count; index++)
                {
                    AddTile(_dataSource[index]);
                }
            }

            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // The tile is added through Tiles.Add even when NewIndex is not the last position
                // in the list.
                AddTile(_dataSource[e.NewIndex]);
            }
        }

        /// <summary>
        /// Every tile whose staff key is in staffKeys has its grid settings switched before its
        /// state changes; tile_StateChanged also switches them and updates the model if the tile
        /// raises StateChanged.
        /// </summary>
        internal void SetTileState(IEnumerable<int> staffKeys, TileState state)
        {
            foreach (UltraTile tile in Tiles)
            {
                var gridControl = (AssignmentsGridWithResultLimitPanelControl)tile.Control;
                if (staffKeys.Contains(gridControl.StaffTileModel.StaffKey))
                {
                    UpdateGridSettings(gridControl, state);
                    tile.SetState(state, false);
                }
            }
        }

        /// <summary>
        /// Builds a tile with the model's description as caption, a header color chosen by staff
        /// key from the parent's TileColorManager, and an assignments grid bound to the model.
        /// </summary>
        private void AddTile(StaffTileModel model)
        {
            var tile = new UltraTile();            

            AssignmentsView.SetPanelCaption(tile, model.Description);

            tile.Settings.HeaderAppearance.BackColor = model.Parent.TileColorManager.GetColor(model.StaffKey);

            var control = new AssignmentsGridWithResultLimitPanelControl
                {
                    StaffTileModel = model,
                    View = View,
                    ContextMenuStrip = View.MenuManager.ContextMenuStrip
                };

            tile.Control = control;

            // Only tiles for staff who are not qualified show a close button.
            tile.Settings.ShowCloseButton = model.IsQualifiedStaff ? DefaultableBoolean.False : DefaultableBoolean.True;

            Tiles.Add(tile);

            // The handler is attached after the tile joins the panel.
            tile.StateChanged += tile_StateChanged;

            // Translation runs on the new control and its children, since it is created after the
            // screen's own translation pass.
            ApplicationScreenBase.PerformTranslationOnThisAndChildControls(control);
        }

        /// <summary>
        /// Keeps the model's StaffTileModelState equal to the tile state so the model reflects what
        /// the user chose.
        /// </summary>
        private void tile_StateChanged(object sender, TileStateChangedEventArgs e)
        {
            var gridControl = (AssignmentsGridWithResultLimitPanelControl)e.Tile.Control;
            var tileState = e.Tile.State;

            UpdateGridSettings(gridControl, tileState);
            gridControl.StaffTileModel.StaffTileModelState = tileState;
        }

        /// <summary>
        /// Large tiles use the large layout key; every other state shares the normal key, so
        /// minimized and normal tiles keep one customization.
        /// </summary>
        private static void UpdateGridSettings(AssignmentsGridWithResultLimitPanelControl gridControl, TileState tileState)
        {
            gridControl.GridSettingsKey = tileState == TileState.Large ? _largeTileGridSettingsKey : _normalTileGridSettingsKey;

            // refresh the grid so that the customizations associated with the new setting key will be applied.
            object dataSource = gridControl.Grid.DataSource;
            // Setting the grid's data source to null and back forces it to reload and apply the
            // layout stored under the new key.
            gridControl.Grid.DataSource = null;
            gridControl.Grid.DataSource = dataSource;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();            
        }

        /// <summary>
        /// Acts only after child elements are created, and only for a pressed Close button in a
        /// tile header; every other element passes through untouched.
        /// </summary>
        private class ButtonCreationFilter : IUIElementCreationFilter
        {
            public void AfterCreateChildElements(UIElement parent)
            {
                var buttonUIElement = parent as TileHeaderButtonUIElement;
                if (buttonUIElement == null)
                {
                    return;
                }

                if (buttonUIElement.HeaderButtonType != TileHeaderButtonType.Close)
                {
                    return;
                }

                if (!buttonUIElement.IsPressed)
                {
                    return;
                }

                //Here we handle the UltraTile close event. We must do it this way so we have the correct index of the tile
                //that we want to close. Infragistics frowns on using TileClosing because it is hard to get the index of the 
                //tile that is closing. I've chosen to go with destroying the current tile and rebuilding the tile panel.
                //There are probably better ways but they all seem to have their drawbacks. Use this at your peril. Use .BeginInvoke
                //because moving to the next tile is undefined while inside this callback. 
                var tile = (UltraTile)parent.Control;
                // The removal is queued on the tile's UI thread, so it runs after this
                // element-creation callback has returned.
                tile.BeginInvoke((Action)(() =>
                {
                    var gridPanelControl = tile.Control as AssignmentsGridWithResultLimitPanelControl;
                    if (gridPanelControl != null)
                    {
                        var model = gridPanelControl.StaffTileModel;
                        // Removing the model raises ItemDeleted, which value_ListChanged ignores,
                        // so the tile is removed explicitly below.
                        model.Parent.StaffModels.Remove(model);
                        ((UltraTilePanelWithCustomBinding) tile.Owner).View.DeselectStaff(model.StaffKey);
                        tile.Owner.Tiles.Remove(tile);
                    }

                    // Tiles hosting this other grid type hold no entry in StaffModels, so only the
                    // staff is deselected and the tile removed.
                    var gridControl = tile.Control as GroupByGridWithQualifiedPanel;
                    if (gridControl != null && gridControl.Model != null)
                    {
                        ((UltraTilePanelWithCustomBinding)tile.Owner).View.DeselectStaff(gridControl.Model.StaffKey);
                        tile.Owner.Tiles.Remove(tile);
                    }
                }));
            }

            public bool BeforeCreateChildElements(UIElement parent)
            {
                // Returning false leaves default child element creation in place; the filter only
                // inspects the result afterwards.
                return false;
            }
        }
    }
}
