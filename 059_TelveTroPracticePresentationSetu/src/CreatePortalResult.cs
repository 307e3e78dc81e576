using System;
using System.Windows.Forms;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Simple class to store the outcome of creating a portal or checking portal status
    /// </summary>
    public class CreatePortalResult
    {
        /// <summary>
        /// All three default to false or null, so a new result means no retry, no ignored failure
        /// and no portal user.
        /// </summary>
        public Boolean IgnoreFailure { get; set; }
        public Boolean Retry { get; set; }
        public int? PortalUserKey { get; set; }

        public CreatePortalResult()
        {
            this.IgnoreFailure = false;
            this.Retry = false;
            this.PortalUserKey = null;
        }
    }
}
