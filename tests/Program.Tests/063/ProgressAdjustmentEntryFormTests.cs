using System.ComponentModel;
using System.Drawing;
using TelveTro.Practice.Billing.DetailBilling;
using Xunit;

namespace Program.Tests.P063
{
    public class ProgressAdjustmentEntryFormTests
    {
        /// <summary>The form's own resource reader, as its InitializeComponent calls it (the form itself waits on the project search box).</summary>
        [Fact]
        public void TheProgressBillFormFindsItsIcon()
        {
            var resources = new ComponentResourceManager(typeof(ProgressAdjustmentEntryForm));
            Assert.IsType<Icon>(resources.GetObject("$this.Icon"));
        }
    }
}
