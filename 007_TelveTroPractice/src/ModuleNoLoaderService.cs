using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Services;

namespace TelveTro.Practice
{
    /// <summary>
    /// Module loader that loads nothing: the program's parts are referenced, not found from configuration.
    /// </summary>
    public class ModuleNoLoaderService : IModuleLoaderService
    {
        public void Load(WorkItem workItem, params IModuleInfo[] modules)
        {
        }
    }
}
