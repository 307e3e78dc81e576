/*
 * Tests shared WinForms controls built in code, without a visible form. CreateControl is used
 * where handles or grid layouts must exist. The areas covered are screen navigation in
 * ScreenContainerPanel, the edit sequencer's delete, numeric text box parsing, grid filter
 * conditions, glossary-driven captions, the multi-monitor bounds check, two-digit year parsing and
 * the double list controller. The glossary singleton and the thread culture are shared state, and
 * each is restored in a finally block.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.DoubleList;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using Xunit;

namespace Program.Tests.P013
{
    /// <summary>
    /// Two screen types with Screen attributes give the navigation tests distinct screens to link
    /// between.
    /// </summary>
    [Screen("First Test Screen", typeof(string), "text", true, true, true)]
    public class P013FirstScreen : ScreenBase { }

    [Screen("Second Test Screen", typeof(string))]
    public class P013SecondScreen : ScreenBase { }

    public class ScreenContainerPanelTests
    {
        [Fact]
        public void OpensAScreenByItsTypeAndThenByAssemblyAndTypeName()
        {
            using (var panel = new ScreenContainerPanel())
            {
                panel.DoLink(typeof(P013FirstScreen), "first");
                var first = Assert.IsType<P013FirstScreen>(panel.CurrentScreen);
                Assert.Equal("first", first.LinkInfo);

                // Static form: the panel is found from the invoking screen, and the new screen is
                // created from its type name and assembly name. The previous screen is recorded as
                // second's PreviousScreen.
                ScreenContainerPanel.ShowScreen(first, "P013SecondScreen", typeof(P013SecondScreen).Assembly.GetName().Name, "second");
                var second = Assert.IsType<P013SecondScreen>(panel.CurrentScreen);
                Assert.Equal("second", second.LinkInfo);
                Assert.Same(first, second.PreviousScreen);
                Assert.Same(panel, ScreenContainerPanel.GetMyScreenContainer(second));
            }
        }

        [Fact]
        public void ShowScreenRejectsAMissingInvokerOrName()
        {
            // Assert.Throws matches the exact type, so a null assembly name must raise
            // ArgumentException itself, not its subclass ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => ScreenContainerPanel.ShowScreen(null, "X", "Y", null));
            using (var invoker = new Label())
            {
                Assert.Throws<ArgumentException>(() => ScreenContainerPanel.ShowScreen(invoker, "", "Y", null));
                Assert.Throws<ArgumentException>(() => ScreenContainerPanel.ShowScreen(invoker, "X", null, null));
            }
        }

        [Fact]
        public void AScreenWhoseCloseIsRefusedIsNoLongerClosing()
        {
            using (var panel = new ScreenContainerPanel())
            {
                panel.DoLink(typeof(P013FirstScreen), "first");
                var screen = panel.CurrentScreen;
                // Cancelling in Closing makes Close return false, and IsClosing is expected to be
                // reset afterwards.
                screen.Closing += (s, e) => e.Cancel = true;
                Assert.False(screen.Close());
                Assert.False(screen.IsClosing);
            }
        }

        [Fact]
        public void BackAndForwardStillWorkAfterTheCurrentScreenIsClosed()
        {
            using (var panel = new ScreenContainerPanel())
            {
                panel.DoLink(typeof(P013FirstScreen), "first");
                panel.DoLink(typeof(P013SecondScreen), "second");
                // Closing the current screen returns true and leaves no current screen, while the
                // history still holds the first screen for Back.
                Assert.True(panel.CloseScreen(panel.CurrentScreen));
                Assert.Null(panel.CurrentScreen);

                panel.Back();
                Assert.IsType<P013FirstScreen>(panel.CurrentScreen);

                // Link second, go back to first, close first, then Forward: second is expected to
                // reopen from history even though the current screen was closed.
                panel.DoLink(typeof(P013SecondScreen), "second");
                panel.Back();
                Assert.True(panel.CloseScreen(panel.CurrentScreen));
                panel.Forward();
                Assert.IsType<P013SecondScreen>(panel.CurrentScreen);
            }
        }
    }

    public class EditingControlTests
    {
        [Fact]
        public void DeleteWithoutConfirmationDeletesTheItem()
        {
            using (var sequencer = new TelveTro.Common.Controls.Setup.EditSequencer())
            {
                int deletes = 0;
                sequencer.Delete += (s, e) => deletes++;
                // With false, PerformDelete returns true and raises Delete exactly once.
                Assert.True(sequencer.PerformDelete(false));
                Assert.Equal(1, deletes);
            }
        }

        [Fact]
        public void NumberBoxReadsValuesShownWithSeparatorsOrParentheses()
        {
            using (var box = new NumericTextBox())
            {
                // Thousands separators are ignored: "1,234" reads as 1234 in both the int and the
                // long property.
                box.Text = "1,234";
                Assert.Equal(1234, box.Integer);
                Assert.Equal(1234L, box.LongInteger);
                // Parentheses mark a negative value, so "(1,234.5)" reads as -1234.5.
                box.Text = "(1,234.5)";
                Assert.Equal(-1234.5, box.Double);
            }
        }
    }

    public class FilterTests
    {
        [Fact]
        public void CustomConditionMatchesRowsWhoseValueIsInTheList()
        {
            var rows = new DataTable("Rows");
            rows.Columns.Add("Code", typeof(string));
            // Three rows: "A", "B" and a null, so the condition is checked for a non-match, a
            // match and a DBNull value.
            rows.Rows.Add("A"); rows.Rows.Add("B"); rows.Rows.Add(DBNull.Value);
            var list = new DataTable("List");
            list.Columns.Add("Value", typeof(string));
            list.Rows.Add("B");
            using (var grid = new UltraGrid { DataSource = rows })
            {
                // Creating the control builds the display layout, so Bands[0] and Rows exist.
                grid.CreateControl();
                // The list holds only "B", so only row 1 meets the criteria; the null row does
                // not.
                var condition = new UserCustomFilterCondition(grid.DisplayLayout.Bands[0].Columns["Code"], list);
                Assert.False(condition.MeetsCriteria(grid.Rows[0]));
                Assert.True(condition.MeetsCriteria(grid.Rows[1]));
                Assert.False(condition.MeetsCriteria(grid.Rows[2]));
            }
        }

        [Fact]
        public void ClearingUserFiltersOfADropDownListKeepsOnlyTheSystemOnes()
        {
            var rows = new DataTable("Rows");
            rows.Columns.Add("Code", typeof(string));
            rows.Rows.Add("A"); rows.Rows.Add("B");
            using (var list = new TelveTro.Common.Controls.Grid.CommonDropDownList { DataSource = rows })
            {
                list.CreateControl();
                var filter = list.DisplayLayout.Bands[0].ColumnFilters["Code"];
                // Add returns the new condition, so its Tag is set inline. Only this condition
                // carries SystemFilterTag.
                filter.FilterConditions.Add(FilterComparisionOperator.Equals, "A").Tag = TelveTro.Common.Controls.Grid.CommonDropDownList.SystemFilterTag;
                filter.FilterConditions.Add(FilterComparisionOperator.Equals, "B");
                filter.FilterConditions.Add(FilterComparisionOperator.NotEquals, "C");
                list.ClearNonSystemFilterConditions();
                // After clearing, only the tagged "A" condition remains and the two untagged ones
                // are gone.
                Assert.Equal("A", Assert.Single(filter.FilterConditions).CompareValue);
            }
        }
    }

    public class CaptionAndToolTests
    {
        [Fact]
        public void CaptionLabelShowsTheGlossaryTextAndFollowsItsChanges()
        {
            // GlossaryTerms.Instance is shared, so its loader is saved here and restored in
            // finally, followed by a Refresh, so later code sees the usual terms.
            var terms = GlossaryTerms.Instance;
            var loader = terms.DataLoadingDelegate;
            try
            {
                // With a loader that returns null and a forced refresh, "<Client>" shows as
                // "Client", and AddColon appends ":".
                terms.DataLoadingDelegate = () => null;
                terms.Refresh(true);
                using (var label = new CaptionLabel { Text = "<Client> name", AddColon = true })
                {
                    Assert.Equal("Client name:", label.Text);
                    var data = new DataSet();
                    var table = data.Tables.Add("Term");
                    table.Columns.Add("term_KEY", typeof(int));
                    table.Columns.Add("singular", typeof(string));
                    table.Columns.Add("plural", typeof(string));
                    // One Term row replaces the Client term with singular "Customer" and plural
                    // "Customers". After Refresh the label text changes without being set again.
                    table.Rows.Add((int)CustomTerm.Client, "Customer", "Customers");
                    terms.DataLoadingDelegate = () => data;
                    terms.Refresh();
                    Assert.Equal("Customer name:", label.Text);
                    label.AddColon = false;
                    Assert.Equal("Customer name", label.Text);
                }
                // "<Clients>" picks the plural, which gives "Active Customers".
                using (var check = new CaptionUltraCheckEditor { Text = "Active <Clients>" })
                    Assert.Equal("Active Customers", check.Text);
            }
            finally
            {
                terms.DataLoadingDelegate = loader;
                terms.Refresh();
            }
        }

        [Fact]
        public void BoundsOffEveryScreenOrEmptyAreRejected()
        {
            // An empty rectangle and one far off every screen are rejected, while one at the
            // primary screen's working area is accepted.
            Assert.False(MultimonitorTools.BoundsAreValid(Rectangle.Empty));
            Assert.False(MultimonitorTools.BoundsAreValid(new Rectangle(-100000, -100000, 200, 100)));
            Assert.True(MultimonitorTools.BoundsAreValid(new Rectangle(Screen.PrimaryScreen.WorkingArea.Location, new Size(200, 100))));
        }

        [Fact]
        public void SplitDateReadsTwoDigitYearsByTheCutoffAndRejectsBadDates()
        {
            // en-US gives month-first dates; the original culture is put back in finally.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // With cutoff 60, year 45 becomes 2045 and year 75 becomes 1975.
                var formatter = new TextFormatter { TwoDigitYearCutoff = 60 };
                // Six digits are read as month 01, day 31, year 45.
                Assert.True(formatter.SplitDate("013145", out var date));
                Assert.Equal(new DateTime(2045, 1, 31), date);
                Assert.True(formatter.SplitDate("1/31/75", out date));
                Assert.Equal(new DateTime(1975, 1, 31), date);
                // February 30 does not exist, so SplitDate returns false and sets date to
                // DateTime.MinValue.
                Assert.False(formatter.SplitDate("02/30/2020", out date));
                Assert.Equal(DateTime.MinValue, date);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DoubleListButtonsMoveItemsAndMarkTheListDirty()
        {
            using (var leftBox = new ListBox())
            using (var rightBox = new ListBox())
            using (var controller = new DoubleListBoxController())
            using (var select = new Button())
            {
                leftBox.Items.AddRange(new object[] { "a", "b" });
                controller.LeftListBox = leftBox;
                controller.RightListBox = rightBox;
                controller.SelectAllButton = select;
                int dirty = 0;
                controller.DirtyChanged += (s, e) => dirty++;
                // Select all moves both items to the right list, and DirtyChanged fires once for
                // the click, not once per item.
                select.PerformClick();
                Assert.True(controller.IsDirty);
                Assert.Equal(1, dirty);
                Assert.Equal(2, rightBox.Items.Count);
            }
        }
    }
}
