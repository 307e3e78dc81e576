/*
 * Wraps one term DataRow for editing the singular and plural wording of a glossary term, falling
 * back to the GlossaryTerms defaults when the row's columns are blank. The setters store an empty
 * string whenever the new text is blank or equals the default, so a column holds text only when it
 * really overrides the default. OneIsDefault and OtherIsDefault rely on that.
 */
using System;
using System.ComponentModel;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.Models
{
   public class TermSetupModel : IDataErrorInfo
   {
      private readonly DataRow _termRow;
      private readonly CustomTerm _customTerm;

      public TermSetupModel(DataRow termRow)
      {
         _termRow = termRow;
         // The term key is read once as a CustomTerm; every glossary lookup in this class uses it.
         _customTerm = _termRow.Field<CustomTerm>((string)TermEntity.TermKey);
      }

      public int TermKey
      {
         get { return (int) _customTerm; }
      }

      public string Description
      {
         get
         {
            string description = _termRow.Field<string>((string) TermEntity.Description);
            string[] termId = description.Split(':');
            // Only the colons in the stored description are counted, and each level adds four
            // spaces before the glossary singular. Example: "a:b:c" splits into 3 parts, so level
            // 2 and 8 spaces.
            int level = termId.Length - 1;
            description = new string(/* Unicode space */ '\u0020', 4*level) + GlossaryTerms.Instance.GetGlossaryTerm(_customTerm).Singular;

            return description;
         }
      }

      public string One
      {
         get
         {
            string singular = _termRow.Field<string>((string) TermEntity.Singular);
            if (String.IsNullOrWhiteSpace(singular))
            {
               singular = GlossaryTerms.Instance.GetGlossaryTerm(_customTerm).Singular;
            }

            return singular;
         }
         set
         {
            // Text equal to the default is stored as empty, keeping the row free of redundant
            // overrides. The comparison is culture-aware and case-sensitive, so "client" differs
            // from "Client".
            if (String.IsNullOrWhiteSpace(value) ||
                 String.Compare(value, GlossaryTerms.Instance.GetGlossaryTerm(_customTerm).Singular, false, Formatter.CurrentCulture) == 0)
            {
               value = String.Empty;
            }

            // The column is written only when the stored text actually differs. A DBNull column
            // reads as null, and null compares unequal to "", so clearing a null column still
            // writes "".
            if (String.Compare(_termRow.Field<string>((string) TermEntity.Singular), value, false, Formatter.CurrentCulture) != 0)
            {
               _termRow[(string) TermEntity.Singular] = value;
            }
         }
      }

      public string Other
      {
         get
         {
            string plural = _termRow.Field<string>((string) TermEntity.Plural);
            if (String.IsNullOrWhiteSpace(plural))
            {
               plural = GlossaryTerms.Instance.GetGlossaryTerm(_customTerm).Plural;
            }

            return plural;
         }
         set
         {
            if (String.IsNullOrWhiteSpace(value) || 
                 String.Compare(value, GlossaryTerms.Instance.GetGlossaryTerm(_customTerm).Plural, false, Formatter.CurrentCulture) == 0)
            {
               value = String.Empty;
            }

            if (String.Compare(_termRow.Field<string>((string) TermEntity.Plural), value, false, Formatter.CurrentCulture) != 0)
            {
               _termRow[(string) TermEntity.Plural] = value;
            }
         }
      }

      public bool OneIsDefault
      {
         // True whenever the stored singular is blank, which the setter guarantees for text that
         // equals the default.
         get { return String.IsNullOrWhiteSpace(_termRow.Field<string>((string)TermEntity.Singular)); }
      }

      public bool OtherIsDefault
      {
         get { return String.IsNullOrWhiteSpace(_termRow.Field<string>((string) TermEntity.Plural)); }
      }

      public string this[string columnName]
      {
         get
         {
            switch (columnName)
            {
               case "One":
                  return _termRow.GetColumnError((string) TermEntity.Singular);
               case "Other":
                  return _termRow.GetColumnError((string) TermEntity.Plural);
               default:
                  return String.Empty;
            }
         }
      }

      public string Error
      {
         // ReSharper disable once PossibleNullReferenceException
         get { return _termRow.RowError; }
      }
   }
}
