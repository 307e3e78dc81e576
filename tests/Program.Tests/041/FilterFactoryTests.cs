/*
 * Tests the Practice filter control factory, the industry code filter control and registering
 * factories by name.
 */
using System;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SelectIndustryCode;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P041
{
    public class FilterFactoryTests
    {
        [Fact]
        public void CreatesTheControlForAFilterType()
        {
            var factory = new PCSFilterControlFactory("Practice CS");
            Assert.Equal("Practice CS", factory.Name);

            // A custom value shown as a checkbox yields a CheckedValueControl.
            var control = factory.GetFilterSingleSelectionControl("Custom_Value", CustomValueEntity.CustomValueAsCheckbox, null, FilterControlUsage.FromSingle);
            var checkBox = Assert.IsType<CheckedValueControl>(control);
            Assert.Equal(21, checkBox.Height);
            checkBox.Value = true;
            Assert.True(checkBox.Checked);
            // DBNull is read back as false, so the checkbox never reports a missing value.
            checkBox.Value = DBNull.Value;
            Assert.Equal(false, checkBox.Value);

            // An unknown list gets no control rather than an exception.
            Assert.Null(factory.GetFilterSingleSelectionControl("No_Such_List", "x_KEY", null, FilterControlUsage.FromSingle));
            // A Contact's description is displayed from file_as, while an office key has no
            // display column.
            Assert.Equal("file_as", factory.GetFilterDisplaySelectedColumnName("Contact", "description"));
            Assert.Null(factory.GetFilterDisplaySelectedColumnName("Office", "office_KEY"));
        }

        [Fact]
        public void IndustryCodeFiltersGetACodeBox()
        {
            var control = Assert.IsType<FilterIndustryCodeValueControl>(FilterControlFactory.Instance.GetIndustryCodeControl());
            Assert.False(control.ShowDescription);
            Assert.Null(control.Value);
            // Value is trimmed, while TextForLabel keeps the text as it was entered.
            control.Value = " 5412 ";
            Assert.Equal("5412", control.Value);
            Assert.Equal(" 5412 ", control.TextForLabel);
        }

        [Fact]
        public void FactoriesAreRegisteredByName()
        {
            FilterControlFactories.Register(new PCSFilterControlFactory("Test CS"));
            FilterControlFactories.Unregister("Test CS");
            // Unregistering a name that was never registered does not throw.
            FilterControlFactories.Unregister("Never registered");
            Assert.Throws<ArgumentNullException>(() => FilterControlFactories.Register(null));
            // An empty name is rejected the same way as a null factory.
            Assert.Throws<ArgumentNullException>(() => FilterControlFactories.Unregister(""));
        }
    }
}
