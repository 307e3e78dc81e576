/*
 * Table module for the Education_Accountancy_Category table, taking all its behaviour from
 * DescriptionTableModule.
 */
#region

using System.Data;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
  public class EducationAccountancyCategory : DescriptionTableModule
  {
    public EducationAccountancyCategory(DataSet data, IDataService dataService)
      : base(data, "Education_Accountancy_Category", dataService)
    {
    }
  }
}
