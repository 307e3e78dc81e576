/*
 * Contract for preparing a list control, passed as object, from a field item.
 */
namespace TelveTro.Practice.Presentation.FieldItems {
    public interface IListFieldControlInitializer {

        bool InitializeListControl(object control, FieldItem fieldItem);
    }
}
