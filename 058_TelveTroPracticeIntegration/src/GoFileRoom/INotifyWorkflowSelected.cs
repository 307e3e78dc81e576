/*
 * Callback contract for being told which Workflow was selected.
 */
namespace TelveTro.Practice.Integration.GoFileRoom
{
    public interface INotifyWorkflowSelected
    {
        void WorkflowSelected(Workflow workflow);
    }
}
