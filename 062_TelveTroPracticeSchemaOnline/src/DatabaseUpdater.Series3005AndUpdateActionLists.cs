/*
 * Moves a practice-schema database forward through its numbered schema versions and checks the
 * jumps between release branches. UpdateSeries3005 handles the 3005 line as a chain of single
 * steps on a version string. Later branches are given as lists of update actions that
 * GetUpdateActions joins in branch order, with GetServicePackRollups adding a separate rollup
 * list. BranchTransitions is the table of allowed branch-to-branch jumps that
 * CheckBranchTransitions enforces against the same SqlCommand before it invalidates three named
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Online
{
    public partial class DatabaseUpdater
    {
        /// <summary>
        /// Takes the database's current version string and returns the version reached after
        /// running every 3005 step that applies from there. Each step is a SimpleUpdate call given
        /// an optional script name and a target version. Its result is written back to version, so
        /// the next test sees the new value. One call can therefore climb from 3004.0.146 to
        /// 3005.0.171.
        /// </summary>
        private string UpdateSeries3005(SqlCommand command, string version)
        {
            // These are the last 3004 versions from which the jump to 3005.0.100 is checked. Only
            // 3004.0.146 starts the chain below; 3004.0.144 and 3004.0.145 match none of the tests
            // in this method.
            var allowableVersions = new[] { "3004.0.144", "3004.0.145", "3004.0.146" };
            CheckBranchTransitionWithMultiplePaths(command, version, allowableVersions, "3005.0.100");

            // The first step is the only one keyed to a 3004 version. For 3004.0.146 it runs the
            // 3005.0.100 script, and the following test then matches the new value.
            if (version == "3004.0.146")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.100.sql", "3005.0.100");

            // The tests run top to bottom in version order. Each one compares against the value
            // the step above it has just assigned. Reordering the blocks would stop the cascade
            // part way, and later steps would only run on a later call.
            if (version == "3005.0.100")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.101.sql", "3005.0.101");

            // A null script name is passed for steps that supply no script of their own. The step
            // still goes through SimpleUpdate, and its result moves the chain on to 3005.0.102.
            if (version == "3005.0.101")
                version = SimpleUpdate(command, null, "3005.0.102");

            if (version == "3005.0.102")
                version = SimpleUpdate(command, null, "3005.0.103");

            // The script named for this step carries a 3004.0.146 name. Its target is still
            // 3005.0.104, and the next test is keyed to that target.
            if (version == "3005.0.103")
                version = SimpleUpdate(command, "ServicePacks.V3004_0.146.sql", "3005.0.104");

            if (version == "3005.0.104")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.105.sql", "3005.0.105");

            if (version == "3005.0.105")
                version = SimpleUpdate(command, null, "3005.0.106");

            if (version == "3005.0.106")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.107.sql", "3005.0.107");

            if (version == "3005.0.107")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.108.sql", "3005.0.108");

            if (version == "3005.0.108")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.109.sql", "3005.0.109");

            if (version == "3005.0.109")
                version = SimpleUpdate(command, null, "3005.0.110");

            if (version == "3005.0.110")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.111.sql", "3005.0.111");

            // This test also requires version to differ from CorrectVersion. If CorrectVersion
            // were "3005.0.111", a database arriving here at 3005.0.111 would skip this step.
            // Every later test would then fail too, so the method would return 3005.0.111.
            if (version != CorrectVersion && version == "3005.0.111")
                version = SimpleUpdate(command, null, "3005.0.112");

            // From here the chain goes back to plain equality tests. Any 3005 version from
            // 3005.0.112 upward resumes at its own step, whether or not the guard above was
            // passed.
            if (version == "3005.0.112")
                version = SimpleUpdate(command, null, "3005.0.113");

            if (version == "3005.0.113")
                version = SimpleUpdate(command, null, "3005.0.114");

            if (version == "3005.0.114")
                version = SimpleUpdate(command, null, "3005.0.115");

            if (version == "3005.0.115")
                version = SimpleUpdate(command, null, "3005.0.116");

            if (version == "3005.0.116")
                version = SimpleUpdate(command, null, "3005.0.117");

            // Steps with and without scripts are mixed freely. Each one only needs the previous
            // step's target as its test value and its own target as the next step's test value.
            if (version == "3005.0.117")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.118.sql", "3005.0.118");

            if (version == "3005.0.118")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.119.sql", "3005.0.119");

            if (version == "3005.0.119")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.120.sql", "3005.0.120");

            if (version == "3005.0.120")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.121.sql", "3005.0.121");

            if (version == "3005.0.121")
                version = SimpleUpdate(command, null, "3005.0.122");

            if (version == "3005.0.122")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.123.sql", "3005.0.123");

            if (version == "3005.0.123")
                version = SimpleUpdate(command, null, "3005.0.124");

            if (version == "3005.0.124")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.125.sql", "3005.0.125");

            if (version == "3005.0.125")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.126.sql", "3005.0.126");

            if (version == "3005.0.126")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.127.sql", "3005.0.127");

            if (version == "3005.0.127")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.128.sql", "3005.0.128");

            if (version == "3005.0.128")
                version = SimpleUpdate(command, null, "3005.0.129");

            if (version == "3005.0.129")
                version = SimpleUpdate(command, null, "3005.0.130");

            if (version == "3005.0.130")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.131.sql", "3005.0.131");

            if (version == "3005.0.131")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.132.sql", "3005.0.132");

            if (version == "3005.0.132")
                version = SimpleUpdate(command, null, "3005.0.133");

            if (version == "3005.0.133")
                version = SimpleUpdate(command, null, "3005.0.134");

            if (version == "3005.0.134")
                version = SimpleUpdate(command, null, "3005.0.135");

            if (version == "3005.0.135")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.136.sql", "3005.0.136");

            if (version == "3005.0.136")
                version = SimpleUpdate(command, null, "3005.0.137");

            if (version == "3005.0.137")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.138.sql", "3005.0.138");

            if (version == "3005.0.138")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.139.sql", "3005.0.139");

            if (version == "3005.0.139")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.140.sql", "3005.0.140");

            if (version == "3005.0.140")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.141.sql", "3005.0.141");

            if (version == "3005.0.141")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.142.sql", "3005.0.142");

            if (version == "3005.0.142")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.143.sql", "3005.0.143");

            if (version == "3005.0.143")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.144.sql", "3005.0.144");

            if (version == "3005.0.144")
                version = SimpleUpdate(command, null, "3005.0.145");

            if (version == "3005.0.145")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.146.sql", "3005.0.146");

            if (version == "3005.0.146")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.147.sql", "3005.0.147");

            if (version == "3005.0.147")
                version = SimpleUpdate(command, null, "3005.0.148");

            if (version == "3005.0.148")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.149.sql", "3005.0.149");

            if (version == "3005.0.149")
                version = SimpleUpdate(command, null, "3005.0.150");

            if (version == "3005.0.150")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.151.sql", "3005.0.151");

            if (version == "3005.0.151")
                version = SimpleUpdate(command, null, "3005.0.152");

            if (version == "3005.0.152")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.153.sql", "3005.0.153");

            if (version == "3005.0.153")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.154.sql", "3005.0.154");

            if (version == "3005.0.154")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.155.sql", "3005.0.155");

            if (version == "3005.0.155")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.156.sql", "3005.0.156");

            if (version == "3005.0.156")
                version = SimpleUpdate(command, null, "3005.0.157");

            if (version == "3005.0.157")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.158.sql", "3005.0.158");

            if (version == "3005.0.158")
                version = SimpleUpdate(command, null, "3005.0.159");

            if (version == "3005.0.159")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.160.sql", "3005.0.160");

            if (version == "3005.0.160")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.161.sql", "3005.0.161");

            if (version == "3005.0.161")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.162.sql", "3005.0.162");

            if (version == "3005.0.162")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.163.sql", "3005.0.163");

            if (version == "3005.0.163")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.164.sql", "3005.0.164");

            if (version == "3005.0.164")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.165.sql", "3005.0.165");

            if (version == "3005.0.165")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.166.sql", "3005.0.166");

            if (version == "3005.0.166")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.167.sql", "3005.0.167");

            if (version == "3005.0.167")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.168.sql", "3005.0.168");

            // The versions 3005.0.169, 3005.0.170 and 3005.0.171 reached by these last three steps
            // are the ones the first entry in BranchTransitions accepts before 3006.0.100.
            if (version == "3005.0.168")
                version = SimpleUpdate(command, null, "3005.0.169");

            if (version == "3005.0.169")
                version = SimpleUpdate(command, null, "3005.0.170");

            // Last step of the chain. A database at 3005.0.171 or at any version not listed above
            // matches nothing and comes out unchanged.
            if (version == "3005.0.170")
                version = SimpleUpdate(command, "ServicePacks.V3005_0.171.sql", "3005.0.171");

            // Returns the furthest version reached. If no test matched, this is the input
            // unchanged.
            return version;
        }

        /// <summary>
        /// Holds the rollup actions, which are kept apart from the per-branch update lists.
        /// </summary>
        private static IEnumerable<IUpdateAction> GetServicePackRollups()
        {
            // A single action, built with the fluent To and ByRunning calls. It targets 3014.0.122
            // and runs the one script named here.
            return new IUpdateAction[] {
                UpdateSchema
                    .To("3014.0.122")
                    .ByRunning(new[] { "ServicePackRollups.From3014.0.121To3014.0.122.sql" }),
            };
        }

        /// <summary>
        /// Instance shortcut that feeds the stored _reason and the environment's BrandId into the
        /// static overload below.
        /// </summary>
        private IEnumerable<IUpdateAction> GetUpdateActions() => GetUpdateActions(_reason, Environment.BrandId);

        /// <summary>
        /// Builds the full action list for the branches after 3005, which UpdateSeries3005 handles
        /// on its own.
        /// </summary>
        private static IEnumerable<IUpdateAction> GetUpdateActions(DatabaseUpdateReason reason, string brandId)
        {
            // Concat keeps the order of its sources, so every 3006 action comes before any 3007
            // action and so on up to 3014. Each series' GetUpdates is called when this expression
            // is built. Some series take the update reason, and the 3013.5 and 3014 series also
            // take the brand id.
            return
                Series3006.GetUpdates()
                    .Concat(Series3007.GetUpdates())
                    .Concat(Series3008.GetUpdates())
                    .Concat(Series3009.GetUpdates())
                    .Concat(Series3010.GetUpdates())
                    .Concat(Series3011.GetUpdates())
                    .Concat(Series3012.GetUpdates(reason))
                    .Concat(Series3012_5.GetUpdates(reason))
                    .Concat(Series3012_10.GetUpdates())
                    .Concat(Series3013.GetUpdates(reason))
                    .Concat(Series3013_5.GetUpdates(reason, brandId))
                    .Concat(Series3014.GetUpdates(reason, brandId));
        }

        /// <summary>
        /// Yields one BranchTransition per jump between branch lines, in branch order. Each lists
        /// the versions a database may have been at on the old branch, the first version of the new
        /// branch, and whether that jump must have taken place.
        /// </summary>
        private static IEnumerable<BranchTransition> BranchTransitions()
        {
            // Links the end of the UpdateSeries3005 chain (3005.0.169 to 3005.0.171) to the start
            // of the 3006 branch.
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3005.0.169", "3005.0.170", "3005.0.171" },
                firstVersionOfNextBranch: "3006.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3006.0.178" },
                firstVersionOfNextBranch: "3007.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3007.0.165", "3007.0.166", "3007.0.167" },
                firstVersionOfNextBranch: "3008.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3008.0.117", "3008.0.118" },
                firstVersionOfNextBranch: "3009.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3009.0.149", "3009.0.150", "3009.0.151", "3009.0.152", "3009.0.153", "3009.0.154", "3009.0.155", "3009.0.156", "3009.0.157" },
                firstVersionOfNextBranch: "3010.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3010.0.168", "3010.0.169", "3010.0.170", "3010.0.171", "3010.0.172", "3010.0.173" },
                firstVersionOfNextBranch: "3011.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            // The 3011 list skips 3011.0.274 and 3011.0.275. These are the two 3011 steps that
            // CheckBranchTransitions passes to InvalidateStep.
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3011.0.273", "3011.0.276", "3011.0.277", "3011.0.278", "3011.0.279",
                    "3011.0.280", "3011.0.281", "3011.0.282", "3011.0.283", "3011.0.284", "3011.0.285",
                    "3011.0.286", "3011.0.287", "3011.0.288", "3011.0.289", "3011.0.290", "3011.0.291" },
                firstVersionOfNextBranch: "3012.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            // This entry and the next are built with false, so they are checked only for databases
            // that actually reached 3012.5.100 or 3012.10.100. That makes the 3012.5 and 3012.10
            // lines optional side branches.
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3012.0.176" },
                firstVersionOfNextBranch: "3012.5.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: false);
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] { "3012.5.127" },
                firstVersionOfNextBranch: "3012.10.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: false);
            // The jump to 3013.0.100 is required and accepts a late version from any of the three
            // 3012 lines. A database can leave 3012.0, 3012.5 or 3012.10 directly, for example
            // from 3012.5.110 or from 3012.10.121.
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] {
                    "3012.0.172", "3012.0.173", "3012.0.174", "3012.0.175", "3012.0.176",
                    "3012.5.100", "3012.5.101", "3012.5.102", "3012.5.103", "3012.5.104",
                    "3012.5.105", "3012.5.106", "3012.5.107", "3012.5.108", "3012.5.109",
                    "3012.5.110", "3012.5.111", "3012.5.112", "3012.5.113", "3012.5.114",
                    "3012.5.115", "3012.5.116", "3012.5.117", "3012.5.118", "3012.5.119",
                    "3012.5.120", "3012.5.121", "3012.5.122", "3012.5.123", "3012.5.124",
                    "3012.5.125", "3012.5.126", "3012.5.127",
                    "3012.10.100", "3012.10.101", "3012.10.102", "3012.10.103", "3012.10.104",
                    "3012.10.105", "3012.10.106", "3012.10.107", "3012.10.108", "3012.10.109",
                    "3012.10.110", "3012.10.111", "3012.10.112", "3012.10.113", "3012.10.114",
                    "3012.10.115", "3012.10.116", "3012.10.117", "3012.10.118", "3012.10.119",
                    "3012.10.120", "3012.10.121"
                },
                firstVersionOfNextBranch: "3013.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            // The 3013 list starts at 3013.0.261. 3013.0.260 is one of the steps that
            // CheckBranchTransitions passes to InvalidateStep.
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] {
                    "3013.0.261", "3013.0.262", "3013.0.263", "3013.0.264", "3013.0.265",
                    "3013.0.266", "3013.0.267", "3013.0.268", "3013.0.269", "3013.0.270",
                    "3013.0.271",
                },
                firstVersionOfNextBranch: "3013.5.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
            // Final jump in the table. Only 3013.5.173 is accepted before 3014.0.100.
            yield return new BranchTransition(
                acceptableLastVersionsOfLastBranch: new[] {
                    "3013.5.173"
                },
                firstVersionOfNextBranch: "3014.0.100",
                requiredToHaveBeenInFirstVersionOfNextBranch: true);
        }

        /// <summary>
        /// Runs the multi-path branch check for each transition against the database's current
        /// version, then invalidates three steps.
        /// </summary>
        private static void CheckBranchTransitions(SqlCommand command, string version)
        {
            // BranchTransitions is an iterator, so the entries are produced lazily in the order
            // they are yielded.
            foreach (var transition in BranchTransitions())
            {
                // The || short-circuits. HasBeenInVersion queries the database only for entries
                // where Required is false. Such an entry is checked only if the database has been
                // at that entry's first version of the next branch.
                if (transition.Required || HasBeenInVersion(command, transition.FirstVersionOfNextBranch))
                {
                    // The same current version is passed for every transition. Each call gets its
                    // own entry's list of accepted versions and its own first version of the next
                    // branch.
                    CheckBranchTransitionWithMultiplePaths(
                        command,
                        version,
                        transition.AcceptableLastVersionsOfLastBranch,
                        transition.FirstVersionOfNextBranch);
                }
            }
            // The three InvalidateStep calls run after the loop has finished checking transitions.
            // They cover 3011.0.274, 3011.0.275 and 3013.0.260, which the accepted-version lists
            // above leave out.
            InvalidateStep(command, "3011.0.274");
            InvalidateStep(command, "3011.0.275");
            InvalidateStep(command, "3013.0.260");
        }
    }
}
