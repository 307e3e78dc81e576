/*
 * Keeps the client scope for portlet facades that work on one client: a client key and a flag for
 * including client family data, held as plain read-write properties.
 */
#region Using Directives

using System.Data.SqlClient;
using TelveTro.Common;
using TelveTro.Common.DataService;

#endregion

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Base class for Portlets that operate on a client
    /// enforcing Client Scope.
    /// </summary>
    public abstract class ClientPortletFacadeBase : PortletFacadeBase
    {
        #region Variable Declarations

        //Scope fields
        private int _clientKey;

        private bool _includeClientFamilyData;

        #endregion

        #region Property Declarations

        /// <summary>
        /// Any int is stored unchecked, and an unset key reads as zero.
        /// </summary>
        public int ClientKey
        {
            get { return _clientKey; }
            set { _clientKey = value; }
        }

        /// <summary>
        /// Reads false until a caller sets it.
        /// </summary>
        public bool IncludeClientFamilyData
        {
            get { return _includeClientFamilyData; }
            set { _includeClientFamilyData = value; }
        }

        #endregion
    }
}
