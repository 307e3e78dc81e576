// The glossary engine (missing from the tree): written from this program's calls. It holds the firm's
// custom names for its terms (the Term table: term_KEY, singular, plural), falls back to the default
// texts in GlossaryStrings, and replaces the tokens "<Term>" and "<Terms>" in texts.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TelveTro.Common.Glossary
{
    public class GlossaryTerms
    {
        /// <summary>A term the glossary defines, with its tokens and default texts.</summary>
        public class SingleTerm
        {
            public CustomTerm code;
            public string tokenSingular;
            public string tokenPlural;
            public string defaultSingular;
            public string defaultPlural;
        }

        static readonly GlossaryTerms _instance = new GlossaryTerms();
        static readonly Regex TokenRegex = new Regex(@"<(\w+)>", RegexOptions.Compiled);

        // The names of the codes Firm (1) .. CPECourse (41): the tokens and GlossaryStrings keys (aliases share the values).
        static readonly string[] DefinedNames =
        {
            "Firm", "ServiceTax", "SalesTax", "ServiceCharge", "Benefit", "Office", "Staff", "StaffType",
            "Department", "Supervisor", "Client", "Principal", "Partner", "Manager", "Associate", "Entity",
            "IndustryCode", "Engagement", "EngagementType", "Activity", "ActivityCategory", "Expense",
            "ExpenseType", "BankAccount", "Contact", "ContactCategory", "Interaction", "InteractionNote",
            "InteractionPhoneCall", "InteractionPhoneMessage", "ScheduleItem", "ScheduledPhoneCall",
            "ScheduledBenefit", "Meeting", "ToDo", "Project", "ProjectTask", "ProjectResponsible",
            "ProjectAssigned", "Employee", "CPECourse"
        };

        readonly object _sync = new object();
        Dictionary<int, GlossaryTerm> _customTerms;
        bool _useDefaultTerms;
        bool _loading;
        CultureInfo _currentUICulture;

        public static GlossaryTerms Instance => _instance;

        /// <summary>Returns the Term data set (term_KEY, singular, plural); read on first use and on Refresh.</summary>
        public Func<DataSet> DataLoadingDelegate { get; set; }

        public event EventHandler<GlossaryTermsChangedEventArgs> GlossaryTermsChanged;

        /// <summary>The culture of the default texts when a caller gives none.</summary>
        public CultureInfo CurrentUICulture
        {
            get => _currentUICulture ?? CultureInfo.CurrentUICulture;
            set
            {
                _currentUICulture = value;
                OnGlossaryTermsChanged();
            }
        }

        /// <summary>True shows the default texts instead of the firm's own terms.</summary>
        public bool UseDefaultTerms
        {
            get => _useDefaultTerms;
            set
            {
                if (_useDefaultTerms == value) return;
                _useDefaultTerms = value;
                OnGlossaryTermsChanged();
            }
        }

        public GlossaryTerm Client => GetGlossaryTerm(CustomTerm.Client);
        public GlossaryTerm ClientCategory => GetGlossaryTerm(CustomTerm.ClientCategory);
        public GlossaryTerm Department => GetGlossaryTerm(CustomTerm.Department);
        public GlossaryTerm Staff => GetGlossaryTerm(CustomTerm.Staff);
        public GlossaryTerm Activity => GetGlossaryTerm(CustomTerm.Activity);
        public GlossaryTerm Engagement => GetGlossaryTerm(CustomTerm.Engagement);

        /// <summary>The terms whose tokens texts may hold, in the order of GlossaryStrings.</summary>
        public static IEnumerable<SingleTerm> DefinedTerms
        {
            get
            {
                for (int i = 0; i < DefinedNames.Length; i++)
                {
                    string name = DefinedNames[i];
                    var code = (CustomTerm)(i + 1);
                    var term = DefaultTerm(code, null);
                    yield return new SingleTerm
                    {
                        code = code, tokenSingular = "<" + name + ">", tokenPlural = "<" + name + "s>",
                        defaultSingular = term.Singular, defaultPlural = term.Plural
                    };
                }
            }
        }

        public GlossaryTerm this[CustomTerm customTerm] => GetGlossaryTerm(customTerm);

        public GlossaryTerm GetGlossaryTerm(CustomTerm customTerm) => GetGlossaryTerm(customTerm, null, null);

        public GlossaryTerm GetGlossaryTerm(CustomTerm customTerm, CultureInfo culture) => GetGlossaryTerm(customTerm, culture, null);

        /// <summary>
        /// The firm's term (an empty text falls back to the default one), or the default term when
        /// <paramref name="useDefaultTerms"/> (or, when null, <see cref="UseDefaultTerms"/>) is true.
        /// </summary>
        public GlossaryTerm GetGlossaryTerm(CustomTerm customTerm, CultureInfo culture, bool? useDefaultTerms)
        {
            var term = DefaultTerm(customTerm, culture ?? CurrentUICulture);
            if (useDefaultTerms ?? UseDefaultTerms) return term;
            GlossaryTerm custom;
            if (LoadedTerms().TryGetValue((int)customTerm, out custom))
            {
                if (!String.IsNullOrEmpty(custom.Singular)) term.Singular = custom.Singular;
                if (!String.IsNullOrEmpty(custom.Plural)) term.Plural = custom.Plural;
            }
            return term;
        }

        public string Translate(string text) => Translate(text, null, null);

        public string Translate(string text, CultureInfo culture) => Translate(text, culture, null);

        /// <summary>Replaces each token "&lt;Term&gt;" by the term's singular and "&lt;Terms&gt;" by its plural.</summary>
        public string Translate(string text, CultureInfo culture, bool? useDefaultTerms)
        {
            if (String.IsNullOrEmpty(text) || text.IndexOf('<') < 0) return text;
            return TokenRegex.Replace(text, match =>
            {
                string name = match.Groups[1].Value;
                bool plural = false;
                int index = Array.IndexOf(DefinedNames, name);
                if (index < 0 && name.EndsWith("s", StringComparison.Ordinal))
                {
                    index = Array.IndexOf(DefinedNames, name.Substring(0, name.Length - 1));
                    plural = true;
                }
                if (index < 0) return match.Value;
                var term = GetGlossaryTerm((CustomTerm)(index + 1), culture, useDefaultTerms);
                return plural ? term.Plural : term.Singular;
            });
        }

        public void Refresh() => Refresh(false);

        /// <summary>Reloads the firm's terms (at log-in <paramref name="resetDefaultTerms"/> turns the default terms off) and tells the listeners.</summary>
        public void Refresh(bool resetDefaultTerms)
        {
            lock (_sync) _customTerms = null;
            if (resetDefaultTerms) _useDefaultTerms = false;
            OnGlossaryTermsChanged();
        }

        protected virtual void OnGlossaryTermsChanged()
        {
            GlossaryTermsChanged?.Invoke(this, new GlossaryTermsChangedEventArgs());
        }

        Dictionary<int, GlossaryTerm> LoadedTerms()
        {
            lock (_sync)
            {
                var terms = new Dictionary<int, GlossaryTerm>();
                // While the loader runs (it may show translated texts itself) the default terms apply.
                if (_customTerms != null || _loading) return _customTerms ?? terms;
                DataSet data;
                _loading = true;
                try
                {
                    data = DataLoadingDelegate?.Invoke();
                }
                finally
                {
                    _loading = false;
                }
                DataTable table = data == null ? null : data.Tables.Contains("Term") ? data.Tables["Term"] : data.Tables.Count > 0 ? data.Tables[0] : null;
                if (table != null && table.Columns.Contains("term_KEY"))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted || row["term_KEY"] is DBNull) continue;
                        terms[Convert.ToInt32(row["term_KEY"], CultureInfo.InvariantCulture)] =
                            new GlossaryTerm(row["singular"] as string, row["plural"] as string);
                    }
                }
                // Without a loader nothing is cached, so terms set up later are still read.
                if (DataLoadingDelegate != null) _customTerms = terms;
                return terms;
            }
        }

        /// <summary>The default texts: GlossaryStrings' "Name__ONE"/"Name__OTHER", else the words of the code's name.</summary>
        static GlossaryTerm DefaultTerm(CustomTerm customTerm, CultureInfo culture)
        {
            int value = (int)customTerm;
            string name = value >= 1 && value <= DefinedNames.Length ? DefinedNames[value - 1] : customTerm.ToString();
            string singular = GlossaryStrings.ResourceManager.GetString(name + "__ONE", culture);
            string plural = GlossaryStrings.ResourceManager.GetString(name + "__OTHER", culture);
            if (singular == null)
            {
                singular = Regex.Replace(name.Replace('_', ' '), "(?<=[a-z])(?=[A-Z])", " ").Trim();
                plural = Regex.IsMatch(singular, "[^aeiou]y$") ? singular.Substring(0, singular.Length - 1) + "ies"
                    : singular.EndsWith("s", StringComparison.Ordinal) ? singular : singular + "s";
            }
            return new GlossaryTerm(singular, plural ?? singular);
        }
    }
}
