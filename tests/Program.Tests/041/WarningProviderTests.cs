/*
 * Checks that WarningProvider keeps the message set for a control on a shown form and has an icon
 * to display beside it.
 */
using System.Windows.Forms;
using TelveTro.Practice.Controls;
using Xunit;

namespace Program.Tests.P041
{
    public class WarningProviderTests
    {
        [Fact]
        public void AWarningIsShownBesideItsControl()
        {
            using (var form = new Form())
            using (var box = new TextBox())
            using (var provider = new WarningProvider())
            {
                form.Controls.Add(box);
                // The form is shown so the box is on screen when the warning is set.
                form.Show();
                provider.SetError(box, "The due date is a holiday.");
                Assert.Equal("The due date is a holiday.", provider.GetError(box));
                Assert.NotNull(provider.Icon);
            }
        }
    }
}
