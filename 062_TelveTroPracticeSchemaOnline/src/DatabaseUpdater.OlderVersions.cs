/*
 * Upgrades a database schema from an older version string to the latest one known here. It walks
 * an ordered chain of exact string checks, one version step at a time. Each step hands the shared
 * SqlCommand, a service-pack script name or null, and the next version string to SimpleUpdate, and
 * the string it returns becomes the version the following checks test. The checks are separate if
 * statements rather than an else-if chain, so one call can climb many steps in a row. A few calls
 * between the checks run on every pass whatever the version: a schema refresh with a
 * unique-constraint drop, branch and step validations, and a history check that can throw.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Data;
using System.Data.SqlClient;

using TelveTro.Common;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.Common.DataAccess.Server;

namespace TelveTro.PracticeSchema.Online
{
public partial class DatabaseUpdater
{
    /// <summary>
    /// Takes the command that every step shares and the version the database reports, and returns
    /// the version reached. Example: passing "2005.1.0.25" runs the step to 2005.1.0.26, that
    /// result satisfies the next check, and the walk continues until a step's result matches no
    /// later check. A version that equals no source string comes back unchanged, but the
    /// unconditional calls further down still run with the same command, and the history check can
    /// still throw. Comparison is C# ordinal string equality, so "2005.1.0.025" or a trailing space
    /// matches nothing.
    /// </summary>
    private string UpdateOlderVersions(SqlCommand command, string version)
    {
        // Passing null instead of a script name still sends the step through SimpleUpdate with its
        // target version; the only difference from a scripted step is the missing file name. The
        // many later null steps follow this same shape, so a step with no script is added exactly
        // like one that has a script.
        if (version == "2005.1.0.25")
        {
            version = SimpleUpdate(command, null, "2005.1.0.26");
        }
        // Each source string must equal, character for character, the target passed in the block
        // above it. If a target string were mistyped, no later check would match, and the method
        // would return that mistyped value after running only the unconditional calls further
        // down. The same command instance is handed to every step and every batch, so none of them
        // works with a fresh command object.
        if (version == "2005.1.0.26")
        {
            // Script names in this series embed the version they produce: the step from
            // 2005.1.0.26 runs ServicePacks.2005.1.0.27.sql and targets 2005.1.0.27. SimpleUpdate
            // receives this short form, while the ExecuteBatch calls further down pass a longer
            // name that starts with the TelveTro.PracticeSchema.Online namespace.
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.27.sql", "2005.1.0.27");
        }
        if (version == "2005.1.0.27")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.28.sql", "2005.1.0.28");
        }
        if (version == "2005.1.0.28")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.29.sql", "2005.1.0.29");
        }
        if (version == "2005.1.0.29")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.30.sql", "2005.1.0.30");
        }
        if (version == "2005.1.0.30")
        {
            version = SimpleUpdate(command, null, "2005.1.0.31");
        }
        // A check must sit below the block whose target it tests, because each if is evaluated
        // once per call, in source order. A check placed above its producer would see the older
        // value, compare false, and not be revisited in the same call, so the climb would stop
        // there until the method is called again.
        if (version == "2005.1.0.31")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.32.sql", "2005.1.0.32");
        }
        // This null step is the only block that accepts 2005.1.0.32 as a source. Deleting it would
        // strand any database stored at that version: every later check would compare false, and
        // the method would return "2005.1.0.32" unchanged apart from the unconditional calls.
        if (version == "2005.1.0.32")
        {
            version = SimpleUpdate(command, null, "2005.1.0.33");
        }
        if (version == "2005.1.0.33")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.34.sql", "2005.1.0.34");
        }
        if (version == "2005.1.0.34")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.35.sql", "2005.1.0.35");
        }
        if (version == "2005.1.0.35")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.36.sql", "2005.1.0.36");
        }
        if (version == "2005.1.0.36")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.37.sql", "2005.1.0.37");
        }
        if (version == "2005.1.0.37")
        {
            version = SimpleUpdate(command, null, "2005.1.0.38");
        }
        // A database whose stored version is 2005.1.0.38 enters the chain at this check. Every
        // block above compares false for it, and from here on it follows the same path as one that
        // started at 2005.1.0.25, taking the null steps to 2005.1.0.39 and 2005.1.0.40 and then
        // the scripted step to 2005.1.0.41.
        if (version == "2005.1.0.38")
        {
            version = SimpleUpdate(command, null, "2005.1.0.39");
        }
        if (version == "2005.1.0.39")
        {
            version = SimpleUpdate(command, null, "2005.1.0.40");
        }
        if (version == "2005.1.0.40")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.41.sql", "2005.1.0.41");
        }
        if (version == "2005.1.0.41")
        {
            version = SimpleUpdate(command, null, "2005.1.0.42");
        }
        if (version == "2005.1.0.42")
        {
            version = SimpleUpdate(command, null, "2005.1.0.43");
        }
        if (version == "2005.1.0.43")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.44.sql", "2005.1.0.44");
        }
        // Worked entry point: a database stored at 2005.1.0.44 skips every block above, runs
        // ServicePacks.2005.1.0.45.sql here and ServicePacks.2005.1.0.46.sql in the next block,
        // then takes a null step to 2005.1.0.47. Each result feeds the check right after it, so
        // the scripts run strictly in this source order.
        if (version == "2005.1.0.44")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.45.sql", "2005.1.0.45");
        }
        if (version == "2005.1.0.45")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.46.sql", "2005.1.0.46");
        }
        if (version == "2005.1.0.46")
        {
            version = SimpleUpdate(command, null, "2005.1.0.47");
        }
        if (version == "2005.1.0.47")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.48.sql", "2005.1.0.48");
        }
        if (version == "2005.1.0.48")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.49.sql", "2005.1.0.49");
        }
        if (version == "2005.1.0.49")
        {
            version = SimpleUpdate(command, null, "2005.1.0.50");
        }
        if (version == "2005.1.0.50")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.51.sql", "2005.1.0.51");
        }
        if (version == "2005.1.0.51")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.52.sql", "2005.1.0.52");
        }
        if (version == "2005.1.0.52")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.53.sql", "2005.1.0.53");
        }
        if (version == "2005.1.0.53")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.54.sql", "2005.1.0.54");
        }
        if(version == "2005.1.0.54")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.55.sql", "2005.1.0.55");
        }
        if(version == "2005.1.0.55")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.56.sql", "2005.1.0.56");
        }
        if(version == "2005.1.0.56")
        {
            version = SimpleUpdate(command, null, "2005.1.0.57");
        }
        // Every step with a source from 2005.1.0.57 through 2005.1.0.63 runs a script, each named
        // after the version it produces. A database passing through them executes them one after
        // another with the same command before the null step out of 2005.1.0.64.
        if(version == "2005.1.0.57")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.58.sql", "2005.1.0.58");
        }
        if(version == "2005.1.0.58")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.59.sql", "2005.1.0.59");
        }
        if(version == "2005.1.0.59")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.60.sql", "2005.1.0.60");
        }
        if(version == "2005.1.0.60")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.61.sql", "2005.1.0.61");
        }
        if(version == "2005.1.0.61")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.62.sql", "2005.1.0.62");
        }
        if(version == "2005.1.0.62")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.63.sql", "2005.1.0.63");
        }
        if(version == "2005.1.0.63")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.64.sql", "2005.1.0.64");
        }
        if(version == "2005.1.0.64")
        {
            version = SimpleUpdate(command, null, "2005.1.0.65");
        }
        if(version == "2005.1.0.65")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.66.sql", "2005.1.0.66");
        }
        if(version == "2005.1.0.66")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.67.sql", "2005.1.0.67");
        }
        if(version == "2005.1.0.67")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.68.sql", "2005.1.0.68");
        }
        if(version == "2005.1.0.68")
        {
            version = SimpleUpdate(command, null, "2005.1.0.69");
        }
        if(version == "2005.1.0.69")
        {
            version = SimpleUpdate(command, null, "2005.1.0.70");
        }
        if(version == "2005.1.0.70")
        {
            // If a step throws, the exception leaves this method at once: later checks and
            // unconditional calls do not run, and the caller never receives the version string
            // reached by the steps that finished before the failure. The next call starts again
            // from whatever version the caller passes in.
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.71.sql", "2005.1.0.71");
        }
        if(version == "2005.1.0.71")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.72.sql", "2005.1.0.72");
        }
        if(version == "2005.1.0.72")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.73.sql", "2005.1.0.73");
        }
        if(version == "2005.1.0.73")
        {
            version = SimpleUpdate(command, null, "2005.1.0.74");
        }
        if(version == "2005.1.0.74")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.75.sql", "2005.1.0.75");
        }
        if(version == "2005.1.0.75")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.76.sql", "2005.1.0.76");
        }
        if(version == "2005.1.0.76")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.77.sql", "2005.1.0.77");
        }
        if(version == "2005.1.0.77")
        {
            version = SimpleUpdate(command, null, "2005.1.0.78");
        }
        if(version == "2005.1.0.78")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.79.sql", "2005.1.0.79");
        }
        if(version == "2005.1.0.79")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.80.sql", "2005.1.0.80");
        }
        if(version == "2005.1.0.80")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.81.sql", "2005.1.0.81");
        }
        if(version == "2005.1.0.81")
        {
            version = SimpleUpdate(command, null, "2005.1.0.82");
        }
        if(version == "2005.1.0.82")
        {
            version = SimpleUpdate(command, null, "2005.1.0.83");
        }
        if(version == "2005.1.0.83")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.84.sql", "2005.1.0.84");
        }
        // Sources 2005.1.0.84 through 2005.1.0.87 take four null steps in a row and end at
        // 2005.1.0.88, after which scripted steps resume with ServicePacks.2005.1.0.89.sql. A
        // database stored anywhere in that stretch runs no script until it reaches 2005.1.0.88.
        if(version == "2005.1.0.84")
        {
            version = SimpleUpdate(command, null, "2005.1.0.85");
        }
        if(version == "2005.1.0.85")
        {
            version = SimpleUpdate(command, null, "2005.1.0.86");
        }
        if (version == "2005.1.0.86")
        {
            version = SimpleUpdate(command, null, "2005.1.0.87");
        }
        if(version == "2005.1.0.87")
        {
            version = SimpleUpdate(command, null, "2005.1.0.88");
        }
        if(version == "2005.1.0.88")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.89.sql", "2005.1.0.89");
        }
        if(version == "2005.1.0.89")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.90.sql", "2005.1.0.90");
        }
        if(version == "2005.1.0.90")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.91.sql", "2005.1.0.91");
        }
        if(version == "2005.1.0.91")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.92.sql", "2005.1.0.92");
        }
        if(version == "2005.1.0.92")
        {
            version = SimpleUpdate(command, null, "2005.1.0.93");
        }
        if(version == "2005.1.0.93")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.94.sql", "2005.1.0.94");
        }
        if(version == "2005.1.0.94")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.95.sql", "2005.1.0.95");
        }
        if(version == "2005.1.0.95")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.96.sql", "2005.1.0.96");
        }
        if(version == "2005.1.0.96")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.97.sql", "2005.1.0.97");
        }
        if(version == "2005.1.0.97")
        {
            version = SimpleUpdate(command, null, "2005.1.0.98");
        }
        if(version == "2005.1.0.98")
        {
            version = SimpleUpdate(command, null, "2005.1.0.99");
        }
        if(version == "2005.1.0.99")
        {
            // Moving from 2005.1.0.99 to 2005.1.0.100 works only because versions are tested for
            // equality. Nothing here parses or orders them, so a three-digit build number needs no
            // special handling, and the fact that "2005.1.0.100" sorts before "2005.1.0.99" as
            // text has no effect.
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.100.sql", "2005.1.0.100");
        }
        if(version == "2005.1.0.100")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.101.sql", "2005.1.0.101");
        }
        if(version == "2005.1.0.101")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.102.sql", "2005.1.0.102");
        }
        if(version == "2005.1.0.102")
        {
            version = SimpleUpdate(command, null, "2005.1.0.103");
        }
        if(version == "2005.1.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.104.sql", "2005.1.0.104");
        }
        if(version == "2005.1.0.104")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.105.sql", "2005.1.0.105");
        }
        if(version == "2005.1.0.105")
        {
            version = SimpleUpdate(command, null, "2005.1.0.106");
        }
        if(version == "2005.1.0.106")
        {
            version = SimpleUpdate(command, null, "2005.1.0.107");
        }
        if(version == "2005.1.0.107")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.108.sql", "2005.1.0.108");
        }
        if(version == "2005.1.0.108")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.109.sql", "2005.1.0.109");
        }
        if(version == "2005.1.0.109")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.110.sql", "2005.1.0.110");
        }
        if(version == "2005.1.0.110")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.111.sql", "2005.1.0.111");
        }
        // Sources 2005.1.0.111 through 2005.1.0.114 advance by null steps only, reaching
        // 2005.1.0.115 before the scripted steps to 2005.1.0.116, 2005.1.0.117 and 2005.1.0.118
        // run in that order.
        if(version == "2005.1.0.111")
        {
            version = SimpleUpdate(command, null, "2005.1.0.112");
        }
        if(version == "2005.1.0.112")
        {
            version = SimpleUpdate(command, null, "2005.1.0.113");
        }
        if (version == "2005.1.0.113")
        {
            version = SimpleUpdate(command, null, "2005.1.0.114");
        }
        if(version == "2005.1.0.114")
        {
            version = SimpleUpdate(command, null, "2005.1.0.115");
        }
        if(version == "2005.1.0.115")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.116.sql", "2005.1.0.116");
        }
        if(version == "2005.1.0.116")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.117.sql", "2005.1.0.117");
        }
        if(version == "2005.1.0.117")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.118.sql", "2005.1.0.118");
        }
        if(version == "2005.1.0.118")
        {
            version = SimpleUpdate(command, null, "2005.1.0.119");
        }
        if(version == "2005.1.0.119")
        {
            version = SimpleUpdate(command, null, "2005.1.0.120");
        }
        if(version == "2005.1.0.120")
        {
            version = SimpleUpdate(command, null, "2005.1.0.121");
        }
        // The step out of 2005.1.0.121 is the only block in the 2005.1 series that does extra work
        // after SimpleUpdate, and that extra work depends on the _reason field rather than on the
        // version string.
        if(version == "2005.1.0.121")
        {
            version = SimpleUpdate(command, null, "2005.1.0.122");
            // The batch runs after SimpleUpdate has returned 2005.1.0.122, and only in the call
            // that takes this step. A database already at 2005.1.0.122 or later never reaches it.
            // A database passing through for any reason other than DatabaseUpdateReason.NewFirm
            // skips the batch but still advances. The batch name is passed in its full namespace
            // form, unlike the short service-pack names.
            if (_reason == DatabaseUpdateReason.NewFirm)
            {
                //need to get the default reports populated here since earlier firm reports were being dropped
                // populate the reports and report parameters table with data.
                ExecuteBatch(command, "TelveTro.PracticeSchema.Online.ServicePacks.RestoreNewData.sql");
            }
        }
        if(version == "2005.1.0.122")
        {
            version = SimpleUpdate(command, null, "2005.1.0.123");
        }
        if(version == "2005.1.0.123")
        {
            version = SimpleUpdate(command, null, "2005.1.0.124");
        }
        if(version == "2005.1.0.124")
        {
            version = SimpleUpdate(command, null, "2005.1.0.125");
        }
        if(version == "2005.1.0.125")
        {
            version = SimpleUpdate(command, null, "2005.1.0.126");
        }
        if(version == "2005.1.0.126")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.127.sql", "2005.1.0.127");
        }
        if(version == "2005.1.0.127")
        {
            version = SimpleUpdate(command, null, "2005.1.0.128");
        }
        if(version == "2005.1.0.128")
        {
            version = SimpleUpdate(command, null, "2005.1.0.129");
        }
        if(version == "2005.1.0.129")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.130.sql", "2005.1.0.130");
        }
        if(version == "2005.1.0.130")
        {
            version = SimpleUpdate(command, null, "2005.1.0.131");
        }
        if(version == "2005.1.0.131")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.132.sql", "2005.1.0.132");
        }
        if(version == "2005.1.0.132")
        {
            version = SimpleUpdate(command, null, "2005.1.0.133");
        }
        if(version == "2005.1.0.133")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.134.sql", "2005.1.0.134");
        }
        if(version == "2005.1.0.134")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.135.sql", "2005.1.0.135");
        }
        if(version == "2005.1.0.135")
        {
            version = SimpleUpdate(command, null, "2005.1.0.136");
        }
        if(version == "2005.1.0.136")
        {
            version = SimpleUpdate(command, null, "2005.1.0.137");
        }
        if(version == "2005.1.0.137")
        {
            version = SimpleUpdate(command, null, "2005.1.0.138");
        }
        if(version == "2005.1.0.138")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.139.sql", "2005.1.0.139");
        }
        if(version == "2005.1.0.139")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.140.sql", "2005.1.0.140");
        }
        if(version == "2005.1.0.140")
        {
            version = SimpleUpdate(command, null, "2005.1.0.141");
        }
        if(version == "2005.1.0.141")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.142.sql", "2005.1.0.142");
        }
        // Sources 2005.1.0.142 through 2005.1.0.147 advance by six null steps in a row. A database
        // in that stretch reaches 2005.1.0.148 without running any script, and the next script it
        // meets is ServicePacks.2005.1.0.149.sql.
        if(version == "2005.1.0.142")
        {
            version = SimpleUpdate(command, null, "2005.1.0.143");
        }
        if(version == "2005.1.0.143")
        {
            version = SimpleUpdate(command, null, "2005.1.0.144");
        }
        if(version == "2005.1.0.144")
        {
            version = SimpleUpdate(command, null, "2005.1.0.145");
        }
        if(version == "2005.1.0.145")
        {
            version = SimpleUpdate(command, null, "2005.1.0.146");
        }
        if(version == "2005.1.0.146")
        {
            version = SimpleUpdate(command, null, "2005.1.0.147");
        }
        if(version == "2005.1.0.147")
        {
            version = SimpleUpdate(command, null, "2005.1.0.148");
        }
        if(version == "2005.1.0.148")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.149.sql", "2005.1.0.149");
        }
        if(version == "2005.1.0.149")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.150.sql", "2005.1.0.150");
        }
        if(version == "2005.1.0.150")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.151.sql", "2005.1.0.151");
        }
        if(version == "2005.1.0.151")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.152.sql", "2005.1.0.152");
        }
        if(version == "2005.1.0.152")
        {
            version = SimpleUpdate(command, null, "2005.1.0.153");
        }
        if(version == "2005.1.0.153")
        {
            version = SimpleUpdate(command, null, "2005.1.0.154");
        }
        if(version == "2005.1.0.154")
        {
            version = SimpleUpdate(command, null, "2005.1.0.155");
        }
        if(version == "2005.1.0.155")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.156.sql", "2005.1.0.156");
        }
        if(version == "2005.1.0.156")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.157.sql", "2005.1.0.157");
        }
        if(version == "2005.1.0.157")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.158.sql", "2005.1.0.158");
        }
        if(version == "2005.1.0.158")
        {
            version = SimpleUpdate(command, null, "2005.1.0.159");
        }
        if(version == "2005.1.0.159")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.160.sql", "2005.1.0.160");
        }
        if(version == "2005.1.0.160")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.161.sql", "2005.1.0.161");
        }
        if(version == "2005.1.0.161")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.162.sql", "2005.1.0.162");
        }
        if(version == "2005.1.0.162")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.163.sql", "2005.1.0.163");
        }
        if(version == "2005.1.0.163")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.164.sql", "2005.1.0.164");
        }
        // Sources 2005.1.0.164 through 2005.1.0.167 again take null steps only. The chain then
        // runs ServicePacks.2005.1.0.169.sql from 2005.1.0.168, and no block runs a script for the
        // move to 2005.1.0.168.
        if (version == "2005.1.0.164")
        {
            version = SimpleUpdate(command, null, "2005.1.0.165");
        }
        if (version == "2005.1.0.165")
        {
            version = SimpleUpdate(command, null, "2005.1.0.166");
        }
        if (version == "2005.1.0.166")
        {
            version = SimpleUpdate(command, null, "2005.1.0.167");
        }
        if (version == "2005.1.0.167")
        {
            version = SimpleUpdate(command, null, "2005.1.0.168");
        }
        if(version == "2005.1.0.168")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.169.sql", "2005.1.0.169");
        }
        if(version == "2005.1.0.169")
        {
            version = SimpleUpdate(command, null, "2005.1.0.170");
        }
        if(version == "2005.1.0.170")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.171.sql", "2005.1.0.171");
        }
        if(version == "2005.1.0.171")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.172.sql", "2005.1.0.172");
        }
        if(version == "2005.1.0.172")
        {
            version = SimpleUpdate(command, null, "2005.1.0.173");
        }
        if(version == "2005.1.0.173")
        {
            version = SimpleUpdate(command, null, "2005.1.0.174");
        }
        if(version == "2005.1.0.174")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.175.sql", "2005.1.0.175");
        }
        if (version == "2005.1.0.175")
        {
            version = SimpleUpdate(command, null, "2005.1.0.176");
        }
        if (version == "2005.1.0.176")
        {
            version = SimpleUpdate(command, null, "2005.1.0.177");
        }
        if (version == "2005.1.0.177")
        {
            version = SimpleUpdate(command, null, "2005.1.0.178");
        }
        if (version == "2005.1.0.178")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.1.0.179.sql", "2005.1.0.179");
        }
        if(version == "2005.1.0.179")
        {
            version = SimpleUpdate(command, null, "2005.1.0.180");
        }
        // The step out of 2005.1.0.180 changes the second and third fields at once, targeting
        // 2005.2.2.100, and runs a script named after that target. No 2005.1.0.* check above can
        // match again in this call, because each one has already been evaluated.
        if (version == "2005.1.0.180")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.100.sql", "2005.2.2.100");
        }
        if (version == "2005.2.2.100")
        {
            version = SimpleUpdate(command, null, "2005.2.2.101");
        }
        if (version == "2005.2.2.101")
        {
            version = SimpleUpdate(command, null, "2005.2.2.102");
        }
        if (version == "2005.2.2.102")
        {
            version = SimpleUpdate(command, null, "2005.2.2.103");
        }
        if (version == "2005.2.2.103")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.104.sql", "2005.2.2.104");
        }
        if (version == "2005.2.2.104")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.105.sql", "2005.2.2.105");
        }
        if (version == "2005.2.2.105")
        {
            version = SimpleUpdate(command, null, "2005.2.2.106");
        }
        if (version == "2005.2.2.106")
        {
            version = SimpleUpdate(command, null, "2005.2.2.107");
        }
        if (version == "2005.2.2.107")
        {
            version = SimpleUpdate(command, null, "2005.2.2.108");
        }
        if (version == "2005.2.2.108")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.109.sql", "2005.2.2.109");
        }
        if (version == "2005.2.2.109")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.110.sql", "2005.2.2.110");
        }
        // For the move to 2005.2.2.111, a stored-procedure script runs first through ExecuteBatch
        // with the same command. Its effects are therefore already in the database when the step's
        // own service pack runs. Swapping the two calls would reverse that order, and the batch
        // would run only after the version had already become 2005.2.2.111.
        if (version == "2005.2.2.110")
        {
            ExecuteBatch(command, "TelveTro.PracticeSchema.Online.Scripts.Procedures.dbo.vp_Firm_Date_Records_Are_Valid.sql");
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.111.sql", "2005.2.2.111");
        }
        if (version == "2005.2.2.111")
        {
            version = SimpleUpdate(command, null, "2005.2.2.112");
        }
        if (version == "2005.2.2.112")
        {
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.113.sql", "2005.2.2.113");
        }
        if (version == "2005.2.2.113")
        {
            // Scripts for the 2005.3 series switch to names such as
            // ServicePacks.V2005_3_0.100.sql, with a V prefix and underscores in place of the
            // first dots, while the target strings keep the dotted form used in every check.
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.100.sql", "2005.3.0.100");
        }
        if (version == "2005.3.0.100")
        {
            version = SimpleUpdate(command, null, "2005.3.0.101");
        }
        if (version == "2005.3.0.101")
        {
            // The step to 2005.3.0.102 runs ServicePacks.2005.2.2.113.sql, the same script used
            // for the step to 2005.2.2.113 above. A database that took both steps therefore has
            // that script applied twice, under two different version numbers.
            version = SimpleUpdate(command, "ServicePacks.2005.2.2.113.sql", "2005.3.0.102");
        }
        if (version == "2005.3.0.102")
        {
            version = SimpleUpdate(command, null, "2005.3.0.103");
        }
        if (version == "2005.3.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.104.sql", "2005.3.0.104");
        }
        if (version == "2005.3.0.104")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.105.sql", "2005.3.0.105");
        }
        if (version == "2005.3.0.105")
        {
            version = SimpleUpdate(command, null, "2005.3.0.106");
        }
        if (version == "2005.3.0.106")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.107.sql", "2005.3.0.107");
        }
        if (version == "2005.3.0.107")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.108.sql", "2005.3.0.108");
        }
        if (version == "2005.3.0.108")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.109.sql", "2005.3.0.109");
        }
        if (version == "2005.3.0.109")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.110.sql", "2005.3.0.110");
        }
        if (version == "2005.3.0.110")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.111.sql", "2005.3.0.111");
        }
        // These two calls sit outside every check, so they run on every call whatever the version,
        // including a version that matched nothing. Steps up to and including the one that
        // produces 2005.3.0.111 run before them, and all later steps run after them.
        // RefreshCurrentSchemaInfo takes no command; its DataSet is handed straight to
        // DropAllUniqueConstraints together with true.
        DataSet currentSchemaInfo = RefreshCurrentSchemaInfo();
        DropAllUniqueConstraints(true, currentSchemaInfo);
        if (version == "2005.3.0.111")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.112.sql", "2005.3.0.112");
        }
        if (version == "2005.3.0.112")
        {
            version = SimpleUpdate(command, null, "2005.3.0.113");
        }
        if (version == "2005.3.0.113")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.114.sql", "2005.3.0.114");
        }
        if (version == "2005.3.0.114")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.115.sql", "2005.3.0.115");
        }
        if (version == "2005.3.0.115")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.116.sql", "2005.3.0.116");
        }
        if (version == "2005.3.0.116")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.117.sql", "2005.3.0.117");
        }
        if (version == "2005.3.0.117")
        {
            version = SimpleUpdate(command, null, "2005.3.0.118");
        }
        if (version == "2005.3.0.118")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.119.sql", "2005.3.0.119");
        }
        if (version == "2005.3.0.119")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.120.sql", "2005.3.0.120");
        }
        if (version == "2005.3.0.120")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.121.sql", "2005.3.0.121");
        }
        if (version == "2005.3.0.121")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.122.sql", "2005.3.0.122");
        }
        if (version == "2005.3.0.122")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.123.sql", "2005.3.0.123");
        }
        if (version == "2005.3.0.123")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.124.sql", "2005.3.0.124");
        }
        if (version == "2005.3.0.124")
        {
            version = SimpleUpdate(command, null, "2005.3.0.125");
        }
        if (version == "2005.3.0.125")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.126.sql", "2005.3.0.126");
        }
        if (version == "2005.3.0.126")
        {
            version = SimpleUpdate(command, null, "2005.3.0.127");
        }
        if (version == "2005.3.0.127")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.128.sql", "2005.3.0.128");
        }
        if (version == "2005.3.0.128")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.129.sql", "2005.3.0.129");
        }
        if (version == "2005.3.0.129")
        {
            version = SimpleUpdate(command, null, "2005.3.0.130");
        }
        if (version == "2005.3.0.130")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.131.sql", "2005.3.0.131");
        }
        if (version == "2005.3.0.131")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.132.sql", "2005.3.0.132");
        }
        if (version == "2005.3.0.132")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.133.sql", "2005.3.0.133");
        }
        if (version == "2005.3.0.133")
        {
            version = SimpleUpdate(command, null, "2005.3.0.134");
        }
        if (version == "2005.3.0.134")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.135.sql", "2005.3.0.135");
        }
        if (version == "2005.3.0.135")
        {
            version = SimpleUpdate(command, null, "2005.3.0.136");
        }
        if (version == "2005.3.0.136")
        {
            version = SimpleUpdate(command, null, "2005.3.0.137");
        }
        if (version == "2005.3.0.137")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.138.sql", "2005.3.0.138");
        }
        if (version == "2005.3.0.138")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.139.sql", "2005.3.0.139");
        }
        if (version == "2005.3.0.139")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.140.sql", "2005.3.0.140");
        }

        //
        // Branch to work for Version 2005.4

        // (Versions check in order here)

        if (version == "2005.3.0.140")
        {
            // 2005.3.0.140 hands over to the 2005.4 numbering with a null step. From here the
            // 2005.4.0.* checks take over, and no later block tests a 2005.3.0.* string again, so
            // a database left at a 2005.3 version after this point would not move.
            version = SimpleUpdate(command, null, "2005.4.0.100");
        }


        if (version == "2005.4.0.100")
        {
            version = SimpleUpdate(command, null, "2005.4.0.101");
        }

        if (version == "2005.4.0.101")
        {
            version = SimpleUpdate(command, null, "2005.4.0.102");
        }

        if (version == "2005.4.0.102")
        {
            // The steps to 2005.4.0.103 and 2005.4.0.104 run the V2005_3_0.138 and V2005_3_0.139
            // scripts, which the 2005.3 series already ran for 2005.3.0.138 and 2005.3.0.139. A
            // database that climbed the 2005.3 series through 2005.3.0.140 therefore runs both
            // scripts a second time here.
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.138.sql", "2005.4.0.103");
        }
        if (version == "2005.4.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.139.sql", "2005.4.0.104");
        }
        if (version == "2005.4.0.104")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.105.sql", "2005.4.0.105");
        }

        // Version 2005.4.0.105 merges with the main line version 2005.3.0.140
        if (version == "2005.4.0.105")
        {
            // The V2005_3_0.140 script run here is the same one the 2005.3 series ran on its way
            // to 2005.3.0.140, so a database that came along that path runs it twice under
            // different target numbers.
            version = SimpleUpdate(command, "ServicePacks.V2005_3_0.140.sql", "2005.4.0.106");
        }
        if (version == "2005.4.0.106")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.107.sql", "2005.4.0.107");
        }
        if (version == "2005.4.0.107")
        {
            version = SimpleUpdate(command, null, "2005.4.0.108");
        }
        if (version == "2005.4.0.108")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.109.sql", "2005.4.0.109");
        }
        if (version == "2005.4.0.109")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.110.sql", "2005.4.0.110");
        }
        if (version == "2005.4.0.110")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.111.sql", "2005.4.0.111");
        }

        if (version == "2005.4.0.111")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.112.sql", "2005.4.0.112");
        }

        if (version == "2005.4.0.112")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.113.sql", "2005.4.0.113");
        }

        if (version == "2005.4.0.113")
        {
            version = SimpleUpdate(command, null, "2005.4.0.114");
        }

        if (version == "2005.4.0.114")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.115.sql", "2005.4.0.115");
        }

        if (version == "2005.4.0.115")
        {
            version = SimpleUpdate(command, null, "2005.4.0.116");
        }

        if (version == "2005.4.0.116")
        {
            version = SimpleUpdate(command, null, "2005.4.0.117");
        }

        if (version == "2005.4.0.117")
        {
            version = SimpleUpdate(command, null, "2005.4.0.118");
        }

        if (version == "2005.4.0.118")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.119.sql", "2005.4.0.119");
        }

        if (version == "2005.4.0.119")
        {
            version = SimpleUpdate(command, null, "2005.4.0.120");
        }

        if (version == "2005.4.0.120")
        {
            version = SimpleUpdate(command, null, "2005.4.0.121");
        }
        if (version == "2005.4.0.121")
        {
            version = SimpleUpdate(command, null, "2005.4.0.122");
        }
        if (version == "2005.4.0.122")
        {
            version = SimpleUpdate(command, null, "2005.4.0.123");
        }
        if (version == "2005.4.0.123")
        {
            version = SimpleUpdate(command, null, "2005.4.0.124");
        }

        if (version == "2005.4.0.124")
        {
            version = SimpleUpdate(command, null, "2005.4.0.125");
        }

        if (version == "2005.4.0.125")
        {
            version = SimpleUpdate(command, null, "2005.4.0.126");
        }
        if (version == "2005.4.0.126")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.127.sql", "2005.4.0.127");
        }
        if (version == "2005.4.0.127")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.128.sql", "2005.4.0.128");
        }
        if (version == "2005.4.0.128")
        {
            version = SimpleUpdate(command, null, "2005.4.0.129");
        }
        if (version == "2005.4.0.129")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.130.sql", "2005.4.0.130");
        }
        if (version == "2005.4.0.130")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.131.sql", "2005.4.0.131");
        }
        if (version == "2005.4.0.131")
        {
            version = SimpleUpdate(command, null, "2005.4.0.132");
        }
        if (version == "2005.4.0.132")
        {
            version = SimpleUpdate(command, null, "2005.4.0.133");
        }
        if (version == "2005.4.0.133")
        {
            version = SimpleUpdate(command, null, "2005.4.0.134");
        }

        if (version == "2005.4.0.134")
        {
            version = SimpleUpdate(command, null, "2005.4.0.135");
        }
        if (version == "2005.4.0.135")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.136.sql", "2005.4.0.136");
        }
        if (version == "2005.4.0.136")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.137.sql", "2005.4.0.137");
        }
        if (version == "2005.4.0.137")
        {
            version = SimpleUpdate(command, null, "2005.4.0.138");
        }
        if (version == "2005.4.0.138")
        {
            version = SimpleUpdate(command, null, "2005.4.0.139");
        }
        // Worked entry point in the 2005.4 series: a database stored at 2005.4.0.139 runs
        // V2005_4_0.140 here and V2005_4_0.141 next, takes a null step to 2005.4.0.142, then runs
        // V2005_4_0.143, each result matching the check just below.
        if (version == "2005.4.0.139")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.140.sql", "2005.4.0.140");
        }
        if (version == "2005.4.0.140")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.141.sql", "2005.4.0.141");
        }
        if (version == "2005.4.0.141")
        {
            version = SimpleUpdate(command, null, "2005.4.0.142");
        }
        if (version == "2005.4.0.142")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.143.sql", "2005.4.0.143");
        }
        if (version == "2005.4.0.143")
        {
            version = SimpleUpdate(command, null, "2005.4.0.144");
        }
        if (version == "2005.4.0.144")
        {
            version = SimpleUpdate(command, null, "2005.4.0.145");
        }
        if (version == "2005.4.0.145")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.146.sql", "2005.4.0.146");
        }

        if (version == "2005.4.0.146")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.147.sql", "2005.4.0.147");
        }
        if (version == "2005.4.0.147")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.148.sql", "2005.4.0.148");
        }

        if (version == "2005.4.0.148")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.149.sql", "2005.4.0.149");
        }
        if (version == "2005.4.0.149")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.150.sql", "2005.4.0.150");
        }
        if (version == "2005.4.0.150")
        {
            version = SimpleUpdate(command, null, "2005.4.0.151");
        }
        if (version == "2005.4.0.151")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.152.sql", "2005.4.0.152");
        }
        if (version == "2005.4.0.152")
        {
            version = SimpleUpdate(command, null, "2005.4.0.153");
        }

        if (version == "2005.4.0.153")
        {
            version = SimpleUpdate(command, null, "2005.4.0.154");
        }

        if (version == "2005.4.0.154")
        {
            version = SimpleUpdate(command, null, "2005.4.0.155");
        }

        if (version == "2005.4.0.155")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.156.sql", "2005.4.0.156");
        }
        if (version == "2005.4.0.156")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.157.sql", "2005.4.0.157");
        }

        if (version == "2005.4.0.157")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.158.sql", "2005.4.0.158");
        }

        if (version == "2005.4.0.158")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.159.sql", "2005.4.0.159");
        }

        
        /////////////

        if (version == "2005.4.0.155")
        {
            // This repeated run of checks for 2005.4.0.155 through 2005.4.0.158 comes after the
            // first run has already advanced any of these sources. Each repeated check therefore
            // matches only if the value returned earlier in the call is once again one of these
            // strings. The check for 2005.4.0.159 just below is not duplicated anywhere else.
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.156.sql", "2005.4.0.156");
        }
        if (version == "2005.4.0.156")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.157.sql", "2005.4.0.157");
        }

        if (version == "2005.4.0.157")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.158.sql", "2005.4.0.158");
        }

        if (version == "2005.4.0.158")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.159.sql", "2005.4.0.159");
        }
        // This is the only check in the method for 2005.4.0.159, so it alone carries a database
        // from that version on to 2005.4.0.160 and into the side-branch steps that follow.
        // Removing it would strand every database that reaches 2005.4.0.159.
        if (version == "2005.4.0.159")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.160.sql", "2005.4.0.160");
        }


        //Finish 2005.4 branch merge here:

        //
        // Side-Branch Version 2005.4.0.151
        if (version == "2005.4.0.160")
        {
            version = SimpleUpdate(command, null, "2005.4.0.161");
        }
        // Sources 2005.4.0.160 and 2005.4.0.161 advance by null steps; the only script in this
        // side branch is V2005_4_0.163, run for the move to 2005.4.0.163 before a null step to
        // 2005.4.0.164.
        if (version == "2005.4.0.161")
        {
            version = SimpleUpdate(command, null, "2005.4.0.162");
        }
        if (version == "2005.4.0.162")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.163.sql", "2005.4.0.163");
        }
        if (version == "2005.4.0.163")
        {
            version = SimpleUpdate(command, null, "2005.4.0.164");
        }

        // End Side-Branch 2005.4.0.151




        // Side-branch to fix the 2005.4.0.165 - 2005.4.0.168 versions
        if (version == "2005.4.0.164")
        {
            version = SimpleUpdate(command, null, "2005.4.0.165");
        }
        if (version == "2005.4.0.165")
        {
            version = SimpleUpdate(command, null, "2005.4.0.166");
        }
        if (version == "2005.4.0.166")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.167.sql", "2005.4.0.167");
        }
        if (version == "2005.4.0.167")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.168.sql", "2005.4.0.168");
        }
        if (version == "2005.4.0.168")
        {
            version = SimpleUpdate(command, "ServicePacks.V2005_4_0.169.sql", "2005.4.0.169");
        }
        if (version == "2005.4.0.169")
        {
            version = SimpleUpdate(command, null, "2005.4.0.170");
        }
        // End Side-Branch 2005.4.0.165

        if (version == "2005.4.0.170")
        {
            // 2005.4.0.170 leads into the 2006.1 series. Its script, V2006_1_0.100, is named after
            // the target, as in the rest of the chain.
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.100.sql", "2006.1.0.100");
        }
        if (version == "2006.1.0.100")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.101.sql", "2006.1.0.101");
        }
        if (version == "2006.1.0.101")
        {
            // Sources 2006.1.0.101 through 2006.1.0.104 take four null steps in a row to
            // 2006.1.0.105, where V2006_1_0.106 is the next script to run.
            version = SimpleUpdate(command, null, "2006.1.0.102");
        }
        if (version == "2006.1.0.102")
        {
            version = SimpleUpdate(command, null, "2006.1.0.103");
        }
        if (version == "2006.1.0.103")
        {
            version = SimpleUpdate(command, null, "2006.1.0.104");
        }
        if (version == "2006.1.0.104")
        {
            version = SimpleUpdate(command, null, "2006.1.0.105");
        }
        if (version == "2006.1.0.105")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.106.sql", "2006.1.0.106");
        }
        if (version == "2006.1.0.106")
        {
            version = SimpleUpdate(command, null, "2006.1.0.107");
        }
        if (version == "2006.1.0.107")
        {
            version = SimpleUpdate(command, null, "2006.1.0.108");
        }
        if (version == "2006.1.0.108")
        {
            version = SimpleUpdate(command, null, "2006.1.0.109");
        }
        if (version == "2006.1.0.109")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.110.sql", "2006.1.0.110");
        }
        if (version == "2006.1.0.110")
        {
            version = SimpleUpdate(command, null, "2006.1.0.111");
        }
        if (version == "2006.1.0.111")
        {
            version = SimpleUpdate(command, null, "2006.1.0.112");
        }
        if (version == "2006.1.0.112")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.113.sql", "2006.1.0.113");
        }
        if (version == "2006.1.0.113")
        {
            // The step out of 2006.1.0.113 changes the third field and targets 2006.1.1.114. Later
            // scripts in this series keep the V2006_1_0 prefix even though their targets read
            // 2006.1.1.*; for example, V2006_1_0.116 produces 2006.1.1.116.
            version = SimpleUpdate(command, null, "2006.1.1.114");
        }
        if (version == "2006.1.1.114")
        {
            version = SimpleUpdate(command, null, "2006.1.1.115");
        }

        if (version == "2006.1.1.115")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.116.sql", "2006.1.1.116");
        }
        if (version == "2006.1.1.116")
        {
            version = SimpleUpdate(command, null, "2006.1.1.117");
        }
        if (version == "2006.1.1.117")
        {
            version = SimpleUpdate(command, null, "2006.1.1.118");
        }
        if (version == "2006.1.1.118")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.119.sql", "2006.1.1.119");
        }
        if (version == "2006.1.1.119")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.120.sql", "2006.1.1.120");
        }
        if (version == "2006.1.1.120")
        {
            version = SimpleUpdate(command, null, "2006.1.1.121");
        }
        if (version == "2006.1.1.121")
        {
            version = SimpleUpdate(command, "ServicePacks.V2006_1_0.122.sql", "2006.1.1.122");
        }
        // RequireStep runs before SimpleUpdate and receives the current version, which is
        // 2006.1.1.122 inside this block, together with the earlier version 2006.1.1.121. If it
        // throws, the step to 2006.1.1.123 is not applied, and the exception leaves the method.
        if (version == "2006.1.1.122")
        {
            RequireStep(command, version, "2006.1.1.121");

            version = SimpleUpdate(command, null, "2006.1.1.123");
        }
        if (version == "2006.1.1.123")
        {
            // Same pattern one step later: 2006.1.1.123 is paired with 2006.1.1.122 before the
            // move to 2006.1.1.124. Both RequireStep calls sit inside their blocks, so they run
            // only for a database passing through these exact versions.
            RequireStep(command, version, "2006.1.1.122");

            version = SimpleUpdate(command, null, "2006.1.1.124");
        }

        
        /////////////////////////////////////
        //Move to V3000_0

        //Allow validation navigation to proceed properly.
        string version2006_1_1_124 = "2006.1.1.124";
        // The two locals hold the source and target of the hop into the 3000.0 series, so the
        // check, the SimpleUpdate target and CheckBranchTransition all use the same strings.
        // Changing one local changes all three uses together.
        string version3000_0_100 = "3000.0.100";
        // CheckBranchTransition, called right after this block, sits outside every check. It runs
        // on each call with the current version, whether or not this hop was taken, for example
        // for a database already far past 3000.0.100 or one whose version matched nothing above.
        if(version == version2006_1_1_124)
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.100.sql", version3000_0_100);
        }

        //Validate the branch transition - allow single or multiple sources.
        CheckBranchTransition(command, version, version2006_1_1_124, version3000_0_100);

        if (version == "3000.0.100")
        {
            version = SimpleUpdate(command, null, "3000.0.101");
        }
        if (version == "3000.0.101")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.102.sql", "3000.0.102");
        }

        //// VERSION 3000.0.103 WAS ACCIDENTLY IMPLEMENTED TWICE... 
        if (version == "3000.0.102")
        {
            version = SimpleUpdate(command, null, "3000.0.103");
        }


        ////////////////////// Check version 3000.03 that get's up reversed in later versions
        if (version == "3000.0.103")
        {
            version = SimpleUpdate(command, null, "3000.0.104");
        }
        if (version == "3000.0.104")
        {
            version = SimpleUpdate(command, null, "3000.0.105");
        }
        if (version == "3000.0.105")
        {
            version = SimpleUpdate(command, null, "3000.0.106");
        }
        if (version == "3000.0.106")
        {
            version = SimpleUpdate(command, null, "3000.0.107");
        }
        // From 3000.0.107 the chain goes straight to 3000.0.109, running the V3000_0.109 script.
        // No check in this method produces 3000.0.108 or tests it as a source.
        if (version == "3000.0.107")
        {
            //Special case for skipping 3000.0.108
            version = SimpleUpdate(command, "ServicePacks.V3000_0.109.sql", "3000.0.109");
        }
        // InvalidateStep receives 3000.0.108 outside every check, so it runs on each call: after
        // the jump above was just taken, when it was taken in an earlier run, or when the version
        // matched nothing.
        InvalidateStep(command, "3000.0.108");

        ////////Version is now 3000.0.109

        if (version == "3000.0.109")
        {
            // Every step with a source from 3000.0.109 through 3000.0.113 runs a script named
            // after its target, so a database arriving at 3000.0.109 runs five scripts in a row
            // before the null step out of 3000.0.114.
            version = SimpleUpdate(command, "ServicePacks.V3000_0.110.sql", "3000.0.110");
        }
        if (version == "3000.0.110")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.111.sql", "3000.0.111");
        }
        if (version == "3000.0.111")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.112.sql", "3000.0.112");
        }
        if (version == "3000.0.112")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.113.sql", "3000.0.113");
        }
        if (version == "3000.0.113")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.114.sql", "3000.0.114");
        }
        if (version == "3000.0.114")
        {
            version = SimpleUpdate(command, null, "3000.0.115");
        }
        if (version == "3000.0.115")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.116.sql", "3000.0.116");
        }
        if (version == "3000.0.116")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.117.sql", "3000.0.117");
        }
        if (version == "3000.0.117")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.118.sql", "3000.0.118");
        }
        if (version == "3000.0.118")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.119.sql", "3000.0.119");
        }
        if (version == "3000.0.119")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.120.sql", "3000.0.120");
        }
        if (version == "3000.0.120")
        {
            version = SimpleUpdate(command, null, "3000.0.121");
        }
        if (version == "3000.0.121")
        {
            version = SimpleUpdate(command, null, "3000.0.122");
        }
        if (version == "3000.0.122")
        {
            // The step out of 3000.0.122 is handed to UpdateTo_3000_0_123 instead of SimpleUpdate.
            // The normal steps below match only if that method returns exactly "3000.0.123"; any
            // other value skips them unless it happens to equal a later source string.
            version = UpdateTo_3000_0_123(command);
        }

        //Return to normal
        if (version == "3000.0.123")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.124.sql", "3000.0.124");
        }
        if (version == "3000.0.124")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.125.sql", "3000.0.125");
        }
        if (version == "3000.0.125")
        {
            version = SimpleUpdate(command, null, "3000.0.126");
        }
        if (version == "3000.0.126")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.127.sql", "3000.0.127");
        }
        if(version == "3000.0.127")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.128.sql", "3000.0.128");
        }
        if(version == "3000.0.128")
        {
            version = SimpleUpdate(command, null, "3000.0.129");
        }
        if(version == "3000.0.129")
        {
            version = SimpleUpdate(command, null, "3000.0.130");
        }
        if (version == "3000.0.130")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.131.sql", "3000.0.131");
        }
        if (version == "3000.0.131")
        {
            version = SimpleUpdate(command, null, "3000.0.132");
        }
        if(version == "3000.0.132")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.133.sql", "3000.0.133");
        }
        if(version == "3000.0.133")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.134.sql", "3000.0.134");
        }
        if(version == "3000.0.134")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.135.sql", "3000.0.135");
        }
        if(version == "3000.0.135")
        {
            version = SimpleUpdate(command, null, "3000.0.136");
        }
        if(version == "3000.0.136")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.137.sql", "3000.0.137");
        }
        if(version == "3000.0.137")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.138.sql", "3000.0.138");
        }
        if(version == "3000.0.138")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.139.sql", "3000.0.139");
        }
        if(version == "3000.0.139")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.140.sql", "3000.0.140");
        }
        if(version == "3000.0.140")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.141.sql", "3000.0.141");
        }
        if(version == "3000.0.141")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.142.sql", "3000.0.142");
        }
        if(version == "3000.0.142")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.143.sql", "3000.0.143");
        }
        if(version == "3000.0.143")
        {
            version = SimpleUpdate(command, null, "3000.0.144");
        }
        if(version == "3000.0.144")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.145.sql", "3000.0.145");
        }
        if(version == "3000.0.145")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.146.sql", "3000.0.146");
        }
        if(version == "3000.0.146")
        {
            version = SimpleUpdate(command, null, "3000.0.147");
        }
        if(version == "3000.0.147")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.148.sql", "3000.0.148");
        }
        if(version == "3000.0.148")
        {
            version = SimpleUpdate(command, null, "3000.0.149");
        }
        if(version == "3000.0.149")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.150.sql", "3000.0.150");
        }
        if(version == "3000.0.150")
        {
            version = SimpleUpdate(command, null, "3000.0.151");
        }
        if(version == "3000.0.151")
        {
            version = SimpleUpdate(command, null, "3000.0.152");
        }
        if(version == "3000.0.152")
        {
            version = SimpleUpdate(command, null, "3000.0.153");
        }
        if(version == "3000.0.153")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.154.sql", "3000.0.154");
        }
        if(version == "3000.0.154")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.155.sql", "3000.0.155");
        }
        if(version == "3000.0.155")
        {
            version = SimpleUpdate(command, null, "3000.0.156");
        }
        if(version == "3000.0.156")
        {
            version = SimpleUpdate(command, null, "3000.0.157");
        }
        if(version == "3000.0.157")
        {
            version = SimpleUpdate(command, null, "3000.0.158");
        }
        if(version == "3000.0.158")
        {
            version = SimpleUpdate(command, null, "3000.0.159");
        }
        if (version == "3000.0.159")
        {
            version = SimpleUpdate(command, null, "3000.0.160");
        }
        if (version == "3000.0.160")
        {
            version = SimpleUpdate(command, null, "3000.0.161");
        }
        if (version == "3000.0.161")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.162.sql", "3000.0.162");
        }
        if (version == "3000.0.162")
        {
            version = SimpleUpdate(command, null, "3000.0.163");
        }
        if(version == "3000.0.163")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.164.sql", "3000.0.164");
        }
        if(version == "3000.0.164")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.165.sql", "3000.0.165");
        }
        if(version == "3000.0.165")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.166.sql", "3000.0.166");
        }
        if(version == "3000.0.166")
        {
            version = SimpleUpdate(command, null, "3000.0.167");
        }
        if(version == "3000.0.167")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.168.sql", "3000.0.168");
        }
        if(version == "3000.0.168")
        {
            version = SimpleUpdate(command, null, "3000.0.169");
        }
        if(version == "3000.0.169")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.170.sql", "3000.0.170");
        }
        if(version == "3000.0.170")
        {
            version = SimpleUpdate(command, null, "3000.0.171");
        }
        if(version == "3000.0.171")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.172.sql", "3000.0.172");
        }
        // Sources 3000.0.172 through 3000.0.181 advance by null steps only, so a database passing
        // through them runs no script until the V3000_0.183 step out of 3000.0.182.
        if(version == "3000.0.172")
        {
            version = SimpleUpdate(command, null, "3000.0.173");
        }
        if(version == "3000.0.173")
        {
            version = SimpleUpdate(command, null, "3000.0.174");
        }
        if(version == "3000.0.174")
        {
            version = SimpleUpdate(command, null, "3000.0.175");
        }
        if(version == "3000.0.175")
        {
            version = SimpleUpdate(command, null, "3000.0.176");
        }
        if(version == "3000.0.176")
        {
            version = SimpleUpdate(command, null, "3000.0.177");
        }
        if(version == "3000.0.177")
        {
            version = SimpleUpdate(command, null, "3000.0.178");
        }
        if(version == "3000.0.178")
        {
            version = SimpleUpdate(command, null, "3000.0.179");
        }
        if(version == "3000.0.179")
        {
            version = SimpleUpdate(command, null, "3000.0.180");
        }
        if(version == "3000.0.180")
        {
            version = SimpleUpdate(command, null, "3000.0.181");
        }
        if(version == "3000.0.181")
        {
            version = SimpleUpdate(command, null, "3000.0.182");
        }
        if (version == "3000.0.182")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.183.sql", "3000.0.183");
        }
        if(version == "3000.0.183")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.184.sql", "3000.0.184");
        }
        // Sources 3000.0.184 through 3000.0.189 are again null steps. The next script,
        // V3000_0.191, runs for the move out of 3000.0.190.
        if(version == "3000.0.184")
        {
            version = SimpleUpdate(command, null, "3000.0.185");
        }
        if(version == "3000.0.185")
        {
            version = SimpleUpdate(command, null, "3000.0.186");
        }
        if(version == "3000.0.186")
        {
            version = SimpleUpdate(command, null, "3000.0.187");
        }
        if(version == "3000.0.187")
        {
            version = SimpleUpdate(command, null, "3000.0.188");
        }
        if(version == "3000.0.188")
        {
            version = SimpleUpdate(command, null, "3000.0.189");
        }
        if(version == "3000.0.189")
        {
            version = SimpleUpdate(command, null, "3000.0.190");
        }
        if(version == "3000.0.190")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.191.sql", "3000.0.191");
        }
        if(version == "3000.0.191")
        {
            version = SimpleUpdate(command, null, "3000.0.192");
        }
        if(version == "3000.0.192")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.193.sql", "3000.0.193");
        }
        // From 3000.0.193 to 3000.0.200 every step passes null. V3000_0.201 is the only script run
        // between there and the end of the 3000.0 series.
        if(version == "3000.0.193")
        {
            version = SimpleUpdate(command, null, "3000.0.194");
        }
        if(version == "3000.0.194")
        {
            version = SimpleUpdate(command, null, "3000.0.195");
        }
        if(version == "3000.0.195")
        {
            version = SimpleUpdate(command, null, "3000.0.196");
        }
        if(version == "3000.0.196")
        {
            version = SimpleUpdate(command, null, "3000.0.197");
        }
        if(version == "3000.0.197")
        {
            version = SimpleUpdate(command, null, "3000.0.198");
        }
        if(version == "3000.0.198")
        {
            version = SimpleUpdate(command, null, "3000.0.199");
        }
        if(version == "3000.0.199")
        {
            version = SimpleUpdate(command, null, "3000.0.200");
        }
        if(version == "3000.0.200")
        {
            version = SimpleUpdate(command, "ServicePacks.V3000_0.201.sql", "3000.0.201");
        }
        if(version == "3000.0.201")
        {
            version = SimpleUpdate(command, null, "3000.0.202");
        }
        //end - Version 3000.0.202

        //start version 3000.0.203.
        if(version == "3000.0.202")
        {
            // The move to 3000.0.203 is the last step in the 3000.0 series; the block below takes
            // that version on into 3001.0.100.
            version = SimpleUpdate(command, null, "3000.0.203");
        }

        //-----------------------------
        //Validate 3001.00 start point
        //-----------------------------

        string version3000_0_203 = "3000.0.203";
        // As with the hop into 3000.0, locals hold the source and target so that the check, the
        // SimpleUpdate target and every HasBeenInStep call below use the same 3001.0.100 string.
        string version3001_0_100 = "3001.0.100";

        if (version == version3000_0_203)
        {
            version = SimpleUpdate(command, null, version3001_0_100);                
        }

        // This guard sits outside every check and runs on each call. It asks HasBeenInStep about
        // 3001.0.100 paired with nine 3000.0 versions. The && chain stops at the first call that
        // returns true, and only when all nine return false is InvalidDatabaseVersionException
        // thrown. The first argument is always the fixed 3001.0.100 string, not the current
        // version.
        if (!HasBeenInStep(command, version3001_0_100, "3000.0.192") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.193") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.194") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.195") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.196") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.200") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.201") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.202") &&
            !HasBeenInStep(command, version3001_0_100, "3000.0.203") )
        {
            // The exception is not caught here, so the caller receives no version from this call,
            // and none of the steps below are attempted, even for a database already past
            // 3001.0.100.
            throw new InvalidDatabaseVersionException("The database is not in a valid state because it has " +
                "not been in version 3000.0.192, 3000.0.193, 3000.0.194, 3000.0.195, or 3000.0.196.  " +
                "Please use a backup of this database from a previous version as this database is no longer usable.");
        }


        //Version 3001.0.100
        if (version == version3001_0_100)
        {
            // The 3001.0 series runs V3001_0 scripts named after their targets, for example
            // V3001_0.101.sql for 3001.0.101, with null steps in between.
            version = SimpleUpdate(command, "ServicePacks.V3001_0.101.sql", "3001.0.101");
        }

        //------------------------------- fix version branch problem 3001.0.101
        if (version == "3001.0.101")
        {
            version = SimpleUpdate(command, null, "3001.0.102");
        }
        if (version == "3001.0.102")
        {
            version = SimpleUpdate(command, "ServicePacks.V3001_0.103.sql", "3001.0.103");
        }
        if (version == "3001.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.V3001_0.104.sql", "3001.0.104");
        }
        if (version == "3001.0.104")
        {
            version = SimpleUpdate(command, null, "3001.0.105");
        }
        if (version == "3001.0.105")
        {
            version = SimpleUpdate(command, "ServicePacks.V3001_0.106.sql", "3001.0.106");
        }
        if (version == "3001.0.106")
        {
            version = SimpleUpdate(command, null, "3001.0.107");
        }

        //------------------------------- Fix Version Branch Problem 3001.0.107

        //Version 3001.0.108
        if (version == "3001.0.107")
        {
            version = SimpleUpdate(command, null, "3001.0.108");
        }

        if (version == "3001.0.108")
        {
            version = SimpleUpdate(command, "ServicePacks.V3001_0.109.sql", "3001.0.109");
        }


        //-------------------------------- branch out to get back to 3000 series!
        if (version == "3001.0.109")
        {
            // 3001.0.109 moves to 3002.0.100 with no script. From this point no later block tests
            // a 3001.0.* version.
            version = SimpleUpdate(command, null, "3002.0.100");
        }

        //Version 3002.0.100
        if (version == "3002.0.100")
        {
            // The step to 3002.0.101 runs V3000_0.193.sql, the script the 3000.0 series ran for
            // 3000.0.193. A database that climbed through both series gets it a second time here.
            version = SimpleUpdate(command, "ServicePacks.V3000_0.193.sql", "3002.0.101");
        }


        if (version == "3002.0.101")
        {
            version = SimpleUpdate(command, null, "3002.0.102");
        }

        if (version == "3002.0.102")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.103.sql", "3002.0.103");
        }

        if (version == "3002.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.104.sql", "3002.0.104");
        }

        if (version == "3002.0.104")
        {
            version = SimpleUpdate(command, null, "3002.0.105");
        }

        if (version == "3002.0.105")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.106.sql", "3002.0.106");
        }

        if (version == "3002.0.106")
        {
            version = SimpleUpdate(command, null, "3002.0.107");
        }

        if (version == "3002.0.107")
        {
            version = SimpleUpdate(command, null, "3002.0.108");
        }

        if (version == "3002.0.108")
        {
            version = SimpleUpdate(command, null, "3002.0.109");
        }

        //-------------------------------------------
        //Version 3002.0.110
        if (version == "3002.0.109")
        {
            version = SimpleUpdate(command, null, "3002.0.110");
        }

        if (version == "3002.0.110")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.111.sql", "3002.0.111");
        }

        //------------------------------------------ FIX PROBLEM BRANCH 3002.0.111

        if (version == "3002.0.111")
        {
            version = SimpleUpdate(command, null, "3002.0.112");
        }

        //Version 3002.0.112

        if (version == "3002.0.112")
        {
            version = SimpleUpdate(command, null, "3002.0.113");
        }

        if (version == "3002.0.113")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.114.sql", "3002.0.114");
        }

        //Fix versioning problem
        if (version == "3002.0.114")
        {
            // The step to 3002.0.115 likewise runs V3000_0.201.sql, the script of the step from
            // 3000.0.200 to 3000.0.201, under a 3002 target number.
            version = SimpleUpdate(command, "ServicePacks.V3000_0.201.sql", "3002.0.115");
        }

        if (version == "3002.0.115")
        {
            version = SimpleUpdate(command, null, "3002.0.116");
        }

        if (version == "3002.0.116")
        {
            version = SimpleUpdate(command, null, "3002.0.117");
        }

        if (version == "3002.0.117")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.118.sql", "3002.0.118");
        }
        if (version == "3002.0.118")
        {
            version = SimpleUpdate(command, null, "3002.0.119");
        }
        // Every step with a source from 3002.0.119 through 3002.0.130 runs a script, so a database
        // entering at 3002.0.119 executes twelve service packs in order before the null step out
        // of 3002.0.131.
        if (version == "3002.0.119")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.120.sql", "3002.0.120");
        }

        //Version 3002.0.121

        if (version == "3002.0.120")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.121.sql", "3002.0.121");
        }

        if (version == "3002.0.121")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.122.sql", "3002.0.122");
        }
        if (version == "3002.0.122")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.123.sql", "3002.0.123");
        }

        if (version == "3002.0.123")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.124.sql", "3002.0.124");
        }
        if (version == "3002.0.124")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.125.sql", "3002.0.125");
        }
        if (version == "3002.0.125")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.126.sql", "3002.0.126");
        }


        if (version == "3002.0.126")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.127.sql", "3002.0.127");
        }

        if (version == "3002.0.127")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.128.sql", "3002.0.128");
        }
        if (version == "3002.0.128")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.129.sql", "3002.0.129");
        }
        if (version == "3002.0.129")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.130.sql", "3002.0.130");
        }
        if (version == "3002.0.130")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.131.sql", "3002.0.131");
        }
        //------------------------------- fix problem branch
        if (version == "3002.0.131")
        {
            version = SimpleUpdate(command, null, "3002.0.132");
        }

        //--------------------------
        //Version 3002.0.133
        //--------------------------
        if (version == "3002.0.132")
        {
            version = SimpleUpdate(command, null, "3002.0.133");
        }
        if (version == "3002.0.133")
        {
            version = SimpleUpdate(command, null, "3002.0.134");
        }

        if (version == "3002.0.134")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.135.sql", "3002.0.135");
        }

        //Back to normal after skipping another step  ------------------
        if (version == "3002.0.135")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.136.sql", "3002.0.136");
        }
        if (version == "3002.0.136")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.137.sql", "3002.0.137");
        }
        if (version == "3002.0.137")
        {
            version = SimpleUpdate(command, null, "3002.0.138");
        }
        if (version == "3002.0.138")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.139.sql", "3002.0.139");
        }
        if (version == "3002.0.139")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.140.sql", "3002.0.140");
        }
        if (version == "3002.0.140")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.141.sql", "3002.0.141");
        }
        if (version == "3002.0.141")
        {
            version = SimpleUpdate(command, null, "3002.0.142");
        }
        if (version == "3002.0.142")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.143.sql", "3002.0.143");
        }
        if (version == "3002.0.143")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.144.sql", "3002.0.144");
        }
        if (version == "3002.0.144")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.145.sql", "3002.0.145");
        }
        if (version == "3002.0.145")
        {
            version = SimpleUpdate(command, null, "3002.0.146");
        }
        if (version == "3002.0.146")
        {
            version = SimpleUpdate(command, null, "3002.0.147");
        }
        if (version == "3002.0.147")
        {
            version = SimpleUpdate(command, null, "3002.0.148");
        }
        if (version == "3002.0.148")
        {
            version = SimpleUpdate(command, null, "3002.0.149");
        }
        if (version == "3002.0.149")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.150.sql", "3002.0.150");
        }


        if (version == "3002.0.150")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.151.sql", "3002.0.151");
        }

        if (version == "3002.0.151")
        {
            version = SimpleUpdate(command, null, "3002.0.152");
        }

        if (version == "3002.0.152")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.153.sql", "3002.0.153");
        }

        if (version == "3002.0.153")
        {
            version = SimpleUpdate(command, null, "3002.0.154");
        }

        if (version == "3002.0.154")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.155.sql", "3002.0.155");
        }

        if (version == "3002.0.155")
        {
            version = SimpleUpdate(command, null, "3002.0.156");
        }

        if (version == "3002.0.156")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.157.sql", "3002.0.157");
        }

        if (version == "3002.0.157")
        {
            version = SimpleUpdate(command, "ServicePacks.V3002_0.158.sql", "3002.0.158");
        }

        if (version == "3002.0.158")
        {
            version = SimpleUpdate(command, null, "3002.0.159");
        }
        //Validate Branch

        //Validate 3003.00 start point
        string version3002_0_159 = "3002.0.159";
        // These locals tie together the check, the SimpleUpdate target and the transition
        // validation for the hop into 3003.0.100.
        string version3003_0_100 = "3003.0.100";

        if (version == version3002_0_159)
        {
            version = SimpleUpdate(command, null, version3003_0_100);                
        }

        //Validate the branch transition - allow single or multiple sources.
        string[] multiSourceStrings = new String[] 
        {
            "3002.0.158",
            version3002_0_159
        };
             
        // CheckBranchTransitionWithMultiplePaths is called outside every check, on each call. It
        // receives the current version, the two accepted sources 3002.0.158 and 3002.0.159, and
        // the target 3003.0.100. The chain above reaches 3003.0.100 only from 3002.0.159.
        CheckBranchTransitionWithMultiplePaths(command, version, multiSourceStrings, version3003_0_100);

        if (version == "3003.0.100")
        {
            // Every step with a source from 3003.0.111 through 3003.0.132 runs a V3003_0 script
            // named after its target, forming the longest unbroken scripted stretch in the 3003.0
            // series.
            version = SimpleUpdate(command, "ServicePacks.V3003_0.101.sql", "3003.0.101");
        }

        if (version == "3003.0.101")
        {
            version = SimpleUpdate(command, null, "3003.0.102");
        }

        if (version == "3003.0.102")
        {
            version = SimpleUpdate(command, null, "3003.0.103");
        }

        if (version == "3003.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.104.sql", "3003.0.104");
        }
        if (version == "3003.0.104")
        {
            version = SimpleUpdate(command, null, "3003.0.105");
        }
        if (version == "3003.0.105")
        {
            version = SimpleUpdate(command, null, "3003.0.106");
        }

        if (version == "3003.0.106")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.107.sql", "3003.0.107");
        }
        if (version == "3003.0.107")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.108.sql", "3003.0.108");
        }
        if (version == "3003.0.108")
        {
            version = SimpleUpdate(command, null, "3003.0.109");
        }
        if (version == "3003.0.109")
        {
            version = SimpleUpdate(command, null, "3003.0.110");
        }
        if (version == "3003.0.110")
        {
            version = SimpleUpdate(command, null, "3003.0.111");
        }
        if (version == "3003.0.111")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.112.sql", "3003.0.112");
        }
        if (version == "3003.0.112")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.113.sql", "3003.0.113");
        }
        if (version == "3003.0.113")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.114.sql", "3003.0.114");
        }
        if (version == "3003.0.114")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.115.sql", "3003.0.115");
        }
        if (version == "3003.0.115")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.116.sql", "3003.0.116");
        }
        if (version == "3003.0.116")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.117.sql", "3003.0.117");
        }
        if (version == "3003.0.117")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.118.sql", "3003.0.118");
        }
        if (version == "3003.0.118")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.119.sql", "3003.0.119");
        }
        if (version == "3003.0.119")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.120.sql", "3003.0.120");
        }
        if (version == "3003.0.120")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.121.sql", "3003.0.121");
        }
        if (version == "3003.0.121")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.122.sql", "3003.0.122");
        }
        if (version == "3003.0.122")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.123.sql", "3003.0.123");
        }
        if (version == "3003.0.123")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.124.sql", "3003.0.124");
        }
        if (version == "3003.0.124")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.125.sql", "3003.0.125");
        }
        if (version == "3003.0.125")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.126.sql", "3003.0.126");
        }
        if (version == "3003.0.126")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.127.sql", "3003.0.127");
        }
        if (version == "3003.0.127")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.128.sql", "3003.0.128");
        }
        if (version == "3003.0.128")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.129.sql", "3003.0.129");
        }
        if (version == "3003.0.129")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.130.sql", "3003.0.130");
        }
        if (version == "3003.0.130")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.131.sql", "3003.0.131");
        }
        if (version == "3003.0.131")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.132.sql", "3003.0.132");
        }
        if (version == "3003.0.132")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.133.sql", "3003.0.133");
        }
        if (version == "3003.0.133")
        {
            version = SimpleUpdate(command, null, "3003.0.134");
        }
        if (version == "3003.0.134")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.135.sql", "3003.0.135");
        }
        if (version == "3003.0.135")
        {
            version = SimpleUpdate(command, null, "3003.0.136");
        }
        if (version == "3003.0.136")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.137.sql", "3003.0.137");
        }
        if (version == "3003.0.137")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.138.sql", "3003.0.138");
        }
        if (version == "3003.0.138")
        {
            version = SimpleUpdate(command, null, "3003.0.139");
        }

        if (version == "3003.0.139")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.140.sql", "3003.0.140");
        }
        if (version == "3003.0.140")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.141.sql", "3003.0.141");
        }
        if (version == "3003.0.141")
        {
            version = SimpleUpdate(command, null, "3003.0.142");
        }
        if (version == "3003.0.142")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.143.sql", "3003.0.143");
        }
        if (version == "3003.0.143")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.144.sql", "3003.0.144");
        }

        //Fix version branch problem from 3003.0.144 - version 3003.0.146 was broken!
        if (version == "3003.0.144")
        {
            version = SimpleUpdate(command, null, "3003.0.145");
        }
        if (version == "3003.0.145")
        {
            version = SimpleUpdate(command, null, "3003.0.146");
        }

        //---------------------------- revert back to normal...
        if (version == "3003.0.146")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.147.sql", "3003.0.147");
        }
        if (version == "3003.0.147")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.148.sql", "3003.0.148");
        }
        if (version == "3003.0.148")
        {
            version = SimpleUpdate(command, null, "3003.0.149");
        }
        if (version == "3003.0.149")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.150.sql", "3003.0.150");
        }
        if (version == "3003.0.150")
        {
            version = SimpleUpdate(command, null, "3003.0.151");
        }
        if (version == "3003.0.151")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.152.sql", "3003.0.152");
        }
        if (version == "3003.0.152")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.153.sql", "3003.0.153");
        }
        if (version == "3003.0.153")
        {
            version = SimpleUpdate(command, null, "3003.0.154");
        }

        if (version == "3003.0.154")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.155.sql", "3003.0.155");
        }
        if (version == "3003.0.155")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.156.sql", "3003.0.156");
        }
        if (version == "3003.0.156")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.157.sql", "3003.0.157");
        }
        if (version == "3003.0.157")
        {
            version = SimpleUpdate(command, null, "3003.0.158");
        }

        //Skip back too far here (159)
        if(version == "3003.0.158")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.159.sql", "3003.0.159");
        }
        if (version == "3003.0.159")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.160.sql", "3003.0.160");
        }
        if (version == "3003.0.160")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.161.sql", "3003.0.161");
        }
        if (version == "3003.0.161")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.162.sql", "3003.0.162");
        }
        if (version == "3003.0.162")
        {
            version = SimpleUpdate(command, null, "3003.0.163");
        }
        if (version == "3003.0.163")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.164.sql", "3003.0.164");
        }
        if (version == "3003.0.164")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.165.sql", "3003.0.165");
        }
        if (version == "3003.0.165")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.166.sql", "3003.0.166");
        }
        if(version == "3003.0.166")
        {
            version = SimpleUpdate(command, null, "3003.0.167");
        }

        if (version == "3003.0.167")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.168.sql", "3003.0.168");
        }

        if (version == "3003.0.168")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.169.sql", "3003.0.169");
        }
        if (version == "3003.0.169")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.170.sql", "3003.0.170");
        }
        // The step to 3003.0.171 first runs the sf_Generate_Sortable_Id function script through
        // ExecuteBatch and then the service pack. A database that later takes the step out of
        // 3004.0.112 runs the same function script again.
        if (version == "3003.0.170")
        {
            ExecuteBatch(command, "TelveTro.PracticeSchema.Online.Scripts.Functions.dbo.sf_Generate_Sortable_Id.sql");
            version = SimpleUpdate(command, "ServicePacks.V3003_0.171.sql", "3003.0.171");
        }
        if (version == "3003.0.171")
        {
            version = SimpleUpdate(command, null, "3003.0.172");
        }

        //goofed here.
        //Need to Fix Sparkly View over again because version 3003.0.172 is already applied	
        if (version == "3003.0.172")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.173.sql", "3003.0.173");
        }

        if (version == "3003.0.173")
        {
            version = SimpleUpdate(command, null, "3003.0.174");
        }
        if (version == "3003.0.174")
        {
            version = SimpleUpdate(command, null, "3003.0.175");
        }
        if (version == "3003.0.175")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.176.sql", "3003.0.176");
        }

        //Version 3003.0.177 created in error
        if (version == "3003.0.176")
        {
            version = SimpleUpdate(command, null, "3003.0.177");
        }

        if (version == "3003.0.177")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.178.sql", "3003.0.178");
        }



        if (version == "3003.0.178")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.179.sql", "3003.0.179");
        }
        if (version == "3003.0.179")
        {
            version = SimpleUpdate(command, null, "3003.0.180");
        }
        if (version == "3003.0.180")
        {
            version = SimpleUpdate(command, null, "3003.0.181");
        }
        if (version == "3003.0.181")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.182.sql", "3003.0.182");
        }
        if (version == "3003.0.182")
        {
            version = SimpleUpdate(command, null, "3003.0.183");
        }
        if (version == "3003.0.183")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.184.sql", "3003.0.184");
        }
        if (version == "3003.0.184")
        {
            version = SimpleUpdate(command, null, "3003.0.185");
        }
        if (version == "3003.0.185")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.186.sql", "3003.0.186");
        }
        if (version == "3003.0.186")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.187.sql", "3003.0.187");
        }
        if (version == "3003.0.187")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.188.sql", "3003.0.188");
        }
        if (version == "3003.0.188")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.189.sql", "3003.0.189");
        }
        if (version == "3003.0.189")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.190.sql", "3003.0.190");
        }
        if(version == "3003.0.190")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.191.sql", "3003.0.191");
        }
        if(version == "3003.0.191")
        {
            version = SimpleUpdate(command, null, "3003.0.192");
        }
        if(version == "3003.0.192")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.193.sql", "3003.0.193");
        }
        if(version == "3003.0.193")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.194.sql", "3003.0.194");
        }
        if(version == "3003.0.194")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.195.sql", "3003.0.195");
        }
        if(version == "3003.0.195")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.196.sql", "3003.0.196");
        }
        if(version == "3003.0.196")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.197.sql", "3003.0.197");
        }
        if(version == "3003.0.197")
        {
            version = SimpleUpdate(command, null, "3003.0.198");
        }
        if(version == "3003.0.198")
        {
            version = SimpleUpdate(command, null, "3003.0.199");
        }
        if(version == "3003.0.199")
        {
            version = SimpleUpdate(command, null, "3003.0.200");
        }
        if(version == "3003.0.200")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.201.sql", "3003.0.201");
        }
        if(version == "3003.0.201")
		{
			// 3003.0.201 is handed to UpdateTo_3003_0_202 rather than SimpleUpdate. The normal
			// steps resume only if it returns exactly "3003.0.202".
			version = UpdateTo_3003_0_202(command);
		}

        //Resume normal updates
        if (version == "3003.0.202")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.203.sql", "3003.0.203");
        }
        if(version == "3003.0.203")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.204.sql", "3003.0.204");
        }
        if(version == "3003.0.204")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.205.sql", "3003.0.205");
        }
        if(version == "3003.0.205")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.206.sql", "3003.0.206");
        }
        if(version == "3003.0.206")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.207.sql", "3003.0.207");
        }
        if(version == "3003.0.207")
        {
            version = SimpleUpdate(command, null, "3003.0.208");
        }
        if(version == "3003.0.208")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.209.sql", "3003.0.209");
        }
        if(version == "3003.0.209")
        {
            version = SimpleUpdate(command, null, "3003.0.210");
        }
		if(version == "3003.0.210")
		{
			// Same arrangement for 3003.0.210: UpdateTo_3003_0_211 produces the value, and the
			// next check matches only if that value is exactly "3003.0.211".
			version = UpdateTo_3003_0_211(command);
		} 

        // Resume normal updates
        if (version == "3003.0.211")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.212.sql", "3003.0.212");
        }
        if (version == "3003.0.212")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.213.sql", "3003.0.213");
        }
        if (version == "3003.0.213")
        {
            version = SimpleUpdate(command, null, "3003.0.214");
        }
        if (version == "3003.0.214")
        {
            version = SimpleUpdate(command, null, "3003.0.215");
        }

        if (version == "3003.0.215")
        {
            // 3003.0.215 moves to 3003.1.216, and 3003.1.222 later returns to 3003.0.216. Because
            // the 3003.0.216 check sits below the 3003.1 blocks, one call can take the whole
            // detour and rejoin the 3003.0 numbering.
            version = SimpleUpdate(command, null, "3003.1.216");
        }
        if (version == "3003.1.216")
        {
            version = SimpleUpdate(command, null, "3003.1.217");
        }
        if (version == "3003.1.217")
        {
            version = SimpleUpdate(command, null, "3003.1.218");
        }

        if (version == "3003.1.218")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_1.219.sql", "3003.1.219");
        }

        if (version == "3003.1.219")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_1.220.sql", "3003.1.220");
        }

        if (version == "3003.1.220")
        {
            version = SimpleUpdate(command, null, "3003.1.221");
        }

        if (version == "3003.1.221")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_1.222.sql", "3003.1.222");
        }

        if (version == "3003.1.222")
        {
            // Here the 3003.1 detour rejoins the 3003.0 numbering: 3003.1.222 targets 3003.0.216
            // using the V3003_0.216 script. No block moves 3003.0.215 straight to 3003.0.216, so
            // every path to 3003.0.216 in this method goes through 3003.1.222.
            version = SimpleUpdate(command, "ServicePacks.V3003_0.216.sql", "3003.0.216");
        }

        if (version == "3003.0.216")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.217.sql", "3003.0.217");
        }
                
        if (version == "3003.0.217")
        {
            version = SimpleUpdate(command, null, "3003.0.218");
        }
        
        if(version == "3003.0.218")
        {
            version = SimpleUpdate(command, null, "3003.0.219");
        }

        if(version == "3003.0.219")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.220.sql", "3003.0.220");
        }

        if (version == "3003.0.220")
        {
            version = SimpleUpdate(command, null, "3003.0.221");
        }

        if (version == "3003.0.221")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.222.sql", "3003.0.222");
        }

        if (version == "3003.0.222")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.223.sql", "3003.0.223");
        }

        if (version == "3003.0.223")
        {
            version = SimpleUpdate(command, null, "3003.0.224");
        }

        if (version == "3003.0.224")
        {
            version = SimpleUpdate(command, null, "3003.0.225");
        }

        if (version == "3003.0.225")
        {
            version = SimpleUpdate(command, null, "3003.0.226");
        }

        if (version == "3003.0.226")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.227.sql", "3003.0.227");
        }

        if (version == "3003.0.227")
        {
            version = SimpleUpdate(command, null, "3003.0.228");
        }

        if (version == "3003.0.228")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.229.sql", "3003.0.229");
        }

        if (version == "3003.0.229")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.230.sql", "3003.0.230");
        }

        if (version == "3003.0.230")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.231.sql", "3003.0.231");
        }

        if (version == "3003.0.231")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.232.sql", "3003.0.232");
        }

        if (version == "3003.0.232")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.233.sql", "3003.0.233");
        }

        if (version == "3003.0.233")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.234.sql", "3003.0.234");
        }

        if (version == "3003.0.234")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.235.sql", "3003.0.235");
        }

        // Both RequireStep calls run on every call, outside any check, and are given fixed version
        // pairs rather than the current version. They pair 3003.1.216 with 3003.0.215, and
        // 3003.0.216 with 3003.1.222, which are the two ends of the detour above. They run after
        // the steps up to 3003.0.235 and before the 3003.2 steps.
        RequireStep(command, "3003.1.216", "3003.0.215");
        RequireStep(command, "3003.0.216", "3003.1.222");

        if (version == "3003.0.235")
        {
            // 3003.0.235 moves to 3003.2.100 and then to 3003.2.101 with no scripts. 3003.2.101
            // then returns to 3003.0.236 with the V3003_0.236 script, the same kind of detour as
            // the 3003.1 one above.
            version =  SimpleUpdate(command, null, "3003.2.100");
        }

        if(version == "3003.2.100")
        {
            version = SimpleUpdate(command, null, "3003.2.101");
        }

        if(version == "3003.2.101")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.236.sql", "3003.0.236");
        }

        if (version == "3003.0.236")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.237.sql", "3003.0.237");
        }
        
        if (version == "3003.0.237")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.238.sql", "3003.0.238");
        }
       
        if (version == "3003.0.238")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.239.sql", "3003.0.239");
        }

        if (version == "3003.0.239")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.240.sql", "3003.0.240");
        }

        if (version == "3003.0.240")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.241.sql", "3003.0.241");
        }
        if (version == "3003.0.241")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.242.sql", "3003.0.242");
        }
        if (version == "3003.0.242")
        {
            version = SimpleUpdate(command, null, "3003.0.243");
        }

        if(version == "3003.0.243")
        {
            // The steps to 3003.0.244, 3003.0.245 and 3003.0.246 run the V3003_1.219, .220 and
            // .222 scripts that the 3003.1 detour ran for 3003.1.219, 3003.1.220 and 3003.1.222. A
            // database that took the detour therefore runs each of them a second time here.
            version = SimpleUpdate(command, "ServicePacks.V3003_1.219.sql", "3003.0.244");
        }

        if (version == "3003.0.244")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_1.220.sql", "3003.0.245");
        }

        if (version == "3003.0.245")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_1.222.sql", "3003.0.246");
        }

        if (version == "3003.0.246")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.247.sql", "3003.0.247");
        }

        if (version == "3003.0.247")
        {
            version = SimpleUpdate(command, "ServicePacks.V3003_0.248.sql", "3003.0.248");
        }

        if (version == "3003.0.248")
        {
            // 3003.0.248 hands over to the 3004.0 series with a null step; after that, the checks
            // test only 3004.0.* versions up to the final one.
            version = SimpleUpdate(command, null, "3004.0.100");
        }

        if (version == "3004.0.100")
        {
            version = SimpleUpdate(command, null, "3004.0.101");
        }

        if (version == "3004.0.101")
        {
            version = SimpleUpdate(command, null, "3004.0.102");
        }

        // Every step with a source from 3004.0.102 through 3004.0.109 runs a V3004_0 script named
        // after its target, before the null steps to 3004.0.111 and 3004.0.112.
        if (version == "3004.0.102")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.103.sql", "3004.0.103");
        }

        if (version == "3004.0.103")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.104.sql", "3004.0.104");
        }

        if (version == "3004.0.104")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.105.sql", "3004.0.105");
        }

        if (version == "3004.0.105")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.106.sql", "3004.0.106");
        }

        if (version == "3004.0.106")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.107.sql", "3004.0.107");
        }

        if (version == "3004.0.107")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.108.sql", "3004.0.108");
        }

        if (version == "3004.0.108")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.109.sql", "3004.0.109");
        }

        if (version == "3004.0.109")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.110.sql", "3004.0.110");
        }

        if (version == "3004.0.110")
        {
            version = SimpleUpdate(command, null, "3004.0.111");
        }

        if (version == "3004.0.111")
        {
            version = SimpleUpdate(command, null, "3004.0.112");
        }

        if (version == "3004.0.112")
        {
            // The sf_Generate_Sortable_Id function script runs again through ExecuteBatch ahead of
            // the V3004_0.113 service pack, as it did for 3003.0.171, so its effects are in place
            // before that pack runs.
            ExecuteBatch(command, "TelveTro.PracticeSchema.Online.Scripts.Functions.dbo.sf_Generate_Sortable_Id.sql");
            version = SimpleUpdate(command, "ServicePacks.V3004_0.113.sql", "3004.0.113");
        }

        if (version == "3004.0.113")
        {
            version = SimpleUpdate(command, null, "3004.0.114");
        }

        if (version == "3004.0.114")
        {
            version = SimpleUpdate(command, null, "3004.0.115");
        }

        // Every step with a source from 3004.0.115 through 3004.0.121 runs a script, so a database
        // arriving at 3004.0.115 executes seven service packs in source order before the null step
        // out of 3004.0.122.
        if (version == "3004.0.115")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.116.sql", "3004.0.116");
        }

        if (version == "3004.0.116")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.117.sql", "3004.0.117");
        }

        if (version == "3004.0.117")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.118.sql", "3004.0.118");
        }

        if (version == "3004.0.118")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.119.sql", "3004.0.119");
        }

        if (version == "3004.0.119")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.120.sql", "3004.0.120");
        }

        if (version == "3004.0.120")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.121.sql", "3004.0.121");
        }

        if (version == "3004.0.121")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.122.sql", "3004.0.122");
        }

        if (version == "3004.0.122")
        {
            version = SimpleUpdate(command, null, "3004.0.123");
        }

        if (version == "3004.0.123")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.124.sql", "3004.0.124");
        }

        if (version == "3004.0.124")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.125.sql", "3004.0.125");
        }

        if (version == "3004.0.125")
        {
            version = SimpleUpdate(command, null, "3004.0.126");
        }

        if (version == "3004.0.126")
        {
            version = SimpleUpdate(command, null, "3004.0.127");
        }

        if (version == "3004.0.127")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.128.sql", "3004.0.128");
        }

        if (version == "3004.0.128")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.129.sql", "3004.0.129");
        }

        if (version == "3004.0.129")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.130.sql", "3004.0.130");
        }

        if (version == "3004.0.130")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.131.sql", "3004.0.131");
        }

        if (version == "3004.0.131")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.132.sql", "3004.0.132");
        }

        if (version == "3004.0.132")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.133.sql", "3004.0.133");
        }

        if (version == "3004.0.133")
        {
            version = SimpleUpdate(command, null, "3004.0.134");
        }

        if (version == "3004.0.134")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.135.sql", "3004.0.135");
        }

        if (version == "3004.0.135")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.136.sql", "3004.0.136");
        }

        if (version == "3004.0.136")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.137.sql", "3004.0.137");
        }

        if (version == "3004.0.137")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.138.sql", "3004.0.138");
        }

        if (version == "3004.0.138")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.139.sql", "3004.0.139");
        }

        if (version == "3004.0.139")
        {
            version = SimpleUpdate(command, null, "3004.0.140");
        }

        if (version == "3004.0.140")
        {
            version = SimpleUpdate(command, null, "3004.0.141");
        }

        if (version == "3004.0.141")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.142.sql", "3004.0.142");
        }

        if (version == "3004.0.142")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.143.sql", "3004.0.143");
        }

        if (version == "3004.0.143")
        {
            version = SimpleUpdate(command, "ServicePacks.V3004_0.144.sql", "3004.0.144");
        }

        if (version == "3004.0.144")
        {
            version = SimpleUpdate(command, null, "3004.0.145");
        }

        if (version == "3004.0.145")
        {
            // This is the last step. A new step belongs below it, testing 3004.0.146 and placed
            // before the return, so that the chain can reach it in the same call.
            version = SimpleUpdate(command, "ServicePacks.V3004_0.146.sql", "3004.0.146");
        }

        // Returns the value produced by the last matching step, or the argument itself when
        // nothing matched. Comparing the result with "3004.0.146" shows whether this call reached
        // the end of the chain.
        return version;
    }

    }
}
