/*
 * Tests the process-wide custom list manager through its shared Instance, so each test sets or
 * clears Provider first, and list names carry a P034 prefix to keep them apart from other lists.
 * The nested Provider records every change it is told about, returns stored values only for P034
 * lists, and throws on demand to act as a store that cannot save. The second test clears the
 * provider in finally so that the failing provider is not left on the shared instance.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.CustomFieldview;
using Xunit;

namespace Program.Tests.P034
{
    public class CustomFieldviewManagerTests
    {
        private sealed class Provider : ICustomFieldviewProvider
        {
            public readonly List<string> Calls = new List<string>();
            public string[] Stored = new string[0];
            public bool Fail;
            public void Add(string listName, string newValue) { Check(); Calls.Add("add " + newValue); }
            public void Remove(string listName, string oldValue) { Check(); Calls.Add("remove " + oldValue); }
            public void Replace(string listName, string oldValue, string newValue) { Check(); Calls.Add("replace " + oldValue + ">" + newValue); }
            /// <summary>
            /// Only lists named with the test prefix load stored values; any other list loads
            /// empty.
            /// </summary>
            public string[] GetValues(string listName) { return listName.StartsWith("P034") ? Stored : new string[0]; }
            private void Check() { if (Fail) throw new CustomFieldviewProviderException("not saved"); }
        }

        private static CustomFieldviewManager Manager => CustomFieldviewManager.Instance;

        [Fact]
        public void ValuesAreTrimmedAndKeptOnceIgnoringCase()
        {
            Manager.Provider = null;   // no store behind the lists, whatever a screen made earlier installed
            Manager.Add("P034.Colours", " Red ");
            Manager.Add("P034.Colours", "red");
            Manager.Add("P034.Colours", "Blue");
            // Trimming and case-insensitive matching leave a single value: the replacement's
            // spelling RED survives, and the duplicate Red does not.
            Manager.Replace("P034.Colours", "Blue", "RED");
            Manager.Remove("P034.Colours", " nothing ");

            Assert.Equal(new[] { "RED" }, Manager.GetValues("P034.Colours"));
            var view = (DataView)Manager.GetList("P034.Colours");
            // The list handed out for binding is a DataView that refuses new, edited and deleted
            // rows.
            Assert.False(view.AllowNew || view.AllowEdit || view.AllowDelete);
        }

        [Fact]
        public void TheProviderIsToldEveryChangeAndALoadFailureLeavesTheListAsItWas()
        {
            var provider = new Provider { Stored = new[] { "Audit", "Tax" } };
            try
            {
                Manager.Provider = provider;
                Assert.Equal(new[] { "Audit", "Tax" }, Manager.GetValues("P034.Services"));

                Manager.Add("P034.Services", "Payroll");
                Manager.Remove("P034.Services", "Gone");
                Manager.Replace("P034.Services", "Tax", "Taxes");
                Assert.Equal(new[] { "add Payroll", "remove Gone", "replace Tax>Taxes" }, provider.Calls);
                // Sorting makes the check independent of where the manager inserted each value.
                Assert.Equal(new[] { "Audit", "Payroll", "Taxes" }, Manager.GetValues("P034.Services").OrderBy(v => v));

                provider.Fail = true;
                // The provider's exception propagates out of Add, and the value is not kept
                // locally.
                Assert.Throws<CustomFieldviewProviderException>(() => Manager.Add("P034.Services", "Consulting"));
                Assert.DoesNotContain("Consulting", Manager.GetValues("P034.Services"));

                // Reloading takes the provider's unchanged Stored values and discards the local
                // changes made above.
                Manager.RefreshValues("P034.Services");
                Assert.Equal(new[] { "Audit", "Tax" }, Manager.GetValues("P034.Services"));
            }
            finally
            {
                Manager.Provider = null;
            }
        }
    }
}
