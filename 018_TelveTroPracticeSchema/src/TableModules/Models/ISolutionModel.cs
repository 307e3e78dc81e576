/*
 * A settable solution type name and target for a model.
 */
namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface ISolutionModel {
        string SolutionTypeName { get; set; }
        string Target { get; set; }
    }
}
