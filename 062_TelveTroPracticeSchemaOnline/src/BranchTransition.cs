using System.Collections.Generic;

namespace TelveTro.PracticeSchema.Online
{
    /// <summary>
    /// Describes how one branch passes into the next: any of the listed last versions may lead to
    /// FirstVersionOfNextBranch.
    /// </summary>
    internal class BranchTransition
    {
        public readonly ICollection<string> AcceptableLastVersionsOfLastBranch;
        public readonly string FirstVersionOfNextBranch;
        /// <summary>
        /// When false, the transition is not enforced, so databases that never passed through it
        /// are still accepted.
        /// </summary>
        public readonly bool Required;

        public BranchTransition(ICollection<string> acceptableLastVersionsOfLastBranch,
                                string firstVersionOfNextBranch,
                                /* This last parameter indicates whether we should actually enforce
                                 * this transition or not.  In the event that we specify all new
                                 * transitions, we won't be able to force customers that were not in
                                 * the system when the transition was introduced to pass through it
                                 * going forward (because essentially all of them have already passed
                                 * through this transition).  1 May 2013. */
                                bool requiredToHaveBeenInFirstVersionOfNextBranch = true)
        {
            AcceptableLastVersionsOfLastBranch = acceptableLastVersionsOfLastBranch;
            FirstVersionOfNextBranch = firstVersionOfNextBranch;
            Required = requiredToHaveBeenInFirstVersionOfNextBranch;
        }
    }
}
