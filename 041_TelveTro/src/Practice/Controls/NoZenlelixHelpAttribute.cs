using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls {
	/// <summary>
	/// Controls marked with this attribute will not have their ZENLELIX
	/// status checked when the Help buttons are clicked.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public sealed class NoZenlelixHelpAttribute : Attribute {
		#region Constructors

		public NoZenlelixHelpAttribute() {
			// Reason is never null; it is empty when none was given.
			this.Reason = String.Empty;
		}
		/// <summary>
		/// A null reason breaks the NotNull contract on Reason.
		/// </summary>
		public NoZenlelixHelpAttribute( [NotNull] string reason ) {
			this.Reason = reason;
		}

		#endregion

		#region Properties

		[NotNull]
		public string Reason { get; private set; }

		#endregion
	}
}
