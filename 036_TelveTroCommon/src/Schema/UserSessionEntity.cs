using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema;

/// <summary>
/// Describes User_Session, one row per login, keyed by a GUID. The row records who logged in, from
/// where, with which application, and when the session was last used.
/// </summary>
[System.CLSCompliant(false)]
public class UserSessionEntity : EntityBase
{
    public const string _TableName = "User_Session";
    /// <summary>
    /// Primary key of the user_session table.
    /// </summary>
    public const string UserSessionGuid = "user_session_guid";
    public const string StaffKey = "staff_KEY";
    public const string LoginDate = "login_date";
    public const string LogoutDate = "logout_date";
    public const string UserSessionPatternGuid = "user_session_pattern_guid";
    /// <summary>
    /// This is updated whenever the server is accessed as logged in a particular user.
    /// </summary>
    public const string LastAccessDate = "last_access_date";
    public const string UserSessionStatusKey = "user_session_status_KEY";
    public const string UserName = "user_name";
    public const string HostName = "host_name";
    public const string PrivilegeData = "privilege_data";
    /// <summary>
    /// Name of the client application name at login.
    /// </summary>
    public const string ClientApplicationName = "client_application_name";
    /// <summary>
    /// Set at the server to the executing application name.
    /// </summary>
    public const string ServerApplicationName = "server_application_name";
    public const string MustChangePassword = "must_change_password";
    public const string WindowsUserName = "windows_user_name";
    /// <summary>
    /// Determines whether or not users that are indicated as logged in, but have an old last access date, should be included in the returned resultset.
    /// </summary>
    public const string OnlyIncludeOpenSessions = "only_include_open_sessions";

    /// <summary>
    /// The single shared instance; the private constructor stops any other being created.
    /// </summary>
    private static readonly UserSessionEntity instance = new UserSessionEntity();

    private UserSessionEntity()
    {
    }

    public static UserSessionEntity Instance
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Gets the name of the database table associated with this data access
    /// component.
    /// </summary>
    public override string TableName
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return _TableName;
        }
    }

    /// <summary>
    /// Returns the name of the primary key column for the table.
    /// </summary>
    /// <returns></returns>
    public override string PrimaryKeyName
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return UserSessionGuid;
        }
    }


    private static DataColumnDescriptor _UserSessionGuidColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the UserSessionGuid property.
    /// </summary>
    public static DataColumnDescriptor UserSessionGuidColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_UserSessionGuidColumnDescriptor == null)
            {
                _UserSessionGuidColumnDescriptor =
                    new DataColumnDescriptor(
                        UserSessionGuid, SqlDbType.UniqueIdentifier, 0
                        , 0, System.DBNull.Value, false, true);
            }
            return _UserSessionGuidColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _StaffKeyColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the StaffKey property.
    /// </summary>
    public static DataColumnDescriptor StaffKeyColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_StaffKeyColumnDescriptor == null)
            {
                _StaffKeyColumnDescriptor =
                    new DataColumnDescriptor(
                        StaffKey, SqlDbType.Int, 10
                        , 0, System.DBNull.Value, false, true);
            }
            return _StaffKeyColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _LoginDateColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the LoginDate property.
    /// </summary>
    public static DataColumnDescriptor LoginDateColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_LoginDateColumnDescriptor == null)
            {
                _LoginDateColumnDescriptor =
                    new DataColumnDescriptor(
                        LoginDate, SqlDbType.DateTime, 23
                        , 3, System.DBNull.Value, false, true);
            }
            return _LoginDateColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _LogoutDateColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the LogoutDate property.
    /// </summary>
    public static DataColumnDescriptor LogoutDateColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_LogoutDateColumnDescriptor == null)
            {
                // The logout date defaults to DBNull, which leaves it empty while the session is
                // still open.
                _LogoutDateColumnDescriptor =
                    new DataColumnDescriptor(
                        LogoutDate, SqlDbType.DateTime, 23
                        , 3, System.DBNull.Value, true, true);
            }
            return _LogoutDateColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _UserSessionPatternGuidColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the UserSessionPatternGuid property.
    /// </summary>
    public static DataColumnDescriptor UserSessionPatternGuidColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_UserSessionPatternGuidColumnDescriptor == null)
            {
                _UserSessionPatternGuidColumnDescriptor =
                    new DataColumnDescriptor(
                        UserSessionPatternGuid, SqlDbType.UniqueIdentifier, 0
                        , 0, System.DBNull.Value, false, true);
            }
            return _UserSessionPatternGuidColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _LastAccessDateColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the LastAccessDate property.
    /// </summary>
    public static DataColumnDescriptor LastAccessDateColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_LastAccessDateColumnDescriptor == null)
            {
                // The last-access date is refreshed on each server access and can be compared with
                // the current time to treat idle sessions as stale.
                _LastAccessDateColumnDescriptor =
                    new DataColumnDescriptor(
                        LastAccessDate, SqlDbType.DateTime, 23
                        , 3, System.DBNull.Value, true, true);
            }
            return _LastAccessDateColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _UserSessionStatusKeyColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the UserSessionStatusKey property.
    /// </summary>
    public static DataColumnDescriptor UserSessionStatusKeyColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_UserSessionStatusKeyColumnDescriptor == null)
            {
                _UserSessionStatusKeyColumnDescriptor =
                    new DataColumnDescriptor(
                        UserSessionStatusKey, SqlDbType.Int, 10
                        , 0, 1, false, true);
            }
            return _UserSessionStatusKeyColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _UserNameColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the UserName property.
    /// </summary>
    public static DataColumnDescriptor UserNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_UserNameColumnDescriptor == null)
            {
                _UserNameColumnDescriptor =
                    new DataColumnDescriptor(
                        UserName, SqlDbType.NVarChar, 11
                        , 0, "", true, true);
            }
            return _UserNameColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _HostNameColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the HostName property.
    /// </summary>
    public static DataColumnDescriptor HostNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_HostNameColumnDescriptor == null)
            {
                _HostNameColumnDescriptor =
                    new DataColumnDescriptor(
                        HostName, SqlDbType.NVarChar, 50
                        , 0, "", false, true);
            }
            return _HostNameColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _PrivilegeDataColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the PrivilegeData property.
    /// </summary>
    public static DataColumnDescriptor PrivilegeDataColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_PrivilegeDataColumnDescriptor == null)
            {
                _PrivilegeDataColumnDescriptor =
                    new DataColumnDescriptor(
                        PrivilegeData, SqlDbType.NVarChar, -1
                        , 0, "", false, true);
            }
            return _PrivilegeDataColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _ClientApplicationNameColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the ClientApplicationName property.
    /// </summary>
    public static DataColumnDescriptor ClientApplicationNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_ClientApplicationNameColumnDescriptor == null)
            {
                _ClientApplicationNameColumnDescriptor =
                    new DataColumnDescriptor(
                        ClientApplicationName, SqlDbType.NVarChar, 200
                        , 0, "", false, true);
            }
            return _ClientApplicationNameColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _ServerApplicationNameColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the ServerApplicationName property.
    /// </summary>
    public static DataColumnDescriptor ServerApplicationNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_ServerApplicationNameColumnDescriptor == null)
            {
                _ServerApplicationNameColumnDescriptor =
                    new DataColumnDescriptor(
                        ServerApplicationName, SqlDbType.NVarChar, 200
                        , 0, "", false, true);
            }
            return _ServerApplicationNameColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _MustChangePasswordColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the MustChangePassword property.
    /// </summary>
    public static DataColumnDescriptor MustChangePasswordColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_MustChangePasswordColumnDescriptor == null)
            {
                // Defaults to false, so a new session does not require a password change unless
                // one is set.
                _MustChangePasswordColumnDescriptor =
                    new DataColumnDescriptor(
                        MustChangePassword, SqlDbType.Bit, 1
                        , 0, false, false, true);
            }
            return _MustChangePasswordColumnDescriptor;
        }
    }

    private static DataColumnDescriptor _WindowsUserNameColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the WindowsUserName property.
    /// </summary>
    public static DataColumnDescriptor WindowsUserNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_WindowsUserNameColumnDescriptor == null)
            {
                _WindowsUserNameColumnDescriptor =
                    new DataColumnDescriptor(
                        WindowsUserName, SqlDbType.NVarChar, 50
                        , 0, "", true, true);
            }
            return _WindowsUserNameColumnDescriptor;
        }
    }


    private static DataColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// Gets the meta-data for all of the data columns in this entity.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if (_columnDescriptors == null)
            {
                // The order of this collection is the column order exposed to callers. Descriptors
                // missing from this list are not part of the entity's column set.
                _columnDescriptors =
                    new DataColumnDescriptorCollection(
                        UserSessionGuidColumnDescriptor
                        , StaffKeyColumnDescriptor
                        , LoginDateColumnDescriptor
                        , LogoutDateColumnDescriptor
                        , UserSessionPatternGuidColumnDescriptor
                        , LastAccessDateColumnDescriptor
                        , UserSessionStatusKeyColumnDescriptor
                        , UserNameColumnDescriptor
                        , HostNameColumnDescriptor
                        , PrivilegeDataColumnDescriptor
                        , ClientApplicationNameColumnDescriptor
                        , ServerApplicationNameColumnDescriptor
                        , MustChangePasswordColumnDescriptor
                        , WindowsUserNameColumnDescriptor
                        );
            }
            return _columnDescriptors;
        }
    }


    /// <summary>
    /// Indicates whether or not it is safe to persist changes.
    /// </summary>
    public override bool PersistChanges
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            // Returns false, so changes made through this entity are not persisted.
            return false;
        }
    }


}
