/*
 * Tests the schema updater and the check constraint list. GetDiagram, given a version and a
 * product code, is expected to throw ArgumentException naming a step's SQL script resource.
 * ReadCorrectSchemaInfo is expected to name the constraints resource in the same way. One
 * constraint is checked for its table, column, clause and user message, and every constraint for
 * its naming rule.
 */
using System;
using System.Globalization;
using System.Linq;
using TelveTro.PracticeSchema.Online;
using Xunit;

namespace Program.Tests.P062
{
    public class DatabaseUpdaterTests
    {
        [Fact]
        public void PlanningAnUpdateChecksEveryStepScriptAndStopsAtTheFirstMissingOne()
        {
            // The update steps' SQL scripts are not part of this tree: planning from any version
            // stops at the oldest step's script, naming it.
            var error = Assert.Throws<ArgumentException>(() => DatabaseUpdater.GetDiagram(new Version("3014.0.125"), "TPM"));

            Assert.Contains("ServicePacks.V3006_0.102.sql", error.Message);
            // ParamName shows that the failure comes from looking up a resource by name.
            Assert.Equal("manifestResourceName", error.ParamName);
        }

        [Fact]
        public void ACheckConstraintNamesItsTableAndColumnAndHasAMessageForTheUser()
        {
            // First throws if no constraint has that name.
            var constraint = CheckConstraints.All().First(c => c.ConstraintName == "CK_Accruable_Benefit_Allowance_By_Month__allowance");

            Assert.Equal("Accruable_Benefit_Allowance_By_Month", constraint.TableName);
            Assert.Equal("allowance", constraint.ColumnName);
            Assert.Equal("[allowance] >= 0", constraint.CheckClause);
            // Read with the invariant culture, the message restates the clause "[allowance] >= 0"
            // in words.
            Assert.Equal("[allowance] must be greater than or equal to 0.", constraint.GetErrorMessage(CultureInfo.InvariantCulture));
        }

        [Fact]
        public void EveryCheckConstraintIsNamedAfterItsTableAndColumn()
        {
            // StartsWith allows a suffix after the column name.
            foreach (var constraint in CheckConstraints.All())
                Assert.StartsWith("CK_" + constraint.TableName + "__" + constraint.ColumnName, constraint.ConstraintName);
        }

        [Fact]
        public void TheCorrectSchemaComesFromTheEmbeddedConstraintsFile()
        {
            var error = Assert.Throws<ArgumentException>(() => DatabaseUpdater.ReadCorrectSchemaInfo());
            Assert.Contains("Schema.Constraints.xml", error.Message);
        }
    }
}
