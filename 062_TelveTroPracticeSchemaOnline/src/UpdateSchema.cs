using TelveTro.Common.SchemaUpdateTools;
using System;
using System.Data.SqlClient;
using System.Globalization;

namespace TelveTro.PracticeSchema.Online
{
    internal static class UpdateSchema
    {
        /// <summary>
        /// Starts a step from an explicit prior version.
        /// </summary>
        public static UpdateFrom From(string version)
        {
            return new UpdateFrom(new Version(version));
        }

        /// <summary>
        /// Infers the prior version by taking one from the build number. Example: "5.4.7" gives
        /// 5.4.6.
        /// </summary>
        public static UpdateAction To(string version)
        {
            var afterVersion = new Version(version);
            return new UpdateAction(afterVersion, PriorVersion(afterVersion));
        }

        private static Version PriorVersion(Version version)
        {
            // Only three-part versions with a build of 1 or more qualify; anything else throws.
            if (version.Revision == -1 && version.Build > 0)
                return new Version(version.Major, version.Minor, checked(version.Build - 1));

            throw new ArgumentException("Bad version format.", "version");
        }
    }

    internal class UpdateFrom
    {
        private readonly Version BeforeVersion;

        internal UpdateFrom(Version beforeVersion)
        {
            BeforeVersion = beforeVersion;
        }

        public UpdateAction To(string version)
        {
            return new UpdateAction(new Version(version), BeforeVersion);
        }
    }

    /// <summary>
    /// An immutable update step. ByRunning and IsMergeOf return new instances rather than changing
    /// this one.
    /// </summary>
    internal sealed class UpdateAction : IUpdateAction
	{
		private readonly System.Collections.Generic.IEnumerable<Action<SqlCommand>> _actions;

		/// <summary>
		/// Opens the resource straight away so that a wrong name fails while steps are defined
		/// rather than during an update.
		/// </summary>
		public static Action<SqlCommand> Resource(string resourceName)
		{
			using (var tr = DatabaseUpdater.GetResourceReader(resourceName))
			{
				// just checking that we can, but discarding the content
			}

			return command => DatabaseUpdater.ExecuteBatch(command, resourceName);
		}

        internal UpdateAction(Version version, Version beforeVersion, Version mergeAfterVersion = null, Version mergeBeforeVersion = null, System.Collections.Generic.IEnumerable<Action<SqlCommand>> actions = null)
        {
            BeforeVersion = beforeVersion;
            AfterVersion = version;
            _actions = actions;
			// The two merge versions must both be set or both be null.
			if ((mergeAfterVersion == null && mergeBeforeVersion == null) || (mergeAfterVersion != null && mergeBeforeVersion != null))
			{
				MergeAfterVersion = mergeAfterVersion;
				MergeBeforeVersion = mergeBeforeVersion;
			}
			else
			{
				throw new ArgumentException("mergeAfterVersion and mergeBeforeVersion must both be specified if either is.", "mergeAfterVersion");
			}
        }

		/// <summary>
		/// The starting version of the merged transition, if this update is a merge.
		/// </summary>
		public Version MergeBeforeVersion { get; private set; }

		/// <summary>
		/// The resulting version of the merged transition, if this update is a merge.
		/// </summary>
		public Version MergeAfterVersion { get; private set; }

        /// <summary>
        /// A version that must be current (or older) in the database to perform this update.
        /// </summary>
        public Version BeforeVersion { get; private set; }

        /// <summary>
        /// A version to become current after performing this update.
        /// </summary>
        public Version AfterVersion { get; private set; }

        /// <summary>
        /// Execute the actions the update is configured to perform (against an
        /// existing connected SqlCommand).
        /// </summary>
        /// <param name="command">The SqlCommand object, which must be connected, to provide context for the upgrade.</param>
        public void Execute(SqlCommand command)
        {
            ExecuteActions(command, _actions);
        }

		private static void ExecuteActions(SqlCommand command, System.Collections.Generic.IEnumerable<Action<SqlCommand>> actions)
		{
			if (actions == null)
				return;

			foreach (var action in actions)
			{
				if (action != null)
					action(command);
			}
		}

		public UpdateAction ByRunning(params Action<SqlCommand>[] actions)
        {
            if (actions == null)
                throw new ArgumentNullException("actions");
            if (actions.Length == 0)
                throw new ArgumentOutOfRangeException("actions");
            // Only one set of actions is allowed per step; a second call would silently replace
            // the first set.
            if (_actions != null)
                throw new InvalidOperationException("ByRunning can only be called once.");

			return new UpdateAction(AfterVersion, BeforeVersion, MergeAfterVersion, MergeBeforeVersion, actions);
        }

        public UpdateAction ByRunning(params string[] resourceNames)
        {
            return ByRunning(System.Linq.Enumerable.ToArray(
				System.Linq.Enumerable.Select(resourceNames, resourceName => Resource(resourceName))));
        }

        /// <summary>
        /// If a step such as V5.3.6.217->5.4.0.001 is merged, then the release version of 5.3.6 arrives at
        /// the change in which the 5.4.0.001->5.3.6.217 merged update lived (had it not been merged), 
        /// then the merged step will not be applied to that customer upon release, and an alternate step
        /// must be applied.
        /// </summary>
        public UpdateAction ByRunningIfMergedStepSkipped(params Action<SqlCommand>[] actions)
        {
            if (MergeAfterVersion == null || MergeBeforeVersion == null)
                throw new InvalidOperationException("Required to be an IsMergeOf action.");

            var mergeAfterVersionString = MergeAfterVersion.ToString();
            var mergeBeforeVersionString = MergeBeforeVersion.ToString();

			// Runs the alternate actions only if the database never passed through the merged
			// transition.
			Action<SqlCommand> customAction = command =>
			{
				if (!DatabaseUpdater.HasBeenInStep(command, mergeAfterVersionString, mergeBeforeVersionString))
				{
					ExecuteActions(command, actions);
				}
			};

			return ByRunning(customAction);
        }

        public UpdateAction ByRunningIfMergedStepSkipped(params string[] resourceNames)
        {
			return ByRunningIfMergedStepSkipped(System.Linq.Enumerable.ToArray(
				System.Linq.Enumerable.Select(resourceNames, resourceName => Resource(resourceName))));
		}

        public UpdateAction IsMergeOf(string mergeTransition)
        {
            if (MergeAfterVersion != null || MergeBeforeVersion != null)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                    "This object already represents a merge of the {0}->{1} transition.",
                    MergeBeforeVersion, MergeAfterVersion));

            var parts = mergeTransition.Split(new[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                throw new ArgumentException("Needs to be like 1.2.3.4->5.6.7.8", "mergeTransition");

            return new UpdateAction(AfterVersion, BeforeVersion, new Version(parts[1]), new Version(parts[0]), _actions);
        }
	}
}
