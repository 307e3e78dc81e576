using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;


namespace TelveTro.Common.SchemaUpdateTools
{
	/// <summary>
	/// Holds one version's definition. Dummy and Invalid exclude Script and Code, and Invalid also
	/// excludes Equivalence, as the marking methods assert.
	/// </summary>
	internal class SchemaUpdateStep
	{
		public SchemaUpdateStep()
		{
		}

        public bool Invalid;
        public bool Dummy;
        public string Script;
        public SchemaUpdateStepAction Code;
        public Version Equivalence;
    }

    /// <summary>
    /// Base class for classes representing a branch of a database schema.
    /// </summary>
    public abstract class DatabaseSchemaBranch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseSchemaBranch"/> class.
        /// </summary>
        /// <param name="lastVersion">The latest database schema version in this branch (also the minimum schema version a database will be updated to, if it is brought current using this schema version).</param>
        /// <param name="scriptRegex">The regular expression used to identify update scripts in the assembly resources.</param>
        /// <param name="resourceAssembly">The assembly where scripts and other resources associated with this database branch are to be found.</param>
        /// <remarks>
        /// The <paramref name="scriptRegex"/> argument should be a <see cref="Regex"/> instance with a named group "UpdateStep".
        /// The value captured by that group is used to determine the build number of a version in this schema branch.  This
        /// is likely to be used as Regex("MyDatabasePreUpdateStep(?&lt;UpdateStep&gt;\\d+).sql", RegexOptions.Compiled|RegexOptions.Singleline).
        /// Note that the regular expression is intended to capture a build number -- don't incorporate the database version number itself in the regular expression.
        /// </remarks>
        protected DatabaseSchemaBranch(Version lastVersion, Regex scriptRegex, Assembly resourceAssembly)
        {
            if (lastVersion == null)
                throw new ArgumentNullException(nameof(lastVersion));

            if (scriptRegex == null)
                throw new ArgumentNullException(nameof(scriptRegex));

            // The named group carries the build number of each script, so a pattern without it
            // could never map a script to a version.
            if (scriptRegex.GroupNumberFromName(UpdateStepRegexGroupName) == -1)
                throw new ArgumentOutOfRangeException(nameof(scriptRegex), "Regular expression for recognizing update script resource must include an UpdateStep group. See DatabaseSchemabranch constructor documentation.");

            if (resourceAssembly == null)
                throw new ArgumentNullException(nameof(resourceAssembly));

            _correctVersion = lastVersion;
            BranchVersion = ToBranchVersion(lastVersion);
            _updateScriptPattern = scriptRegex;
            _resourceAssembly = resourceAssembly;
			// Resource names in the assembly are prefixed with the assembly name and a dot;
			// ExecuteScript and LoadResourceString add this prefix to short names, while scripts
			// found by the regex already carry their full names.
			_resourcePrefix = _resourceAssembly.GetName().Name + ".";

			// Gather the definitions for all the update steps so we can find obsolete versions.
			GatherStepDefinitions();
        }

        internal void ProposeUpdate(IList<Version> proposedVersions, ICollection<SchemaUpdateStepAction> steps, Version targetVersion)
        {
            RequireValidSchemaVersionInThisBranch(targetVersion, nameof(targetVersion));
            Version originalDatabaseVersion = DatabaseSchemaUpdater.FindBranchVersion(BranchVersion, proposedVersions);

            foreach (KeyValuePair<Version, SchemaUpdateStep> item in UpdateSteps)
            {
                Version currentVersion = item.Key;
                // Versions the database already has in this branch are skipped; if the database
                // has none, FindBranchVersion's result decides how many steps are planned.
                if (currentVersion <= originalDatabaseVersion)
                    continue;

                SchemaUpdateStep step = item.Value;
                // Invalid versions produce no step and no record, so a database planned through
                // this branch never reaches them.
                if (step.Invalid)
                    continue;

                // Each step begins with a progress message; currentVersion and step are
                // loop-local, so every delegate captures its own values.
                SchemaUpdateStepAction statement = delegate(DbCommand _)
                {
                    _updater.IndicateProgress(string.Format(CultureInfo.InvariantCulture, SchemaUpdateToolsStrings.DatabaseSchemaBranch_UpdatingToVersionNumber(CultureInfo.InvariantCulture), currentVersion));
                };

                // A step runs its own script or code only when it has no equivalence, or when the
                // database's version in the equivalent branch is still below that equivalent
                // version; otherwise only progress and the version record run, so the fuller
                // schema is skipped rather than applied twice.
                if (step.Equivalence == null || DatabaseSchemaUpdater.FindBranchVersion(ToBranchVersion(step.Equivalence), proposedVersions) < step.Equivalence)
                {
                    if (step.Script != null)
                        statement += delegate(DbCommand cmd) { SchemaTools.ExecuteScriptResource(cmd, _resourceAssembly, step.Script); };
                    else if (step.Code != null)
                        statement = step.Code;
                    if (step.Equivalence != null)
                        SetBranchVersion(step.Equivalence, proposedVersions);
                }

                statement += delegate(DbCommand cmd) { _updater.RecordUpdateStep(cmd, currentVersion); };

                // The proposed list is updated as steps are planned, so FindBranchVersion calls
                // for later steps see the versions this plan will already have produced.
                SetBranchVersion(currentVersion, proposedVersions);
                steps.Add(statement);

                // Steps are visited in ascending version order from the SortedDictionary, so
                // stopping here leaves every version above the target unplanned.
                if (currentVersion == targetVersion)
                    break;
            }
        }

        private SortedDictionary<Version, SchemaUpdateStep> UpdateSteps => _updateSteps;

		private void GatherStepDefinitions()
		{
			_updateSteps = new SortedDictionary<Version, SchemaUpdateStep>();

            // Every build from BranchVersion's build + 1 through CorrectVersion gets an empty
            // slot. BranchVersion has Build -1, so for lastVersion 3.2.4 the slots are 3.2.0
            // through 3.2.4.
            for (Version stepVersion = IncrementSchemaVersion(BranchVersion); stepVersion <= CorrectVersion; stepVersion = IncrementSchemaVersion(stepVersion))
				_updateSteps.Add(stepVersion, new SchemaUpdateStep());

			foreach (string manifestResourceName in _resourceAssembly.GetManifestResourceNames())
            {
                Match match = _updateScriptPattern.Match(manifestResourceName);
                if (!match.Success)
                    continue;
                // The captured group becomes the build number; a value that is not an integer
                // throws here and aborts construction.
                int stepNum = Convert.ToInt32(match.Groups[UpdateStepRegexGroupName].Value, CultureInfo.InvariantCulture);
                Version schemaVersion = ToSchemaVersion(BranchVersion, stepNum);
                // Scripts or methods above the last version are left out, and a trace assertion
                // reports them.
                if (schemaVersion <= CorrectVersion)
                    AddUpdateStepScript(schemaVersion, manifestResourceName);
                else
                    Trace.Assert(false, "Ignoring schema update script for " + schemaVersion);
            }
            Type type = GetType();
			Type customAttributeType = typeof(SchemaUpdateStepAttribute);
			// Only public methods are returned by GetMethods(), and AddUpdateStepDelegate requires
			// public, non-virtual, non-abstract methods.
			foreach (MethodInfo method in type.GetMethods())
            {
                if (!(Attribute.GetCustomAttribute(method, customAttributeType) is SchemaUpdateStepAttribute attribute))
                    continue;
                // A version outside this branch, or below build 0, fails the
                // RequireValidSchemaVersionInThisBranch check in AddUpdateStepDelegate and throws.
                if (attribute.Version <= CorrectVersion)
                    AddUpdateStepDelegate(attribute.Version, method);
                else
                    Trace.Assert(false, "Ignoring schema update method for " + attribute.Version);
            }
        }

        /// <summary>
        /// Called from a <see cref="DatabaseSchemaBranch"/> subclass's constructor after the
        /// schema version drivers have been created, to ensure there are no gaps in the driver
        /// set.  Failing to call this method means there are unchecked possibilities of "missing"
        /// driver code that's actually present, but for some reason not written as a method or
        /// has the wrong <see cref="SchemaUpdateStepAttribute"/> in it.  To avoid cases like
        /// this, we require that all schema updates be either commented explicitly in the code (with
        /// a <see cref="DummyVersion"/> or <see cref="InvalidVersion"/> call) or provide update
        /// driver code.
        /// <para>Failure to meet these conditions will always cause an assertion failure.</para>
        /// </summary>
        protected void AssertAllUpdateStepsDefined()
		{
			foreach (KeyValuePair<Version, SchemaUpdateStep> updateStep in _updateSteps)
				Trace.Assert(updateStep.Value.Dummy || updateStep.Value.Invalid || updateStep.Value.Code != null || updateStep.Value.Script != null, "Version " + updateStep.Key + " does not have code or SQL associated with it, and is not marked as a dummy or invalid.");
		}

		private void AddUpdateStepDelegate(Version version, MethodInfo methodInfo)
        {
            RequireValidSchemaVersionInThisBranch(version, nameof(version));
            // Each version may have either a script or a method, not both; the assertions below
            // enforce that.
            SchemaUpdateStep schemaUpdateStep = UpdateSteps[version];
            Trace.Assert(!schemaUpdateStep.Invalid);
            Trace.Assert(schemaUpdateStep.Code == null);
            Trace.Assert(schemaUpdateStep.Script == null);
            Trace.Assert(!methodInfo.IsAbstract);
            Trace.Assert(!methodInfo.IsVirtual);
            Trace.Assert(methodInfo.IsPublic);
            // Static methods bind with no target; instance methods bind to this object. A
            // signature that does not match SchemaUpdateStepAction makes CreateDelegate throw.
            schemaUpdateStep.Code = (SchemaUpdateStepAction) Delegate.CreateDelegate(delegateType, methodInfo.IsStatic ? null : this, methodInfo);
		}

		private void AddUpdateStepScript(Version version, string resourceName)
		{
			RequireValidSchemaVersionInThisBranch(version, "version");
			SchemaUpdateStep schemaUpdateStep = UpdateSteps[version];
			Trace.Assert(!schemaUpdateStep.Invalid);
			Trace.Assert(schemaUpdateStep.Code == null);
			Trace.Assert(schemaUpdateStep.Script == null);
			schemaUpdateStep.Script = resourceName;
		}

        /// <summary>
        /// Keeps versions ordered by descending branch version with at most one entry per branch.
        /// For example, with [2.1.5, 1.0.3], setting 1.0.7 replaces 1.0.3, setting 1.5.0 is
        /// inserted between them, and setting 1.0.2 leaves the list unchanged because it is lower.
        /// </summary>
        private static void SetBranchVersion(Version version, IList<Version> versions)
        {
            Version targetVersion = ToBranchVersion(version);
            int insertIndex = 0;
            foreach (Version listedVersion in versions)
            {
                // Stops at the first entry whose branch is the same as or older than the target
                // branch; insertIndex then indexes where the target belongs.
                if (targetVersion >= ToBranchVersion(listedVersion))
                    break;
                insertIndex = checked(insertIndex + 1);
            }
            if (insertIndex >= versions.Count)
            {
                versions.Add(version);
            }
            else
            {
                if (targetVersion > ToBranchVersion(versions[insertIndex]))
                    versions.Insert(insertIndex, version);
                else
                {
                    // Within the same branch the entry only moves forward, never back.
                    if (!(version > versions[insertIndex]))
                        return;
                    versions[insertIndex] = version;
                }
            }
        }

		/// <summary>
		/// Rejects a database that has ever been at any version marked invalid, whatever version it
		/// is at now.
		/// </summary>
		internal void RequireBranchValidity(DbCommand command)
        {
            // The command is reset once before the WasAtVersion queries run.
            ResetCommandObject(command);
            foreach (KeyValuePair<Version, SchemaUpdateStep> updateStep in UpdateSteps)
            {
                if (updateStep.Value.Invalid && WasAtVersion(command, updateStep.Key))
                    throw new InvalidDatabaseVersionException(string.Format(CultureInfo.CurrentCulture, "The database is not in a valid state because it has been in version {0} and version {0} is now invalid.  Please use a backup of this database from a previous version as this database is no longer usable.", updateStep.Key));
            }
        }

        /// <summary>
        /// Called from a <see cref="DatabaseSchemaBranch"/> subclass's constructor to declare that
        /// a database schema version is obsolete and no longer valid, for example, because it may
        /// have had some incorrect data added.
        /// </summary>
        /// <param name="version">The obsolete version number.  This version must be in the range between the branch version and the branch's last version (inclusive).</param>
        protected void InvalidVersion(string version)
        {
            Version uversion = new Version(version);
            RequireValidSchemaVersionInThisBranch(uversion, "versionString");
            SchemaUpdateStep updateStep = UpdateSteps[uversion];
            Trace.Assert(!updateStep.Dummy, "You may not invalidate schema version " + uversion + " because it is a dummy version.");
            Trace.Assert(!updateStep.Invalid, "You may not invalidate schema version " + uversion + " more than once.");
            Trace.Assert(updateStep.Code == null, "You may not invalidate schema version " + uversion + " because there is code associated with it.");
            Trace.Assert(updateStep.Script == null, "You may not invalidate schema version " + uversion + " because there is a SQL script assocaiated with it.");
            Trace.Assert(updateStep.Equivalence == null, "You may not invalidate schema version " + uversion + " because it is equivalent to another version.");
            updateStep.Invalid = true;
        }

        /// <summary>
        /// Called from a <see cref="DatabaseSchemaBranch"/> subclass's constructor to declare that
        /// a database schema version will never be used and is no longer needed.
        /// </summary>
        /// <param name="version">The useless version number.  This version must be in the range between the branch version and the branch's last version (inclusive).</param>
        /// <remarks>Once a schema version has branched out it may not be changed again, even with a dummy change.</remarks>
        protected void DummyVersion(string version)
        {
            Version uversion = new Version(version);
            RequireValidSchemaVersionInThisBranch(uversion, "versionString");
            SchemaUpdateStep updateStep = UpdateSteps[uversion];
            Trace.Assert(!updateStep.Dummy, "You may not mark schema version " + uversion + " as a dummy more than once.");
            Trace.Assert(!updateStep.Invalid, "You may not mark invalid schema version " + uversion + " as a dummy.");
            Trace.Assert(updateStep.Code == null, "You may not mark schema version " + uversion + " as a dummy because there is code associated with it.");
            Trace.Assert(updateStep.Script == null, "You may not mark schema version " + uversion + " as a dummy because there is a SQL script assocaiated with it.");
            Trace.Assert(updateStep.Equivalence == null, "You may not mark schema version " + uversion + " as a dummy because it is equivalent to another version.");
            updateStep.Dummy = true;
        }

        /// <summary>
        /// Called from a <see cref="DatabaseSchemaBranch"/> subclass's constructor to map a schema
        /// update step to an equivalent (often fuller) version.  This is useful in cases where a
        /// user may have a database schema elsewhere in the range between minimum and maximum
        /// database versions, but it isn't the same database schema.  By mapping the version to one
        /// that's fuller, the fuller schema can be "applied" or skipped, as appropriate.
        /// </summary>
        /// <param name="version">The schema version number to map to another version.  This must be in the range between the branch version and the branch's last version (inclusive).</param>
        /// <param name="equivalentOldVersion">The schema version to which to map the schema version.  This must be a version prior to the mapped version.</param>
        protected void UpdateStepEquivalence(string version, string equivalentOldVersion)
        {
            Version uversion = new Version(version);
            RequireValidSchemaVersionInThisBranch(uversion, "versionString");
            Version equivalent = new Version(equivalentOldVersion);
            RequireValidSchemaVersion(equivalent, "equivalentOldversion");
            // The equivalent version must come earlier, and it may belong to another branch; only
            // its general validity is checked, through the updater.
            Trace.Assert(uversion > equivalent);
            SchemaUpdateStep updateStep = UpdateSteps[uversion];
            Trace.Assert(!updateStep.Invalid, "You may not set up an equivalence to schema version " + uversion + " because it is marked as invalid.");
            // Only one equivalence is allowed per version; a dummy version can stand in to chain
            // more.
            Trace.Assert(updateStep.Equivalence == null, "You may not set up multiple equivalences to schema version " + uversion + ". Use a dummy version to work around this limitation.");
            updateStep.Equivalence = equivalent;
        }

        internal void RequireValidSchemaVersion(Version version, string paramName)
        {
            _updater.RequireValidSchemaVersion(version, paramName);
        }

        internal void RequireValidSchemaVersionInThisBranch(Version version, string paramName)
        {
            // Only versions of exactly three parts pass: Build must be set and Revision must not
            // be.
            if (version.Build == -1 || version.Revision != -1)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Schema version number {0} is not valid. It must be in the form Major.Minor.Build", version), paramName);
            // In-branch means the same major and minor, with a build no higher than the last
            // version; a negative build fails the three-part check above.
            if (!VersionIsInBranch(version, BranchVersion) || version > CorrectVersion)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Bad version {0}; not a member of this branch.", version), paramName);
        }

        /// <summary>
        /// Drops build and revision: 3.2.4 becomes 3.2.
        /// </summary>
        internal static Version ToBranchVersion(Version version)
        {
            return new Version(version.Major, version.Minor);
        }

        internal static Version ToSchemaVersion(Version branchVersion, int stepNum)
        {
            return new Version(branchVersion.Major, branchVersion.Minor, stepNum);
        }

        internal static int ToBranchStep(Version version)
        {
            return version.Build;
        }

        internal static bool VersionIsInBranch(Version version, Version branchVersion)
        {
            return branchVersion.Major == version.Major && branchVersion.Minor == version.Minor;
        }

        internal static Version IncrementSchemaVersion(Version version)
        {
            // Builds from a two-part version, whose Build is -1, yield build 0; checked arithmetic
            // throws instead of wrapping at int.MaxValue.
            return new Version(version.Major, version.Minor, checked(version.Build + 1));
        }

		/// <summary>
		/// Executes a database upgrade script embedded as a resource within the update subsystem's assembly.
		/// </summary>
		/// <param name="command">The command object to use with this script.</param>
		/// <param name="scriptName">The name of the script within this branch's resource assembly to execute.</param>
		protected void ExecuteScript(DbCommand command, string scriptName)
        {
            ResetCommandObject(command);
            SchemaTools.ExecuteScriptResource(command, _resourceAssembly, _resourcePrefix + scriptName);
        }

        /// <summary>
        /// Loads an update script from the update script's resource assembly as a string, in using it for logging or diagnostic purposes.
        /// </summary>
        /// <param name="shortResourceName">The name of the resource.</param>
        /// <returns>The script text.</returns>
        protected string LoadResourceString(string shortResourceName)
        {
            using (StreamReader reader = SchemaTools.CreateResourceStreamReader(_resourceAssembly, _resourcePrefix + shortResourceName))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Used from subclasses to determine whether a database at a certain schema update was ever at a different point in time.
        /// </summary>
        /// <param name="command">The command object to use with this script.</param>
        /// <param name="version">The schema version to check for.</param>
        /// <returns><c>true</c> if the database was in fact, once at the specified version, otherwise <c>false</c>.</returns>
        protected bool WasAtVersion(DbCommand command, Version version)
        {
            return _updater.WasAtVersion(command, version);
        }

        /// <summary>
        /// Used from subclasses to determine whether a database at a certain schema update was ever at a different point in time.
        /// </summary>
        /// <param name="command">The command object to use with this script.</param>
        /// <param name="version">The schema version to check for.</param>
        /// <returns><c>true</c> if the database was in fact, once at the specified version, otherwise <c>false</c>.</returns>
        protected bool WasAtVersion(DbCommand command, string version)
        {
            return _updater.WasAtVersion(command, new Version(version));
        }

        /// <summary>
        /// Resets the command object through the schema updater.
        /// </summary>
        /// <param name="command">The command.</param>
        protected void ResetCommandObject(DbCommand command)
        {
            _updater.ResetCommandObject(command);
        }

        /// <summary>
        /// Creates an unsized parameter object (suitable for varchar/variant fields).
        /// </summary>
        /// <param name="command">The command object.</param>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="type">The type (see <see cref="DbParameter.DbType" /> documentation for appropriate values).</param>
        /// <returns>The new <see cref="DbParameter" /> instance.</returns>
        protected static DbParameter AddParameter(DbCommand command, string name, DbType type)
        {
            return DatabaseSchemaUpdater.AddParameter(command, name, type);
        }

        /// <summary>
        /// Creates a sized parameter object (suitable for bounded character fields).
        /// </summary>
        /// <param name="command">The command object.</param>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="type">The type (see <see cref="DbParameter.DbType" /> documentation for appropriate values).</param>
        /// <param name="size">The size (maximum length of the parameter).</param>
        /// <returns>The new <see cref="DbParameter" /> instance.</returns>
        protected static DbParameter AddParameter(DbCommand command, string name, DbType type, int size)
        {
            return DatabaseSchemaUpdater.AddParameter(command, name, type, size);
        }

        private static readonly Type delegateType = typeof(SchemaUpdateStepAction);

		/// <summary>
		/// Must be set before ProposeUpdate, RequireBranchValidity or any helper that calls through
		/// the updater is used; the constructor does not set it.
		/// </summary>
		internal DatabaseSchemaUpdater _updater;
        internal readonly Version BranchVersion;
        private readonly Regex _updateScriptPattern;
        private readonly Assembly _resourceAssembly;
        private readonly string _resourcePrefix;
        private const string UpdateStepRegexGroupName = "UpdateStep";
        private SortedDictionary<Version, SchemaUpdateStep> _updateSteps;
        private readonly Version _correctVersion;
        protected internal Version CorrectVersion => _correctVersion;

        protected DatabaseSchemaUpdater Updater => _updater;
	}
}
