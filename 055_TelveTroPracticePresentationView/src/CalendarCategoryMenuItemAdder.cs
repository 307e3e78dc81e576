using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// This class adds Calendar Category menu items to a context menu strip. These menu items are to be added to a menu strip
    /// for a Schedule Entry (or Schedule Item, or Project) appointment on a Calendar Control. This functionality
    /// max the ScheduleEntry available for setting its calendar category from the right-click (or other appropriate key combination) menu while using a calendar.
    /// </summary>
    public class CalendarCategoryMenuItemAdder
    {
        private readonly Control _parent;
        private readonly ContextMenuStrip _contextMenuStrip;
        private readonly IDataService _dataService;
        private readonly Dictionary<int, Bitmap> _imageMap = new Dictionary<int, Bitmap>();
        private DataTable _categoriesTable;

        private const int NumberOfCategoriesMenuItemsOnParentMenu = 10;

        public CalendarCategoryMenuItemAdder(Control parent, ContextMenuStrip contextMenuStrip, IDataService dataService)
        {
            _parent = parent;
            _contextMenuStrip = contextMenuStrip;
            _dataService = dataService;
        }

        [NotNull]
        private DataTable CalendarCategories
        {
            get
            {
                // Categories are loaded once per instance and cached, so categories added later
                // appear only in a new adder.
                if (_categoriesTable == null)
                {
                    var query = Entities.CalendarCategory.DropAllBut(
                        Fields.CalendarCategoryKey,
                        Fields.Description,
                        Fields.Color);

                    DataTable categoriesTable = _dataService.QueryTable(
                       "Calendar_Category", query, new[] { Expression.Ascending(Fields.Description) });

                    // Merging into the typed empty data set gives the rows its schema, including
                    // the key used by Rows.Find.
                    var emptyDataSet = CalendarCategoryEntity.Instance.GetEmpty();
                    emptyDataSet.Merge(categoriesTable);

                    _categoriesTable = emptyDataSet.Tables["Calendar_Category"];
                }
                return _categoriesTable;
            }
        }

        
        /// <summary>
        /// Returns a solid block of the given Win32 color the size of the template image, or null
        /// when the template cannot be loaded. Results are cached by color, and the cache is never
        /// cleared.
        /// </summary>
        [CanBeNull]
        private Bitmap GetBitmapWithMatchingColor(int win32ColorValue)
        {
            // reusing the bitmaps given the expected low complexities in a practice database
            // helps prevent mass creation from hitting the garbage collection code too highly

            Bitmap bitmap;
            if (_imageMap.TryGetValue(win32ColorValue, out bitmap))
            {
                return bitmap;
            }

            const string defaultAppointmentsImage = "ActionsAddEmail";
            var templateImage = Loader.LoadImage(defaultAppointmentsImage, ResourceLoader.ImageTypes.Default);
            if (templateImage != null)
            {
                var colorObject = ColorTranslator.FromWin32(win32ColorValue);
                var bitmapSourceImage = new Bitmap(templateImage);
                for (int imageWidth = 0; imageWidth < bitmapSourceImage.Width; imageWidth++)
                {
                    for (int imageHeight = 0; imageHeight < bitmapSourceImage.Height; imageHeight++)
                    {
                        // Every pixel is overwritten, so only the template's dimensions are kept.
                        bitmapSourceImage.SetPixel(imageWidth, imageHeight, colorObject);
                    }
                }
                _imageMap.Add(win32ColorValue, bitmapSourceImage);
                return bitmapSourceImage;
            }
            return null;
        }

        /// <summary>
        /// Add menu items for all the calendar categories to the LEAF contextual menu strip, as retrieved by the action group that is
        /// shown for the right-clicked appointment's owner. Assert that the appt is the correct type.
        /// </summary>
        /// <param name="appointment">appointment is not null and of type ScheduleItemAppointment.</param>
        public void AddMenuItems(object appointment)
        {
            // Assert the parameters and if criteria not met, just return because no extra menu items should be added
            // in these cases.
            var appt = appointment as ScheduleItemAppointment;
            int? ownerKey;
            // Nothing is added for a non-ScheduleItemAppointment, for one without a schedule
            // entry, or for an owner key that fails to parse. An owner key that parses to a value
            // is also skipped unless the user can edit that owner's calendar; one that parses to
            // null passes.
            if (appt == null ||
                appt.ScheduleEntryKey == null ||
                !(Formatter.TryParseInteger(appt.OwnerKey, CultureInfo.InvariantCulture, out ownerKey) && (!ownerKey.HasValue || CalendarSecurityHelper.CanEdit(ownerKey.Value))))
            {
                return;
            }

            var calendarCategories = this.CalendarCategories;

            if (calendarCategories.Rows.Count > 0) // only add calendar categories if we have some defined
            {
                // A separator is only added when there are existing items to separate the
                // categories from.
                if (_contextMenuStrip.Items.Count > 0) // menu strip items should not be empty
                {
                    _contextMenuStrip.Items.Add(new ToolStripSeparator());
                }


                ToolStripMenuItem moreCategoriesMenuItem = null;

                int counter = 0; // counter for how many category menu items we've created so far
                DataRow existingCategoryRow = null; // note whether the current category is also in the set so far

                if (appt.CalendarCategoryKey != null)
                {
                    // Rows.Find needs a primary key on the table, which the merge into the typed
                    // empty data set supplies.
                    existingCategoryRow = calendarCategories.Rows.Find(appt.CalendarCategoryKey.Value);
                }

                // Create a categoriesLeft IEnumerable containing just the existing category, if any, and all other known categories, in an order to show
                // the existing one first if the current appointment has one
                var categoriesLeft = (existingCategoryRow == null ? Enumerable.Empty<DataRow>() : new[] { existingCategoryRow })
                    .Concat(from x in calendarCategories.AsEnumerable()
                            where x.Field<int?>(Fields.CalendarCategoryKey.Name) != appt.CalendarCategoryKey
                            select x);

                // Allows one extra inline slot when the current category is listed first, so the
                // ten categories after it still show on the top menu. With ten other categories,
                // eleven items stay inline and the twelfth opens "More Categories".
                var maximumIndexForInlineMenuItems = NumberOfCategoriesMenuItemsOnParentMenu;
                if (existingCategoryRow != null)
                {
                    maximumIndexForInlineMenuItems++;
                }

                foreach (var categoryRow in categoriesLeft)
                {
                    // These values are captured per row so each click handler keeps its own key
                    // and color rather than the loop's last ones.
                    int? calendarCategoryKey = categoryRow.Field<int?>(CalendarCategoryEntity.CalendarCategoryKey);
                    int colorValue = categoryRow.Field<int>(CalendarCategoryEntity.Color);
                    int scheduleEntryKey = appt.ScheduleEntryKey.Value;
                    string categoryDescription = categoryRow[CalendarCategoryEntity.Description].ToString();
                    var menuItem = new ToolStripMenuItem(categoryDescription);

                    Bitmap bitmapSourceImage = GetBitmapWithMatchingColor(colorValue);
                    if (bitmapSourceImage != null)
                    {
                        menuItem.Image = bitmapSourceImage;
                    }

                    // Set the handler to update the value in the database when the new value is selected. Checking
                    // which index we're at to determine if we're going to show this item by default, or within a 'more items' sub-menu.
                    menuItem.Click += (obj, send) =>
                    {
                        // Clicking a checked item clears the category; clicking an unchecked one
                        // assigns it. The appointment below is updated even when the database
                        // reports an error.
                        bool select = !menuItem.Checked;

                        // Update in the database
                        var error = CalendarCategoryUpdater.UpdateScheudleEntryCategoryKey(ServiceManager.CurrentDataService, scheduleEntryKey, select ? calendarCategoryKey : DBNull.Value);
                        if (!string.IsNullOrEmpty(error))
                        {
                            MessageBox.Show(_parent, StringFormatter.Format(CalendarControlsStrings.CalendarCategoryMenuItemAdder_AddMenuItems_Error, new[] { GlossaryTerms.Instance.Translate(error, null) }),
                            BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        if (select)
                        {
                            appt.CalendarCategoryKey = calendarCategoryKey;
                            appt.BarColor = ColorTranslator.FromWin32(colorValue);
                        }
                        else
                        {
                            appt.CalendarCategoryKey = null;
                            appt.ResetBarColor();
                        }
                    };

                    menuItem.Checked = appt.CalendarCategoryKey == calendarCategoryKey;

                    // The counter is compared before it is incremented, so items 0 through
                    // maximumIndexForInlineMenuItems minus one go inline. The item at that index
                    // creates the "More" parent and goes into it, as does every later item.
                    if (counter++ == maximumIndexForInlineMenuItems) // we've hit the max number of items to keep on this menu strip; put the rest on a 'more items' parent
                    {
                        moreCategoriesMenuItem = new ToolStripMenuItem(CalendarControlsStrings.CalendarCategoryMenuItemAdder_MenuItem_MoreCategories);
                        _contextMenuStrip.Items.Add(moreCategoriesMenuItem); // make sure the More item itself is added to the menu strip, but its overflow menu items are not.
                    }

                    if (moreCategoriesMenuItem != null)
                    {
                        moreCategoriesMenuItem.DropDownItems.Add(menuItem);  // add leftovers to the "more" item
                    }
                    else
                    {
                        _contextMenuStrip.Items.Add(menuItem); // add directly to the menu strip
                    }
                }
            }
        }
    }
}
