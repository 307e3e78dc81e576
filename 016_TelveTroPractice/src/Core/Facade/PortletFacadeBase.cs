/*
 * Holds a date range and result containers for a portlet. RefreshData does nothing here, so
 * derived classes override it to fill ResultsTable or ResultsSet, which only they can set.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade
{
    public class PortletFacadeBase : IPortletFacade
    {
        private DateTime _beginDate;
        private DateTime _endDate;

        public DateTime BeginDate
        {
            get { return _beginDate; }
            set { _beginDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public DataTable ResultsTable { get; protected set; }

        public DataSet ResultsSet { get; protected set; }

        /// <summary>
        /// By default this leaves both results null.
        /// </summary>
        public virtual void RefreshData()
        { }
    }
}
