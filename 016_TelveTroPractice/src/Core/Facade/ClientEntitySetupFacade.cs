/*
 * Setup facade for client entity groupings that blocks editing or deleting system-defined rows and
 * validates through the client entity table module over the whole data set.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
  public class ClientEntitySetupFacade : GroupingSetupFacade
  {
    public override bool CanEdit(DataRow row)
    {
      return !CheckIsSystemDefinedRow(row);
    }

    public override bool CanDelete(DataRow row)
    {
      return !CheckIsSystemDefinedRow(row);
    }

    public override bool Validate(DataSet dataSet)
    {
      var entity = new Entity(dataSet, DataService);
      bool result = entity.DataValidation();
      return result;
    }

    /// <summary>
    /// Besides answering CanEdit and CanDelete, a system-defined row is given a RowError built from
    /// the glossary's singular terms for client and client entity, so the refusal shows on that
    /// row.
    /// </summary>
    static bool CheckIsSystemDefinedRow(DataRow row)
    {
      if (Entity.IsSystemDefinedRow(row))
      {
        row.RowError = StringFormatter.Format(
            FacadeStrings.ClientEntitySetupFacade_CannotChangeSystemRow,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientEntity).Singular
          );
        return true;
      }
      return false;
    }
  }
}
