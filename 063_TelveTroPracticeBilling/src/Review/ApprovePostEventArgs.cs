using System;

namespace TelveTro.Practice.Billing.Review
{
	/// <summary>
	/// Contains the arguments related to the Approve/Post toolbar action.
	/// </summary>
	public class ApprovePostEventArgs : EventArgs
	{
		private readonly bool _approvePost;
        public ApprovePostEventArgs(bool approvePost)
		{
            _approvePost = approvePost;
		}

	    /// <summary>
        /// True if the user has clicked 'approve', false for the 'post' button.
	    /// </summary>
		public bool ApprovePost
		{
			get { return _approvePost; }
		}
	}
}
