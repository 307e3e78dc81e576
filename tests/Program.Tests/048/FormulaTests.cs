/*
 * Evaluates formula text with an engine that has no data service. Checks operator precedence, IF,
 * the error values, and how TextWithFormulas splits text around bracketed formulas. Each
 * evaluation sets the formatter's culture first, so the results do not depend on the machine's
 * settings.
 */
using TelveTro.Common.Reports.Formulas;
using Xunit;

namespace TelveTro.Common.Reports.Formulas.TestCollection
{
    /// <summary>The engine's own test shape (recognised by this full name): no data service, the built-in variables only.</summary>
    public class TestFormulaEngine : FormulaEngine
    {
        public TestFormulaEngine() : base(null, null) { }
    }
}

namespace Program.Tests.P048
{
    using TelveTro.Common.Reports.Formulas.TestCollection;

    public class FormulaTests
    {
        /// <summary>
        /// Wraps the text in a TextWithFormulas with a general format and reduces its Value with
        /// EvaluateResult. Text around a formula comes back as a string; a lone formula comes back
        /// as its value.
        /// </summary>
        private static object Evaluate(string text)
        {
            // The test engine formats as en-US, as it was written for; the program sets its culture at start-up.
            TelveTro.Common.Formatter.InitializeCurrentCulture(new System.Globalization.CultureInfo("en-US"));
            using (var formula = new TextWithFormulas(text, new GeneralFormat(), new TestFormulaEngine()))
                return FormulaEngine.EvaluateResult(formula.Value);
        }

        [Fact]
        public void AFormulaInBracketsIsEvaluatedWithMultiplicationBeforeAddition()
        {
            // 14, not 20: 3 * 4 is taken first, then 2 is added.
            Assert.Equal(14d, System.Convert.ToDouble(Evaluate("[2 + 3 * 4]")));
            // 10 / 4 gives 2.5, which is joined to the text before it.
            Assert.Equal("Total: 2.5", Evaluate("Total: [10 / 4]"));
        }

        [Fact]
        public void IfChoosesItsSecondOrThirdArgumentByTheFirst()
        {
            Assert.Equal("yes", Evaluate("[IF(2 > 1, \"yes\", \"no\")]"));
            Assert.Equal("no", Evaluate("[IF(2 < 1, \"yes\", \"no\")]"));
        }

        [Fact]
        public void AFormulaOfTwoBracketedPartsKeepsTheirBrackets()
        {
            TelveTro.Common.Formatter.InitializeCurrentCulture(new System.Globalization.CultureInfo("en-US"));
            // The engine gets the whole text with its brackets, not split by a TextWithFormulas,
            // and still sums 1 and 2 to 3.
            Assert.Equal(3d, System.Convert.ToDouble(FormulaEngine.EvaluateResult(new TestFormulaEngine().EvaluateFormula("[1] + [2]"))));
        }

        [Fact]
        public void DividingByZeroGivesTheDivideByZeroErrorValueInsteadOfThrowing()
        {
            var result = Evaluate("[1 / 0]");

            // The error comes back as a value of its own type, not as an exception.
            Assert.IsType<DivideByZeroError>(result);
            Assert.Equal("#DIV/0", result.ToString());
        }

        [Fact]
        public void ArithmeticOnTextGivesTheValueError()
        {
            Assert.Equal("#VALUE!", Evaluate("[1 + \"a\"]").ToString());
        }

        [Fact]
        public void AnOpenBracketWithNoCloseAfterAFormulaIsTheOnlyTextLeftAfterIt()
        {
            // Three pieces: the text, the formula, and everything from the unclosed bracket on,
            // kept as text.
            using (var text = new TextWithFormulas("Total: [2 + 3] of [rest", new TestFormulaEngine()))
            {
                var pieces = text.TextAndFormulas;

                Assert.Equal(3, pieces.Length);
                Assert.Equal("Total: ", pieces[0]);
                Assert.IsAssignableFrom<Formula>(pieces[1]);
                Assert.Equal(" of [rest", pieces[2]);
            }
            // With no formula before the unclosed bracket, the whole text stays a single piece.
            using (var text = new TextWithFormulas("Total: [rest", new TestFormulaEngine()))
                Assert.Equal(new object[] { "Total: [rest" }, text.TextAndFormulas);
        }

        [Fact]
        public void AnUnknownVariableOrAnUnclosedParenthesisGivesTheErrorValue()
        {
            Assert.IsAssignableFrom<FormulaErrorBase>(Evaluate("[NoSuchThing(1)]"));
            // An unclosed parenthesis gives the general error text.
            Assert.Equal("#ERROR!", Evaluate("[(1 + 2]").ToString());
        }
    }
}
