/*
 * Exercises datasharing where no COM server is registered. The logic object is built twice without
 * its public route: once with no constructor run, to read its fixed descriptive values, and once
 * through its non-public constructor with a factory that returns null. Other tests check that the
 * COM client stays unset, that path-group data needs both tables, and that a group model given a
 * single path row reads the others as empty.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using TelveTro.Common.Datasharing;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Xunit;

namespace Program.Tests.P049
{
    public class DatasharingLogicTests
    {
        [Fact]
        public void ThePracticeLogicDescribesItselfAndStartsDisabled()
        {
            // Built without its constructor, which goes on to create the datasharing COM objects.
            var logic = (DatasharingLogic)FormatterServices.GetUninitializedObject(typeof(DatasharingLogic));

            // No constructor ran, so every field of this object holds its type's default value.
            Assert.Equal("Practice CS Data", logic.SectionDescription);
            Assert.False(logic.AppHasYearEnd);
            Assert.False(logic.DatasharingEnabled);
            Assert.Equal(8, logic.ClientIDMaximumLengthBeforeDot);
        }

        [Fact]
        public void InitialisingNeedsAFactoryAndGoesOnWithoutTheCommandsServer()
        {
            Assert.Throws<ArgumentNullException>(() => DatasharingLogic.InitializeApplication(null));
            // No datasharing COM server is registered here (Mono has no COM activation): the logic is made without it, as
            // InitializeApplication makes it (not kept as the process-wide instance, which can be set only once).
            var logic = (DatasharingLogic)Activator.CreateInstance(typeof(DatasharingLogic), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { (Func<IDataService>)(() => null) }, null);
            // Its settings handler is taken off, so later settings changes don't reach it.
            FirmSettings.FirmSettingsChanged -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), logic, "FirmSettings_FirmSettingsChanged");

            Assert.False(logic.DatasharingEnabled);
        }

        [Fact]
        public void WithoutTheDatasharingServerNoClientIsCreated()
        {
            var client = new WCisClient();

            Assert.False(client.CreateNewClient());
            Assert.Null(client.ComObject);
        }

        [Fact]
        public void PathGroupDataNeedsBothThePathAndGroupTables()
        {
            var dataSet = new DataSet();
            dataSet.Tables.Add(DatasharingPathEntity._TableName);

            Assert.Throws<ArgumentNullException>(() => PracticeDatasharingService.ValidatePathGroupDataSet(null));
            // A data set holding only the path table is refused with ArgumentException; once the
            // group table is added, the same call passes without throwing.
            Assert.Throws<ArgumentException>(() => PracticeDatasharingService.ValidatePathGroupDataSet(dataSet));
            dataSet.Tables.Add(DatasharingGroupEntity._TableName);
            PracticeDatasharingService.ValidatePathGroupDataSet(dataSet);
        }

        [Fact]
        public void AGroupStoredWithOnlyItsSolbenorPathLoadsWithTheOtherPathsEmpty()
        {
            var memory = P059.MemoryDataService.Install();
            var dataSet = new DataSet();
            var group = DatasharingGroupEntity.Instance.FillSchema(dataSet, false).NewRow();
            group[DatasharingGroupEntity.DatasharingGroupKey] = 1;
            var solbenor = DatasharingPathEntity.Instance.FillSchema(dataSet, false).NewRow();
            solbenor[DatasharingPathEntity.DatasharingPathKey] = 2;
            solbenor[DatasharingPathEntity.DatasharingGroupKey] = 1;
            solbenor[DatasharingPathEntity.DatasharingApplicationKey] = TelveTro.PracticeSchema.Enumerations.DatasharingApplication.Solbenor;
            solbenor[DatasharingPathEntity.Target] = @"C:\Solbenor";

            // Six null arguments sit between the group row and the last argument, which carries
            // the path row keyed to the Solbenor application value.
            var model = new DatasharingGroupModel(memory.Service, group, null, null, null, null, null, null, solbenor);

            Assert.Equal(@"C:\Solbenor", model.SolbenorPath);
            // A path that was never supplied reads back as an empty string, not null.
            Assert.Equal(string.Empty, model.UltraTaxPath);
        }
    }
}
