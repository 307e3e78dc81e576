/*
 * Checks the trial licences dialog against a licence in which one module is already licensed.
 * LicensedDataService stands in for the data service through a remoting proxy that hands out the
 * test's licence, and NamedBrand answers every brand string with one name. The test registers that
 * brand before building the licence and drives the screen's private load and OK handlers by
 * reflection. At the end it restores the brand it found.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Practice.Presentation.Help;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using Xunit;

namespace Program.Tests.P057
{
    /// <summary>A data service without a database whose licence data is the one given (other members answer defaults).</summary>
    internal class LicensedDataService : RealProxy
    {
        private readonly PracticeLicenseData _license;
        private LicensedDataService(PracticeLicenseData license) : base(typeof(IDataService)) { _license = license; }

        public static IDataService Create(PracticeLicenseData license) => (IDataService)new LicensedDataService(license).GetTransparentProxy();

        /// <summary>
        /// Every call on the proxy lands here. The License getter returns the stored licence, and a
        /// return type that an IDataService can be assigned to gets this same proxy. Other value
        /// types get their default, and the rest, void included, get null.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var type = ((MethodInfo)call.MethodBase).ReturnType;
            object result = call.MethodName == "get_License" ? _license
                : type.IsAssignableFrom(typeof(IDataService)) ? GetTransparentProxy()
                : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            // The return message carries no out arguments and reuses the call's logical context.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    public class TrialLicensesTests
    {
        private sealed class NamedBrand : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture) => "Practice";
        }

        /// <summary>
        /// One key serves both product entries and the licence built from the byte block.
        /// </summary>
        private static readonly sbyte[] Key = { 1, 2, 3, 4, 5, 6, 7 };

        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        private static void Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);

        [Fact]
        public void ALicensedModuleIsRefusedUnlicensedOnesAreOfferedAsTrialsAndOkWithoutChangesWritesNothing()
        {
            // The product codes follow the brand (another class may leave "DT" or "DPM"), so the brand is set before the licence is built.
            string brandId = BrandManager.BrandId;
            // The current resource manager and languages are kept so the finally block can
            // register the previous brand again.
            var brand = BrandManager.ResourceManager;
            var languages = BrandManager.SupportedLanguages.ToArray();
            BrandManager.Register("CS", new NamedBrand());

            try
            {
                var license = new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", Key, true, null),
                    new ProductInformation(PracticeProductInformation.ProjectManagementProductCode, "Projects", Key, false, null) });
                // A 512-byte block of spaces with the firm name at its start; it is passed with
                // the same key as the licence for project management.
                var bytes = Enumerable.Repeat((byte)' ', 512).ToArray();
                Encoding.ASCII.GetBytes("SAMPLE FIRM").CopyTo(bytes, 0);
                license.AddLicense(PracticeProductInformation.ProjectManagementProductCode, new ZenlelixLicense(bytes, Key));
                CommonServiceManager.Initialize(LicensedDataService.Create(license));
                using (var form = new TrialLicensesForm())
                {
                    var screen = Field<TrialLicensesScreen>(form, "_trialLicensesScreen");
                    // The load handler is invoked directly, since the form is never shown.
                    Call(screen, "OnLoad", EventArgs.Empty);

                    var project = Field<CaptionUltraCheckEditor>(screen, "_projectManagementUltraCheckEditor");
                    // Project management is already licensed, so its box is disabled and
                    // unchecked, while client and staff management stay open as trials.
                    Assert.False(project.Enabled);
                    Assert.False(project.Checked);
                    foreach (var box in new[] { "_clientManagementUltraCheckEditor", "_staffManagementUltraCheckEditor" })
                    {
                        var editor = Field<CaptionUltraCheckEditor>(screen, box);
                        Assert.True(editor.Enabled);
                        Assert.False(editor.Checked);
                    }

                    // Pressing OK with no trial checked still closes with OK and leaves the
                    // licence as it was, with only project management enabled.
                    Call(screen, "_okButton_Click", null, EventArgs.Empty);

                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.True(license.IsProjectManagementEnabled);
                    Assert.False(license.IsClientManagementEnabled || license.IsStaffManagementEnabled);
                }
            }
            finally
            {
                BrandManager.Register(brandId, brand, languages);
            }
        }
    }
}
