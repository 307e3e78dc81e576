/*
 * Contract for a named, described command that runs on string arguments and returns an integer.
 */
using System.Collections.Generic;

namespace PCS
{
    internal interface ICommand
    {
        string Name { get; }
        string Description { get; }
        int Execute(IEnumerable<string> args);
    }
}
