/*
 * Exercises glossary term substitution. A GlossaryTerms instance takes custom term rows from the
 * DataSet its loading delegate returns and replaces angle-bracket tokens with singular or plural
 * terms. It raises GlossaryTermsChanged when the term set changes through Refresh or
 * UseDefaultTerms.
 */
using System.Data;
using TelveTro.Common.Glossary;
using Xunit;

namespace Program.Tests.P072
{
    public class GlossaryTermsTests
    {
        /// <summary>
        /// Builds the single-row Term table the loading delegate returns; the key chooses which
        /// term is customised, and the description is always "Client".
        /// </summary>
        static DataSet TermData(int key, string singular, string plural)
        {
            var data = new DataSet();
            var table = data.Tables.Add("Term");
            table.Columns.Add("term_KEY", typeof(int));
            table.Columns.Add("singular", typeof(string));
            table.Columns.Add("plural", typeof(string));
            table.Columns.Add("description", typeof(string));
            table.Rows.Add(key, singular, plural, "Client");
            return data;
        }

        [Fact]
        public void TranslateReplacesTokensAndACustomTermChangesThemAndRaisesChanged()
        {
            // The delegate closes over this variable, so assigning it later changes what the next
            // Refresh loads; while it is null, translation gives the default words.
            DataSet data = null;
            var terms = new GlossaryTerms { DataLoadingDelegate = () => data };
            Assert.Equal("Add a Client to the Offices", terms.Translate("Add a <Client> to the <Offices>"));

            int changes = 0;
            terms.GlossaryTermsChanged += (s, e) => changes++;
            data = TermData((int)CustomTerm.Client, "Customer", "Customers");
            terms.Refresh();

            Assert.Equal(1, changes);
            Assert.Equal("Add a Customer, list Customers", terms.Translate("Add a <Client>, list <Clients>"));
            // ClientEntity picks up the same custom text as Client.
            Assert.Equal("Customer", terms.GetGlossaryTerm(CustomTerm.ClientEntity).Singular);
        }

        [Fact]
        public void DefaultTermsOverrideCustomTermsAndUnknownTokensStay()
        {
            var terms = new GlossaryTerms { DataLoadingDelegate = () => TermData((int)CustomTerm.Staff, "Employee", "") };
            Assert.Equal("Employee", terms.GetGlossaryTerm(CustomTerm.Staff).Singular);
            Assert.Equal("Staff", terms.GetGlossaryTerm(CustomTerm.Staff).Plural); // empty custom text falls back
            // Passing true as the third argument returns the default term even though a custom one
            // is loaded.
            Assert.Equal("Staff", terms.GetGlossaryTerm(CustomTerm.Staff, null, true).Singular);

            int changes = 0;
            terms.GlossaryTermsChanged += (s, e) => changes++;
            terms.UseDefaultTerms = true;
            Assert.Equal(1, changes);
            // Tokens with no known term are left exactly as written, brackets included.
            Assert.Equal("Staff <Pending> <T>", terms.Translate("<Staff> <Pending> <T>"));
            // Refresh(true) also clears UseDefaultTerms, so the custom "Employee" text is used
            // again.
            terms.Refresh(true);
            Assert.False(terms.UseDefaultTerms);
            Assert.Equal("Employee", terms.Translate("<Staff>"));
        }
    }
}
