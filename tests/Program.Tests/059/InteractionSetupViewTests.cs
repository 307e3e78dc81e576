/*
 * Opens the test firm and shows the interaction setup view under the firm's brand. It checks that
 * the view's phone type button lists each ContactPhoneType value in ascending key order.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Program.Tests.P037;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("037 firm")]
    public class InteractionSetupViewTests
    {
        [Fact]
        public void TheInteractionViewOffersEveryPhoneTypeInKeyOrder()
        {
            new Firm("Practice_ab12").Open();
            using (Firm.Brand())
            using (var form = new Form())
            using (var view = new InteractionSetupView())
            {
                form.Controls.Add(view);
                form.Show();
                var button = (EnumContextTypeButton)view.Controls.Find("_phoneTypeContextMenuButton", true).Single();
                // Distinct drops repeats, since Enum.GetValues lists every named member and two
                // names can share one number.
                Assert.Equal(Enum.GetValues(typeof(ContactPhoneType)).Cast<int>().Distinct().OrderBy(k => k), button.EnumItems.Select(Convert.ToInt32));
            }
        }
    }
}
