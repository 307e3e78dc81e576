// Stand-in for the missing TelveTro.Common.Requirements: written from this program's calls.
using System;
using TelveTro.Common.Log;

namespace TelveTro.Common
{
    /// <summary>Prerequisites the program needs installed, and the way out when one seems to be missing.</summary>
    public static class Requirements
    {
        public sealed class Requirement
        {
            public Requirement(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public override string ToString()
            {
                return Name;
            }
        }

        public static Requirement Cpp2010ServicePack1Redistributablex86()
        {
            return new Requirement("Microsoft Visual C++ 2010 SP1 Redistributable Package (x86)");
        }

        /// <summary>Logs the failure with the prerequisite that probably causes it and ends the program.</summary>
        public static void QuitWithSuspectRequirement(Exception exception, Requirement requirement)
        {
            Logger.Error(StringFormatter.Format("A required component may be missing or damaged: {0}. Install it and start the program again. {1}",
                requirement == null ? string.Empty : requirement.Name, exception == null ? string.Empty : exception.Message));
            Environment.Exit(1);
        }
    }
}
