using System;
using System.Collections.Generic;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.TriadBaseClasses;
using Xunit;

namespace Program.Tests.P013
{
    /// <summary>A setup work item type for the dialog; the tests stop before it is ever made.</summary>
    public class P013DialogWorkItem : SetupViewWorkItemBase
    {
        public override ISetupView SetupView => null;
    }

    public class TriadPresenterTests
    {
        private sealed class EditEndedException : Exception { }

        [Fact]
        public void ADialogWithoutAWorkItemAsksSubscribersToSaveAndThenToEditAgain()
        {
            var presenter = new TriadPresenterBase();
            var options = new List<EditStateChangeOptions>();
            presenter.CabEditStateChange += (sender, e) => options.Add(e.OptionAsPassed);
            // Stops ShowDialog after the save request, before any dialog opens.
            presenter.CabItemDetailEndCurrentEdit += (sender, e) => throw new EditEndedException();

            Assert.Throws<EditEndedException>(() => presenter.ShowDialog<P013DialogWorkItem>(null, null, false));

            Assert.Equal(new[] { EditStateChangeOptions.DisableFields, EditStateChangeOptions.EnableFields }, options.ToArray());
        }
    }
}
