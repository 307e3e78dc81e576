namespace TelveTro.Common.Services.Cab
{
    using Microsoft.Practices.CompositeUI;

    /// <summary>
    /// Holds useful extension methods for manipulating work items.
    /// </summary>
    public static class CommonWorkItemExtensions
    {
        /// <summary>
        /// Executes the specified command if it exists
        /// </summary>
        /// <param name="workItem">Form for which the command to execute</param>
        /// <param name="commandName">Name of command to execute</param>
        /// <returns>True for command execution, else False</returns>
        public static bool ExecuteCommand(this WorkItem workItem, string commandName)
        {
            if (!string.IsNullOrEmpty(commandName) && workItem != null && workItem.Commands.Contains(commandName))
            {
                workItem.Commands[commandName].Execute();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the work items' controller and work items in its work item tree can be
        /// systematically managed.
        /// </summary>
        public static bool ExcludeWorkItemDuringManagement(this WorkItem workItem)
        {
            // Only the presence of the key matters; any non-null value excludes the work item.
            return workItem.State["topic://ExcludeFromWorkItemManagement"] != null;
        }

        /// <summary>
        /// Sets this work item's state to indicate its controller and work items in its work item tree
        /// cannot be systematically managed.
        /// </summary>
        public static void SetWorkItemToBeExcludedDuringManagement(this WorkItem workItem)
        {
            workItem.State["topic://ExcludeFromWorkItemManagement"] = true;
        }
    }
}
