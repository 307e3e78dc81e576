/*
 * Two xUnit facts: one pulls records from an XML import string with a MoveNext/Current loop until
 * MoveNext returns false, and the other asks the formula parser for the names of the reference
 * that starts at a given position.
 */
using System.Collections.Generic;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Xunit;

namespace Program.Tests.P018
{
    /// <summary>Reading the records of an import document and the references of a report formula.</summary>
    public class ImportAndFormulaTextTests
    {
        [Fact]
        public void SelfClosingRecordsWithAttributesAreEachReadAsARecord()
        {
            var records = new List<XmlTableRecord>();
            // The third argument matches the root element's name. Each self-closing Client element
            // has no child nodes, yet each is expected to come back as its own record, with its
            // attributes readable by name.
            using (var reader = new XmlTableEnumerator("<PracticeCSImport><Client id=\"1\"/><Client id=\"2\"/></PracticeCSImport>", false, "PracticeCSImport"))
            {
                while (reader.MoveNext())
                    records.Add((XmlTableRecord)reader.Current);
            }

            Assert.Equal(2, records.Count);
            Assert.Equal("2", records[1].AttributePairs["id"]);
        }

        [Fact]
        public void TheSecondReferenceOfAFormulaGivesItsOwnNames()
        {
            const string formula = "{Header.Total} + {Detail.Amount}";

            // The start index points at the second opening brace, so the parser must read from
            // there and not from the first reference. The out values give the whole reference
            // text, then the parts before and after the dot.
            CustomFormula.GetReferencedNames(formula, formula.IndexOf("{Detail"), out var text, out var section, out var control);

            Assert.Equal("Detail.Amount", text);
            Assert.Equal("Detail", section);
            Assert.Equal("Amount", control);
        }
    }
}
