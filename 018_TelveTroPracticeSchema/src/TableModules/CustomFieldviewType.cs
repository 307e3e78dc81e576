/*
 * Applies the description-only module's single description rule to the "Custom_Fieldview_Type"
 * table.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class CustomFieldviewType : DescriptionTableModule
    {

        public CustomFieldviewType(DataSet data, IDataService dataService) :
            base(data, "Custom_Fieldview_Type", dataService)
        {
        }
    }
}
