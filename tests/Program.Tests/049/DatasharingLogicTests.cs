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

            Assert.Equal("Practice CS Data", logic.SectionDescription);
            Assert.False(logic.AppHasYearEnd);
            Assert.False(logic.DatasharingEnabled);
            Assert.Equal(8, logic.ClientIDMaximumLengthBeforeDot);
        }

        [Fact]
        public void InitialisingNeedsAFactoryAndStopsAtTheMissingCommandsServer()
        {
            Assert.Throws<ArgumentNullException>(() => DatasharingLogic.InitializeApplication(null));
            // Mono has no COM activation, so creating the commands server by ProgID throws and no instance is kept.
            Assert.IsType<NotImplementedException>(Record.Exception(() => DatasharingLogic.InitializeApplication(() => null)));
            Assert.Null(DatasharingLogicBase.Instance);
            // The constructor attached its settings handler before it failed: take it off, so later settings changes don't reach the half-made instance.
            var handlers = (EventHandler)typeof(FirmSettings).GetField("FirmSettingsChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (var handler in handlers?.GetInvocationList() ?? new Delegate[0])
                if (handler.Target is DatasharingLogic) FirmSettings.FirmSettingsChanged -= (EventHandler)handler;
        }

        [Fact]
        public void WithoutTheDatasharingServerNoClientIsCreated()
        {
            var client = new WCisClient();

            Assert.IsType<NotImplementedException>(Record.Exception(() => client.CreateNewClient()));
            Assert.Null(client.ComObject);
        }

        [Fact]
        public void PathGroupDataNeedsBothThePathAndGroupTables()
        {
            var dataSet = new DataSet();
            dataSet.Tables.Add(DatasharingPathEntity._TableName);

            Assert.Throws<ArgumentNullException>(() => PracticeDatasharingService.ValidatePathGroupDataSet(null));
            Assert.Throws<ArgumentException>(() => PracticeDatasharingService.ValidatePathGroupDataSet(dataSet));
            dataSet.Tables.Add(DatasharingGroupEntity._TableName);
            PracticeDatasharingService.ValidatePathGroupDataSet(dataSet);
        }
    }
}
