/*
 * Represents one application entry read from a parsed XML DataSet. The DataSet has a parent
 * Applications table whose Applications_Id links to child Application rows. FillSchema passes both
 * table names and column lists to SimpleXmlParser.FillSchema. ItemListFromApplicationsRow takes
 * one parent row, selects its child rows by the shared Applications_Id, and turns each into an
 * item through ItemFromDataRow.
 */
using System;
using System.Collections.Generic;
using System.Data;

using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    public class WebServicesApplication
    {
        /// <summary>
        /// Holds the Application_Text of the row, or the fallback given to DataSetTools.Coalesce.
        /// </summary>
        public string Application;

        /// <summary>
        /// The table and column names match the DataSet layout that the XML parser produces, where
        /// nested elements become a parent and a child table joined by an "_Id" column.
        /// </summary>
        public static class Schema
        {
            public class Applications
            {
                public static string TableName
                {
                    get { return "Applications"; }
                }

                internal static string[] Columns
                {
                    get
                    {
                        // The parent table defines only the link column. The applications' text
                        // lives in the child table.
                        return new[]
                            {
                                Applications.Column.ApplicationsId,
                            };
                    }
                }

                internal static class Column
                {
                    // Default ApplicationsId object name.
                    public static string ApplicationsId = "Applications_Id";
                }
            }

            internal class Application
            {
                public static string TableName
                {
                    get { return "Application"; }
                }

                public static string[] Columns
                {
                    get
                    {
                        // The child table lists its own key, the parent link and the text column.
                        return new[]
                            {
                                Application.Column.ApplicationId,
                                Application.Column.ApplicationsId,
                                Application.Column.ApplicationText
                            };
                    }
                }

                public static class Column
                {
                    public static string ApplicationId = "Application_Id";
                    public static string ApplicationsId = "Applications_Id";
                    public static string ApplicationText = "Application_Text";
                }
            }
        }

        public static void FillSchema(DataSet dataSet)
        {
            // The parent table is passed before the child table, matching the parent-then-child
            // layout of the data.
            SimpleXmlParser.FillSchema(dataSet, Schema.Applications.TableName, Schema.Applications.Columns);
            SimpleXmlParser.FillSchema(dataSet, Schema.Application.TableName, Schema.Application.Columns);
        }

        /// <summary>
        /// Requires the Application table to be present in the row's DataSet, and Applications_Id
        /// to hold an int.
        /// </summary>
        public static ICollection<WebServicesApplication> ItemListFromApplicationsRow(
            DataRow row
            )
        {
            var list = new List<WebServicesApplication>();

            var applicationsId = (int) row[Schema.Applications.Column.ApplicationsId];
            // For a parent row with Applications_Id 3, the filter is "Applications_Id = 3", which
            // returns only that parent's child rows.
            var rows = row.Table.DataSet.Tables[Schema.Application.TableName].Select(
                Schema.Applications.Column.ApplicationsId + " = " + applicationsId);

            if (rows.Length == 0)
            {
                return list;
            }
            foreach (var item in rows)
            {
                list.Add(ItemFromDataRow(item));
            }
            return list;
        }

        /// <summary>
        /// Reads only the text column. The Application_Id and Applications_Id keys are not copied
        /// into the item.
        /// </summary>
        public static WebServicesApplication ItemFromDataRow(
            [NotNull] DataRow row
            )
        {
            var item = new WebServicesApplication();
            // Application_Text goes through DataSetTools.Coalesce with String.Empty as the
            // fallback, and the result is cast to string.
            item.Application = (string)DataSetTools.Coalesce(
                row[Schema.Application.Column.ApplicationText], String.Empty);
            return item;
        }
    }
}
