/*
 * Table module binding the Education_Accountancy_Type table to the shared description-table
 * behaviour of DescriptionTableModule; it adds no members of its own.
 */
#region

using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Settings;
using static TelveTro.PracticeSchema.Entities;
using EWSoftware.PDI.Objects;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
  public class EducationAccountancyType : DescriptionTableModule
  {
    public EducationAccountancyType(DataSet data, IDataService dataService)
      : base(data, "Education_Accountancy_Type", dataService)
    {
    }
  }
}
