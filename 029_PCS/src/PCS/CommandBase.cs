/*
 * Holds the name and description each command passes in, which the commands show in their usage
 * text.
 */
namespace PCS
{
    internal class CommandBase
    {
        public CommandBase(string actionName, string description)
        {
            this.Name = actionName;
            this.Description = description;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
    }
}
