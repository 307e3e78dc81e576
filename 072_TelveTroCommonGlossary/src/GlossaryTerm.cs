/*
 * Pairs a singular and a plural string for one term, each readable and replaceable on its own.
 */
namespace TelveTro.Common.Glossary
{
    public class GlossaryTerm
    {
        string _singular;
        string _plural;

        /// <summary>
        /// Stores both arguments as given, without null checks.
        /// </summary>
        public GlossaryTerm(string singular, string plural)
        {
            _singular = singular;
            _plural = plural;
        }

        public string Singular
        {
            get { return _singular; }
            set { _singular = value; }
        }

        public string Plural
        {
            get { return _plural; }
            set { _plural = value; }
        }
    }
}
