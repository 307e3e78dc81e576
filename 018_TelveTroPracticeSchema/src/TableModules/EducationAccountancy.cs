/*
 * Table module for the Education_Accountancy table, taking all its behaviour from
 * DescriptionTableModule.
 */
#region

using System.Data;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
  public class EducationAccountancy : DescriptionTableModule
  {
    public EducationAccountancy(DataSet data, IDataService dataService)
      : base(data, "Education_Accountancy", dataService)
    {
    }
  }
}
