/*
 * Tests of several stand-alone controls and helpers: prompt substitution in text, the date combo
 * box, HSL colours, HTML markup helpers, the variable date formula form and the surcharge method
 * drop-down. Each control is created in a using block so it is disposed.
 */
using System;
using System.Drawing;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P041
{
    public class ControlsTests
    {
        [Fact]
        public void PromptsAreFoundOnceAndFilledIn()
        {
            // "<<Name>>" appears twice but is found once, and filling it in replaces both places.
            var text = new TextWithPrompts("Dear <<Name>>, see you on <<Day>>. <<Name>>");
            Assert.Equal(2, text.Prompts.Count);
            text.Prompts.Find(p => p.Name == "Name").Text = "Ann";
            text.Prompts.Find(p => p.Name == "Day").Text = "Monday";
            Assert.Equal("Dear Ann, see you on Monday. Ann", text.EvaluatedText);
            Assert.Equal("<<Year>>", TextPrompt.FormatAsPrompt("Year"));
            Assert.Throws<ArgumentNullException>(() => new TextWithPrompts(null));
        }

        [Fact]
        public void DateTimeComboBoxHoldsADateOrDbNull()
        {
            using (var box = new DateTimeComboBox())
            {
                int changes = 0;
                box.ValueChanged += (s, e) => changes++;
                // An empty box reports DBNull rather than null, matching a data column.
                Assert.Equal(DBNull.Value, box.Value);

                box.Value = new DateTime(2024, 3, 5, 14, 30, 0);
                Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 0), box.Value);
                box.DateOnly = true;
                // Switching to DateOnly drops the 14:30 time.
                Assert.Equal(new DateTime(2024, 3, 5), box.Value);
                box.Value = null;
                Assert.Equal(DBNull.Value, box.Value);
                // Setting the date, truncating it with DateOnly and clearing it each raised
                // ValueChanged once.
                Assert.Equal(3, changes);
            }
        }

        [Fact]
        public void HslColorLightensTowardWhite()
        {
            // The implicit conversion from Color round-trips to the same ARGB value.
            HSLColor red = Color.Red;
            Assert.Equal(Color.Red.ToArgb(), ((Color)red).ToArgb());
            // A luminosity of 1 gives pure white.
            Assert.Equal(Color.White.ToArgb(), ((Color)red.TranslateLuminosity(1M)).ToArgb());
            Assert.True(red.TranslateLuminosity(0.75M).Luminosity > red.Luminosity);
        }

        [Fact]
        public void FormattedTextMarkup()
        {
            Assert.Equal("<b>ABC</b>", "ABC".Bold());
            Assert.Equal("<br/>", HtmlEffects.NewLine());
        }

        [Fact]
        public void VariableDateFormulaNamesDateAndFormat()
        {
            using (var form = new InsertVariableDateForm())
            {
                form.SelectedDateVariable = "Report Date";
                form.SelectedFormat = "yyyy-MM-dd";
                Assert.Equal("[Date Format(Report Date, yyyy-MM-dd)]", form.FormulaText);
                // A blank format produces no formula at all.
                form.SelectedFormat = " ";
                Assert.Equal(string.Empty, form.FormulaText);
            }
            Assert.Contains("yyyy-MM-dd", InsertVariableDateForm.DateFormats);
        }

        [Fact]
        public void SurchargeMethodBoxSelectsTheMethodItIsGivenByValueOrText()
        {
            using (var box = new EngagementSurChargeTypeDropDownControl("engagement_surcharge_method_KEY"))
            {
                // Creates the control's handle before any value is set.
                box.CreateControl();
                IValueControl control = box;
                // Each method is set by its value, then by its translated description, and must
                // read back as the same value both times.
                foreach (EngagementSurchargeMethod method in Enum.GetValues(typeof(EngagementSurchargeMethod)))
                {
                    control.Value = (int)method;
                    Assert.Equal((int)method, control.Value);
                    control.Text = method.GetTranslatedEnumDescription();
                    Assert.Equal((int)method, control.Value);
                }
                box.PerformTranslation();
                Assert.Equal((int)EngagementSurchargeMethod.FlatAmount, control.Value);
            }
        }
    }
}
