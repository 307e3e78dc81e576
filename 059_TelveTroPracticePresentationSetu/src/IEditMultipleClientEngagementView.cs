/*
 * Declares the contract a view implements to receive a single data source for editing engagements
 * across several clients.
 */
using System;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.Presentation.Setup
{
    public interface IEditMultipleClientEngagementView 
    {
        void SetDataBinding(Object Datasource);
    }
}
