/*
 * Gets custom field values by key and sets them through an ICommonDataService.
 */
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface IModelBaseWithCustomFields {
        object GetCustomValue(int customFieldKey );

        void SetCustomValue(ICommonDataService dataService, int customFieldKey, object value );
    }
}
