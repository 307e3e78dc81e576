/*
 * Contracts for portlet data facades that expose results as a DataTable and a DataSet over a date
 * range, optionally narrowed by a client or staff key.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Core.Facade {
    public interface IClientPortletFacade : IPortletFacade {
        int ClientKey { get; set; }
    }

    public interface IPortletFacade {
        DataTable ResultsTable { get; }
        DataSet ResultsSet { get; }

        DateTime BeginDate { get; set; }
        DateTime EndDate { get; set; }

        void RefreshData();
    }

    public interface IStaffPortletFacade : IPortletFacade {
        int StaffKey { get; set; }
    }
}
