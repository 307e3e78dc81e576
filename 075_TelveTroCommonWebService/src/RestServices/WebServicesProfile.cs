/*
 * Represents a portal profile, with a numeric Id, a Name and its users, built from the XML replies
 * of ProfileRestService. ItemListFromXml parses the text into a DataSet, runs FillSchema and then
 * ItemListFromDataSet. The DataSet nests three levels: a Profiles wrapper table, Profile rows
 * linked by Profiles_Id, and an optional Users table linked by Profile_Id. Each Profile row
 * becomes one WebServicesProfile. Its users are taken from the first matching Users row through
 * WebServicesProfileUser.
 */
using System;
using System.Collections.Generic;
using System.Data;

using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
    public class WebServicesProfile
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The list is created once and never replaced. Users can be added through the collection,
        /// but the property cannot be pointed at another list.
        /// </summary>
        private readonly ICollection<WebServicesProfileUser> _users = new List<WebServicesProfileUser>();
        public ICollection<WebServicesProfileUser> Users
        {
            get { return this._users; }
        }

        /// <summary>
        /// Profile_Id and Profiles_Id are the DataSet's internal link columns, while "id" is the
        /// profile's own identifier carried in the XML.
        /// </summary>
        public class Schema
        {
            public class Profiles
            {
                public static string TableName = "Profiles";

                internal static class Column
                {
                    // Default ProfilesId object name.
                    public static string ProfilesId = "Profiles_Id";
                }

                internal static string[] Columns
                {
                    get
                    {
                        return new[]
                            {
                                Profiles.Column.ProfilesId,
                            };
                    }
                }
            }

            internal class Profile
            {
                internal static string TableName
                {
                    get { return "Profile"; }
                }

                internal static string KeyColumn
                {
                    get { return Profile.Column.ProfileId; }
                }

                internal static string ParentKeyColumn
                {
                    get { return Profile.Column.ProfilesId; }
                }

                internal static string[] Columns
                {
                    get
                    {
                        return new[]
                            {
                                Profile.Column.ProfileId,
                                Profile.Column.ProfilesId,
                                Profile.Column.Id,
                                Profile.Column.Name
                            };
                    }
                }

                public static class Column
                {
                    public static string ProfileId = "Profile_Id";
                    public static string ProfilesId = "Profiles_Id";
                    public static string Id = "id";
                    public static string Name = "Name";
                }
            }
        }

        /// <summary>
        /// The user schema is filled only when a Users table was parsed. A reply without users
        /// leaves that table absent rather than empty.
        /// </summary>
        public static void FillSchema(DataSet dataSet)
        {
            SimpleXmlParser.FillSchema(dataSet, Schema.Profiles.TableName, Schema.Profiles.Columns);
            SimpleXmlParser.FillSchema(dataSet, Schema.Profile.TableName, Schema.Profile.Columns);
            if (dataSet.Tables[WebServicesProfileUser.Schema.Users.TableName] != null)
            {
                WebServicesProfileUser.FillSchema(dataSet);
            }
        }

        /// <summary>
        /// The Profiles wrapper table must exist and hold at most one row. With zero rows, a null
        /// row is passed on, and then every Profile row is read.
        /// </summary>
        public static ICollection<WebServicesProfile> ItemListFromDataSet(
            [NotNull] DataSet dataSet
            )
        {
            var ProfilesTable = dataSet.Tables[Schema.Profiles.TableName];
            if (ProfilesTable == null)
            {
                throw new ArgumentNullException("dataSet.Tables[" + Schema.Profiles.TableName + "]");
            }
            // More than one wrapper row would leave it unclear which Profile rows belong to the
            // result, so this case throws.
            if (ProfilesTable.Rows.Count > 1)
            {
                throw new ArgumentException("Profiles table has too many records.");
            }

            DataRow row = null;
            if (ProfilesTable.Rows.Count > 0)
            {
                row = ProfilesTable.Rows[0];
            }
            return ItemListFromProfilesRow(dataSet, row);
        }

        /// <summary>
        /// A null profilesRow selects all Profile rows. Otherwise only the rows whose Profiles_Id
        /// matches the given row are read. A missing Profile table yields an empty list.
        /// </summary>
        public static ICollection<WebServicesProfile> ItemListFromProfilesRow(
            [NotNull] DataSet dataSet,
            DataRow profilesRow
            )
        {
            var ProfileRowCollection = new List<WebServicesProfile>();
            ICollection<DataRow> rows;
            var profileTable = dataSet.Tables[Schema.Profile.TableName];

            if (profileTable == null)
            {
                return ProfileRowCollection;
            }

            if (profilesRow != null)
            {
                // For a wrapper row with Profiles_Id 0, the filter "Profiles_Id = 0" picks the
                // Profile rows nested under it.
                var ProfilesId = (int)profilesRow[Schema.Profiles.Column.ProfilesId];
                rows = profileTable.Select(Schema.Profiles.Column.ProfilesId + " = " + ProfilesId);
            }
            else
            {
                rows = profileTable.Select();
            }

            foreach (var item in rows)
            {
                var newEntry = new WebServicesProfile();
                // The "id" column holds text. A missing value falls back to "0" and gives Id 0,
                // while "42" gives 42. Text that is not numeric throws FormatException.
                newEntry.Id = Convert.ToInt32(
                    (string)DataSetTools.Coalesce(item[Schema.Profile.Column.Id], "0")
                    );
                newEntry.Name = (string)DataSetTools.Coalesce(
                    item[Schema.Profile.Column.Name], string.Empty
                    );
                ProfileRowCollection.Add(newEntry);

                // The Users table is looked up once for each profile row, and profiles get users
                // only when that table was parsed.
                var usersTable = dataSet.Tables[WebServicesProfileUser.Schema.Users.TableName];
                if (usersTable != null)
                {
                    var ProfileId = (int)item[Schema.Profile.Column.ProfileId];

                    // Users rows are matched on the Profile row's internal Profile_Id, not on its
                    // "id" value. Only the first match is passed to ItemListFromUsersRow, which
                    // yields the individual users under it.
                    var userRows = usersTable.Select(Schema.Profile.Column.ProfileId + " = " + ProfileId);
                    if (userRows.Length > 0)
                    {
                        var userList = WebServicesProfileUser.ItemListFromUsersRow(userRows[0]);
                        foreach (var user in userList)
                        {
                            newEntry.Users.Add(user);
                        }
                    }
                }
            }
            return ProfileRowCollection;
        }

        /// <summary>
        /// Parse, schema fill and extraction run in that order on one DataSet, so the reader
        /// methods find the tables and columns that FillSchema names.
        /// </summary>
        public static ICollection<WebServicesProfile> ItemListFromXml(
            string xml
            )
        {
            var dataSet = new SimpleXmlParser().DataSetFromXml(xml);
            FillSchema(dataSet);
            return ItemListFromDataSet(dataSet);
        }
    }
}
