/*
 * Collects machine, display, printer, Outlook, SQL Server and application details as display
 * strings for a system information view. Most public properties return a new Deferred<string> each
 * time they are read. It pairs a work delegate, which gathers raw data into locals captured by the
 * closure, with a result delegate that formats those locals through PortletStrings and the
 * culture-aware Formatter. Some properties compose others by calling DoWork and then reading
 * Result, as PrinterManagementObj does with PrinterName and SqlServerVersion does with the three
 * SERVERPROPERTY queries. Registry reads share GetLocalMachineKeyValue, and most gathering
 * failures are logged and become empty, No, Offline or Unknown text.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.CSConnectMui;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration;
using TelveTro.PracticeSchema;
using Drawing = System.Drawing;
using Printing = System.Drawing.Printing;
using Forms = System.Windows.Forms;
using Microsoft.Win32;
using JetBrains.Annotations;
using ComputerInfo = Microsoft.VisualBasic.Devices.ComputerInfo;

namespace TelveTro.Practice.Infolets.SystemInformation
{
    using Utilities = TelveTro.Practice.Presentation.Setup.OutlookIntegration.Utilities;

    /// <summary>
    /// Holds no fields; every getter starts from fresh locals, so reading a property twice yields
    /// two independent Deferred instances that each redo their work.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary> Outlook version</summary>
        [NotNull]
        public static Deferred<string> OutlookVersion
        {
            get
            {
                // version stays null when Outlook is not installed or the COM wrapper throws, and
                // the result delegate then shows the No string; exceptions of other types are not
                // caught here and leave the work delegate.
                string version = null;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        version = OutlookManager.IsOutlookInstalled ? OutlookManager.Instance.ApplicationVersion : null;
                    }
                    catch (OutlookComWrapperException ex)
                    {
                        Logger.Warning(ex);
                    }
                }, () => string.IsNullOrWhiteSpace(version) ? PortletStrings.SystemInformation_No : version);
            }
        }

        /// <summary>  number of monitors, and resolution of each monitor</summary>
        /// <example>
        /// 2 monitors
        /// Monitor 1 [1680x1080]
        /// Monitor 2 [1440x900]
        /// </example>
        [NotNull]
        public static Deferred<string> MonitorInformation
        {
            get
            {
                var monitorCount = 0;
                Forms.Screen[] screens = null;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        monitorCount = Forms.SystemInformation.MonitorCount;
                        screens = Forms.Screen.AllScreens;
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                },
                () =>
                {
                    // The plural text is chosen only when more than one monitor was counted, so a
                    // count of 0 left by a failed read still uses the singular text; the number
                    // shown is read again from Forms.SystemInformation.MonitorCount at format
                    // time.
                    var monitorInfo = monitorCount > 1
                        ? StringFormatter.Format(PortletStrings.SystemInfo_MonitorInfoPlural, Formatter.FormatInteger(Forms.SystemInformation.MonitorCount, Formatter.CurrentCulture))
                        : StringFormatter.Format(PortletStrings.SystemInfo_MonitorInfoSingular, Formatter.FormatInteger(Forms.SystemInformation.MonitorCount, Formatter.CurrentCulture));
                    var monitorText = new StringBuilder(monitorInfo);
                    monitorText.Append(PortletStrings.SystemInfo_MonitorInfoPrefix);
                    // Each screen adds its width and height, with a separator placed before every
                    // screen except the first; with two screens of 1680x1080 and 1440x900 the text
                    // reads header, prefix, 1680x1080, separator, 1440x900, suffix.
                    for (var i = 0; i < screens.Length; ++i)
                    {
                        if (i > 0)
                        {
                            monitorText.Append(PortletStrings.SystemInfo_MonitorInfo_ResolutionSeparator);
                        }
                        monitorText.AppendFormat(PortletStrings.SystemInfo_MonitorInfo_Resolution,
                            Formatter.FormatInteger(screens[i].Bounds.Width, Formatter.CurrentCulture),
                            Formatter.FormatInteger(screens[i].Bounds.Height, Formatter.CurrentCulture));
                    }
                    monitorText.Append(PortletStrings.SystemInfo_MonitorInfo_Suffix);
                    return monitorText.ToString();
                });
            }
        }

        /// <summary> Associated video driver of the computer</summary>
        [NotNull]
        public static Deferred<string> VideoDriver
        {
            get
            {
                var dds = new DISPLAY_DEVICE();
                // cb must hold the size of the structure before the call, because
                // EnumDisplayDevices reads it to know how large the buffer it fills is.
                dds.cb = Marshal.SizeOf(dds);

                var success = false;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        // A null device name with index 0 asks for the first display adapter;
                        // success stays false if the call fails or throws, and the result delegate
                        // then returns an empty string.
                        success = NativeMethods.EnumDisplayDevices(null, 0, ref dds, 0);                       
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                }, () =>
                {
                    var result = new StringBuilder();
                    if (success)
                    {
                        // DeviceString is a fixed-size buffer padded with NUL characters, and
                        // every NUL is skipped so the padding never reaches the displayed text.
                        foreach (char ch in dds.DeviceString)
                        {
                            if (ch != 0)
                                result.Append(ch);
                        }
                        return result.ToString();
                    }
                    return string.Empty;
                });
            }
        }

        /// <summary> version number of Microsoft Data Access components </summary>
        public static Deferred<string> MdacVersion
        {
            get { return GetLocalMachineKeyValue(@"SOFTWARE\Microsoft\DataAccess", "Version"); }
        }

        /// <summary> Registry path of application</summary>
        public static Deferred<string> RegistryAppPath
        {
            get { return GetLocalMachineKeyValue(@"SOFTWARE\TelveTro\Practice CS", "InstallPath"); }
        }

        /// <summary> Path of where application settings are saved. </summary>
        public static Deferred<string> AppDataPath
        {
            get
            {
                string appDataPath = null;

                return new Deferred<string>(() =>
                {
                    // appPath keeps its unresolved value if GetFullPath throws one of the four
                    // exceptions caught below.
                    string appPath = AppConfigFile.AppDataPath;
                    if (!string.IsNullOrEmpty(appPath))
                    {
                        try
                        {
                            // GetFullPath resolves a relative path against the current directory,
                            // e.g. "Settings" with current directory C:\App becomes
                            // C:\App\Settings.
                            appPath = Path.GetFullPath(appPath);
                        }
                        catch (ArgumentException)
                        {
                            // appPath had invalid characters
                        }
                        catch (System.Security.SecurityException)
                        {
                            //caller did not have permissions to path info
                        }
                        catch (NotSupportedException)
                        {
                            // appPath was in invalid format
                        }
                        catch (PathTooLongException)
                        {
                            // appPath was too long
                        }
                    }

                    // Both a null and an empty configured path end up as an empty string, so the
                    // result is never null once the work has run.
                    appDataPath = string.IsNullOrEmpty(appPath) ? string.Empty : appPath;
                }, () => appDataPath);
            }
        }

        /// <summary> Connection Method in full text.</summary>
        /// <example>Direct Connect</example>
        public static Deferred<string> ConnectionMethod
        {
            get
            {
                PracticeApplicationInformation info = null;
                return new Deferred<string>(() =>
                {
                    info = new PracticeApplicationInformation();
                }, () =>
                {
                    try
                    {
                        // Any exception from the connection method lookup or its formatting is
                        // logged and turns into an empty string instead of propagating.
                        var connectMethod = Common.CSConnectMui.Connect.GetConnectionMethod(info);
                        return StringFormatter.Format(PortletStrings.SystemInfo_ConnectionMethod, connectMethod);
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                        return string.Empty;
                    }
                });
            }
        }

        /// <summary> IP address for Primary server </summary>
        public static Deferred<string> ZenlelixConnectServer
        {
            get { return GetLocalMachineKeyValue(@"SOFTWARE\TelveTro\ZENLELIX Connect", "Primary server"); }
        }

        /// <summary> Windows root directory </summary>
        /// <example>"C:\Windows"</example>
        public static Deferred<string> WindowsRootDirectory
        {
            get
            {
                // Uses the single-delegate form, where the work itself returns the final string
                // and nothing is captured outside it.
                return new Deferred<string>(() =>
                {
                    var sb = new StringBuilder(255); // MAX_PATH
                    uint ret;
                    try
                    {
                        // GetWindowsDirectory writes into sb and returns the number of characters
                        // copied, which is why ToString(0, ret) cuts the text to that length.
                        ret = NativeMethods.GetWindowsDirectory(sb, 255); // MAX_PATH
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                        return string.Empty;
                    }
                    // checked makes a return value above int.MaxValue throw OverflowException
                    // instead of wrapping to a negative length.
                    return sb.ToString(0, checked((int) ret));
                });
            }
        }

        /// <summary> Size of hard disk space used, in GB, while showing total number of GBs. It uses the Root Directory drive.</summary>
        [NotNull]
        public static Deferred<string> SystemDiskSize
        {
            get
            {
                DriveInfo dr = null;
                return new Deferred<string>(() =>
                {

                    // GetDirectoryRoot of the system directory gives the drive holding Windows,
                    // e.g. C:\Windows\system32 becomes C:\.
                    dr = new DriveInfo(Directory.GetDirectoryRoot(Environment.SystemDirectory));

                },
                () => StringFormatter.Format(PortletStrings.SystemInfo_SystemDiskSize,
                                             Formatter.FormatNumber(new decimal(dr.TotalSize/1024/1024/1024),
                                                                    Formatter.CurrentCulture, 0),
                                             Formatter.FormatNumber(new decimal(dr.AvailableFreeSpace/1024/1024/1024),
                                                                    Formatter.CurrentCulture, 0)));
            }
        }

        /// <summary> Temporary directory path</summary>
        [NotNull]
        public static Deferred<string> TempDirectory
        {
            get
            {
                string dir = null;
                return new Deferred<string>(() =>
                {
                    // GetEnvironmentVariable returns null when TEMP is not defined, and that null
                    // is passed through as the result.
                    dir = Environment.GetEnvironmentVariable("TEMP");
                }, () => dir);
            }
        }

        /// <summary> Status of printer </summary>
        /// <example>Normal</example>
        [NotNull]
        public static Deferred<string> PrinterStatus
        {
            get
            {
                // The status stays None when no management object could be built, and becomes
                // Offline when any exception occurs while reading it.
                var ret = Infolets.SystemInformation.PrinterStatus.None;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        var printerObj = PrinterManagementObj;

                        if (printerObj == null)
                            return;

                        // Get binds the object to the WMI instance and loads its properties; a
                        // printer that WMI cannot find throws here and is reported as Offline.
                        printerObj.Get();
                        // The numeric status is cast to the enum, so a value with no named member
                        // prints as its number through ToString.
                        ret = (Infolets.SystemInformation.PrinterStatus)Convert.ToInt32(printerObj.Properties["PrinterStatus"].Value, CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex);
                        ret = Infolets.SystemInformation.PrinterStatus.Offline;
                    }
                }, () => ret.ToString());
                
            }
        }

        /// <summary> Driver name of default printer </summary>
        /// <example>HP Laserjet P3005</example>
        public static Deferred<string> PrinterDriverName
        {
            get
            {
                string driverName = null;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        var printerObj = PrinterManagementObj;
                        // A null property value or a WMI failure while reading DriverName throws
                        // inside the try and yields an empty string.
                        driverName = printerObj != null ? printerObj["DriverName"].ToString() : string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex);
                        driverName = string.Empty;
                    }
                }, () => driverName);
            }
        }

        /// <summary> Which email client is associated.</summary>
        /// <example>Microsoft Outlook</example>
        public static Deferred<string> DefaultMail
        {
            // An empty value name reads the default value of the key.
            get { return GetLocalMachineKeyValue("Software\\Clients\\Mail", string.Empty); }
        }

        /// <summary> Default printer port </summary>
        /// <example>LPT1:</example>
        [NotNull]
        public static Deferred<string> PrinterPort
        {
            get
            {
                string portName = null;

                return new Deferred<string>(() =>
                {
                    try
                    {
                        var printerObj = PrinterManagementObj;
                        // Same pattern as the driver name: any failure, including a null PortName
                        // value, is logged and gives an empty string.
                        portName = printerObj != null ? printerObj["PortName"].ToString() : string.Empty;
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                        portName = string.Empty;
                    }
                }, () => portName);
            }
        }

        /// <summary> Default printer name </summary>
        /// <example>HP LaserJet P3005</example>
        [NotNull]
        public static Deferred<string> PrinterName
        {
            get
            {
                string printerName = null;
                return new Deferred<string>(() =>
                {
                     // A new PrintDocument starts with the system default printer in its
                     // PrinterSettings, so this reads the default printer name.
                     var printDocument = new Printing.PrintDocument();
                    printerName = printDocument.PrinterSettings.PrinterName;
                }, () => printerName);
            }
        }

        /// <summary>
        /// Builds a WMI object path to the default printer on the local machine without binding it;
        /// callers bind it through Get or the indexer, and any failure while building it returns
        /// null. Each read runs PrinterName again.
        /// </summary>
        private static ManagementObject PrinterManagementObj
        {
            get
            {
                try
                {
                    var managementPath = new ManagementPath();

                    var deferredPrinterName = PrinterName;
                    deferredPrinterName.DoWork();
                    // Backslashes and single quotes are escaped for the quoted DeviceID key, e.g.
                    // \\srv\HP's becomes \\\\srv\\HP\'s; a null printer name becomes an empty
                    // DeviceID.
                    var devicename = (deferredPrinterName.Result ?? string.Empty).Replace(@"\", @"\\").Replace("'", @"\'");
                    var relPath = StringFormatter.Format(@"Win32_Printer.DeviceID='{0}'", devicename);
                    managementPath.Server = Environment.MachineName;
                    managementPath.NamespacePath = @"root\CIMV2";
                    managementPath.RelativePath = relPath;
                    var printerObj = new ManagementObject(managementPath);
                    return printerObj;
                }
                catch (Exception ex)
                {
                    Logger.Warning(ex);
                    return null;
                }
            }
        }

        /// <summary> Whether or not the user has Admin privileges </summary>
        public static Deferred<string> AdminPrivileges
        {
            get
            {
                var IsInRole_BUILTIN_Administrators = false;
                return new Deferred<string>(() =>
                {
                    // With this policy Thread.CurrentPrincipal becomes a WindowsPrincipal for the
                    // current Windows identity, so IsInRole checks Windows group membership; the
                    // policy applies to the whole AppDomain, not only this call.
                    AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

                    IsInRole_BUILTIN_Administrators = Thread.CurrentPrincipal.IsInRole(@"BUILTIN\Administrators");
                }, () => IsInRole_BUILTIN_Administrators ? PortletStrings.SystemInformation_Yes : PortletStrings.SystemInformation_No);
            }
        }

        /// <summary> Provides a space-separated list of Internet Explorer component versions in the format major.minor.build.qfe </summary>
        public static Deferred<string> IEVersion
        {
            get { return GetLocalMachineKeyValue(@"SOFTWARE\Microsoft\Internet Explorer", "Version"); }
        }

        /// <summary> Amount of available RAM, in MB. </summary>
        public static Deferred<string> AvailableRam
        {
            get
            {
                var nextValue = 0f;
                return new Deferred<string>(() =>
                {
                    try
                    {

                        // If the Memory category does not exist, nextValue stays 0 and the text
                        // shows 0.
                        if (PerformanceCounterCategory.Exists("Memory"))
                        {
                            var ramCounter = new PerformanceCounter("Memory", "Available MBytes");
                            // Available MBytes is already in megabytes; the value is formatted
                            // with no decimal places.
                            nextValue = ramCounter.NextValue();
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                },
                    () => StringFormatter.Format(PortletStrings.SystemInfo_AvailableRam, Formatter.FormatNumber(new decimal(nextValue), Formatter.CurrentCulture, 0)));
            }
        }

        /// <summary> Datafile location</summary>
        /// <example>"C:/Winows/temp/SystemDataFile"</example>
        public static string SystemDataFileLocation
        {
            // Not deferred: the path is rebuilt from the current temp directory on every read.
            get { return Path.Combine(Path.GetTempPath(), @"SystemDataFile.txt"); }
        }

        /// <summary> Checks if an Outlook public folder has been set up. </summary>
        public static Deferred<string> IsOutlookPublicFolder
        {
            get
            {
                var isPublicFolder = false;
                return new Deferred<string>(() =>
                {
                    // When Outlook is not installed, the result is No without loading any firm
                    // setup.
                    if (!OutlookManager.IsOutlookInstalled)
                    {
                        return;
                    }

                    // Firm setup is initialized and loaded before the shared folder lookup;
                    // exceptions from these calls are outside the try and leave the work delegate.
                    var firmFacade = new FirmSetupFacade();
                    firmFacade.Initialize();
                    firmFacade.Load(false);

                    try
                    {
                        string storeId;
                        string entryId;
                        int type;
                        // A failed lookup or a missing store or entry ID both mean No, because
                        // GetFolderFromID needs both IDs.
                        if (!Utilities.GetCurrentSharedFolder(out storeId, out entryId, out type))
                        {
                            isPublicFolder = false;
                            return;
                        }
                        if (storeId == null || entryId == null)
                        {
                            isPublicFolder = false;
                            return;
                        }
                        using (var folder = OutlookManager.Instance.MapiNamespace.GetFolderFromID(storeId, entryId))
                        {
                            // True only when the folder resolves and has a non-empty full path;
                            // the using block disposes the folder wrapper afterwards.
                            isPublicFolder = folder != null && !string.IsNullOrEmpty(folder.FullFolderPath);
                        }
                    }
                    catch (OutlookComWrapperException)
                    {
                        isPublicFolder = false;
                    }
                }, () => isPublicFolder ? PortletStrings.SystemInformation_Yes : PortletStrings.SystemInformation_No);
            }
        }

        /// <summary> Checks if Outlook is installed</summary>
        public static Deferred<string> IsOutlookInstalled
        {
            get
            {
                var installed = false;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        // installed stays false when the check throws the COM wrapper exception.
                        installed = OutlookManager.IsOutlookInstalled;
                    }
                    catch (OutlookComWrapperException ex)
                    {
                        Logger.Warning(ex);
                    }
                },() =>
                   installed ? PortletStrings.SystemInformation_Yes : PortletStrings.SystemInformation_No);
                   
            }
        }

        /// <summary>Application's version.</summary>
        /// <example>4.0</example>
        public static Deferred<string> ProductVersion
        {
            get
            {
                return new Deferred<string>(() =>
                {
                    var version = new Version(Forms.Application.ProductVersion);
                    return version.ToString(3);
                });
            }
        }

        /// <summary> Firm ID of the current license </summary>
        public static Deferred<string> FirmId
        {
            get
            {
                var firmId = 0;
                return new Deferred<string>(() =>
                {
                    firmId = LicenseService.CurrentLicenseService.FirmId;
                }, () => firmId.ToString(Formatter.CurrentCulture));
            }
        }
        /// <summary> Is terminal services running </summary>
        public static Deferred<string> TerminalServicesRunning
        {
            get
            {
                var running = false;
                return new Deferred<string>(() =>
                {
                    running = ZenlelixEnvironment.TerminalServicesRunning;
                }, () => running ? PortletStrings.SystemInformation_Yes : PortletStrings.SystemInformation_No);
            }
        }

        /// <summary> License path </summary>
        [NotNull]
        public static Deferred<string> LicensePath
        {
            get
            {
                string path = null;
                return new Deferred<string>(() =>
                {
                    // Exceptions from GetFullPath are not caught here, unlike AppDataPath.
                    path = Path.GetFullPath(AppConfigFile.LicensePath);
                }, () => path);
            }
        }

        /// <summary> Edition of SQL Server in use </summary>
        [NotNull]
        private static Deferred<string> SqlServerEdition
        {
            get { return QueryServerProperty("Edition"); }
        }

        /// <summary> Product Level of SQL Server in use </summary>
        [NotNull]
        private static Deferred<string> SqlServerProductLevel
        {
            get { return QueryServerProperty("ProductLevel"); }
        }

        /// <summary> VersionNumber of SQL Server in use </summary>
        [NotNull]
        private static Deferred<string> SqlServerProductVersion
        {
            get { return QueryServerProperty("ProductVersion"); }
        }

        /// <summary>
        /// Runs one SELECT SERVERPROPERTY query through the current data service. The result is
        /// null when the scalar is not a string. The property name is spliced into the SQL text,
        /// and the callers in this class pass only fixed names.
        /// </summary>
        [NotNull]
        private static Deferred<string> QueryServerProperty([NotNull] string propertyName)
        {
            var result = default(string);

            return new Deferred<string>(() =>
            {
                var queryReference = new QueryReference(StringFormatter.Format("SELECT SERVERPROPERTY('{0}')", propertyName));
                result = ServiceManager.CurrentDataService.QueryScalar(queryReference) as string;
            }, () => result);
        }

        /// <summary> SQL Server Version. </summary>
        /// <example>2008 - Enterprise x64 Edition - RTM  10.0.1600.22</example>
        [NotNull]
        public static Deferred<string> SqlServerVersion
        {
            get
            {
                System.Version version = null;
                var edition = default(string);
                var productLevel = default(string);

                return new Deferred<string>(() =>
                {
                    // The version query runs right away inside this work delegate so its text can
                    // be parsed before formatting.
                    var productVersion = SqlServerProductVersion;
                    productVersion.DoWork();
                    if (string.IsNullOrEmpty(productVersion.Result))
                    {
                        version = null;
                    }

                    else
                    {
                        // A text such as 10.50.1600.1 parses to Major 10, Minor 50; non-numeric
                        // text throws FormatException, which is not caught here.
                        version = new System.Version(productVersion.Result);
                    }

                    // DoWorkAndGetResult runs each query and returns its string in one step.
                    edition = SqlServerEdition.DoWorkAndGetResult;
                    productLevel = SqlServerProductLevel.DoWorkAndGetResult;
                }, () =>
                {
                    // Without a parsed version, the Unknown text is returned and edition and level
                    // are ignored.
                    if (version == null)
                        return PortletStrings.SystemInfo_SqlServerVersion_Unknown;

                    string yearName;
                    // Major versions 8 to 12 map to release years, and 10 splits on Minor 50:
                    // 10.50.x gives 2008 R2, 10.0.x gives 2008; any other major, e.g. 13.0.x, uses
                    // the full version string as the year name.
                    switch (version.Major)
                    {
                        case 8:
                            yearName = "2000";
                            break;
                        case 9:
                            yearName = "2005";
                            break;
                        case 10:
                            yearName = version.Minor == 50 ? "2008 R2" : "2008";
                            break;
                        case 11:
                            yearName = "2012";
                            break;
                        case 12:
                            yearName = "2014";
                            break;
                        default:
                            yearName = version.ToString();
                            break;
                    }
                    // A null edition or product level is formatted as empty text.
                    return StringFormatter.Format(PortletStrings.SystemInfo_SqlServerVersion,
                                                  yearName,
                                                  edition ?? string.Empty,
                                                  productLevel ?? string.Empty,
                                                  version.ToString());
                });
            }
        }

        /// <summary> Total amount of physical (installed) memory in MB</summary>
        public static Deferred<string> TotalPhysicalMemory
        {
            get
            {
                ulong? totalMemory = 0;
                Deferred<string> available = null;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        var searcher = new ManagementObjectSearcher("SELECT Capacity FROM Win32_PhysicalMemory");
                        // Each module returned by the query contributes every property in its
                        // collection, which the query limits to Capacity in bytes.
                        foreach (var queryObj in searcher.Get())
                        {
                            foreach (PropertyData pd in queryObj.Properties)
                            {
                                totalMemory += Convert.ToUInt64(pd.Value, CultureInfo.InvariantCulture);
                            }
                        }
                        // Integer division turns bytes into MB; two 8 GiB modules give
                        // 17,179,869,184 bytes, then 16,777,216, then 16,384 MB.
                        totalMemory = totalMemory/1024/1024;

                        // AvailableRam is run here so its formatted text can be embedded in this
                        // result.
                        available = AvailableRam;
                        available.DoWork();
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                }, () => totalMemory != null && available != null
                             ? StringFormatter.Format(PortletStrings.SystemInfo_TotalPhysicalMemory, Formatter.FormatNumber(new decimal(totalMemory.Value), Formatter.CurrentCulture, 0), available.Result)
                             : PortletStrings.SystemInfo_TotalPhysicalMemory_Unknown);
            }
        }
        /// <summary>  Operating System </summary>
        [NotNull]
        public static Deferred<string> OSFullName
        {
            get
            {
                ComputerInfo computerInfo = null;
                return new Deferred<string>(() =>
                {
                    try
                    {
                        // If ComputerInfo cannot be created, the result delegate returns an empty
                        // string.
                        computerInfo = new ComputerInfo();
                    }
                    catch (Exception ex)
                    {
                        Logger.Warning(ex);
                    }
                }, () => computerInfo == null ? string.Empty : computerInfo.OSFullName);
            }
        }

        /// <summary> Microsoft Windows OS version </summary>
        /// <example>"Version":"6.1.7601.65536"</example>
        [NotNull]
        public static Deferred<string> OSVersion
        {
            get
            {
                OperatingSystem version = null;
                return new Deferred<string>(() =>
                {
                    version = Environment.OSVersion;
                }, () => StringFormatter.Format(PortletStrings.SystemInformation_OsVersion,
                                            version.Version.Major.ToString(CultureInfo.InvariantCulture),
                                            version.Version.Minor.ToString(CultureInfo.InvariantCulture),
                                            version.Version.Build.ToString(CultureInfo.InvariantCulture),
                                            version.ServicePack.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary> Processor description</summary>
        /// <example>"Intel(R) Core(TM) i5-3570K CPU @ 3.40"</example>
        public static Deferred<string> ProcessorName
        {
            get
            {
                Deferred<string> procName = null;
                return new Deferred<string>(() =>
                {
                    // Reads the name of processor 0 and runs the read immediately so Result is
                    // ready; a missing key or value yields an empty string.
                    procName = GetLocalMachineKeyValue(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0", "ProcessorNameString");
                    procName.DoWork();
                },
                () => TrimWhiteSpaces(procName.Result.TrimStart()));
            }
        }

        /// <summary>
        /// Reads one value under HKEY_LOCAL_MACHINE. The work stores the raw object, and the result
        /// converts it with ToString. A missing key, a missing value or any exception gives an
        /// empty string, and a DWORD value appears as its decimal text.
        /// </summary>
        private static Deferred<string> GetLocalMachineKeyValue([NotNull] string subKeyName, [NotNull] string valueName)
        {
            object keyValue = null;

            return new Deferred<string>(() =>
            {
                try
                {
                    // OpenSubKey opens the key read-only and returns null when it does not exist;
                    // the using block closes the key after the read.
                    using (var key = Registry.LocalMachine.OpenSubKey(subKeyName))
                    {
                        if (key != null)
                        {
                            keyValue = key.GetValue(valueName);
                        }
                    }
                }
                catch (Exception ex)
                {
                   Logger.Warning(ex);
                }
            }, () => keyValue != null ? keyValue.ToString() : string.Empty);
        }

        /// <summary>
        /// Splits on single space characters and appends every piece followed by one space,
        /// including the empty pieces that lie between adjacent spaces.
        /// </summary>
        private static String TrimWhiteSpaces(String processorName)
        {
            var sb = new StringBuilder();
            string[] stringArray = processorName.Split(' ');
            foreach (string t in stringArray)
            {
                sb.Append(t + " ");
            }
            return sb.ToString();
        }
    }
}
