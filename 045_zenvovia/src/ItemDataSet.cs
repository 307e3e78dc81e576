// Stand-in for the typed DataSet ItemDataSet (its .xsd and generated code are not in the tree): the plainest
// working form, with the tables, columns, relations and row members this part reads, and the catalogue lookups
// ItemDataSet_Manager uses. The queries that filled it from SQL Server are not in the tree either.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace zenvovia
{
	/// <summary>
	/// An in-memory item catalogue in which Item_list holds the items and eight further tables hold
	/// per-item data linked by item_list_KEY. The lookup methods only scan rows already loaded.
	/// </summary>
	public class ItemDataSet : DataSet
	{
		/// <summary>How much of a client's catalogue a bulk read loads.</summary>
		public enum Fill_tp { None_, Partial_, FULL, FULL_LAZY_ATTACHMENTS }
		/// <summary>
		/// Items form a tree through item_list_id and parent_item_list_id. item_list_KEY is the
		/// Guid that every child table points back to.
		/// </summary>
		public Item_listDataTable Item_list { get; }
		/// <summary>
		/// Name/value attributes of an item: value is an untyped column, and string_value is a
		/// separate string column.
		/// </summary>
		public Item_list_attributesDataTable Item_list_attributes { get; }
		public Iskeyable_item_attributesDataTable Iskeyable_item_attributes { get; }
		/// <summary>
		/// Rows carry an int archive_index beside a name and a string value.
		/// </summary>
		public Archive_item_list_attributesDataTable Archive_item_list_attributes { get; }
		public Folder_linksDataTable Folder_links { get; }
		public Application_linksDataTable Application_links { get; }
		public Imagegroup_item_listDataTable Imagegroup_item_list { get; }
		public Static_folder_linksDataTable Static_folder_links { get; }
		public Portalfolder_items_transfer_infoDataTable Portalfolder_items_transfer_info { get; }

		/// <summary>
		/// Nine tables and nine relations are set up here. The relation names are the strings the
		/// row classes pass to GetChildRows and GetParentRow, so renaming one means changing both
		/// places.
		/// </summary>
		public ItemDataSet()
		{
			DataSetName = "ItemDataSet";
			// Each table is created, stored in its property and added to Tables in one expression,
			// so the property and Tables["Item_list"] are the same object.
			Tables.Add(Item_list = new Item_listDataTable());
			Tables.Add(Item_list_attributes = new Item_list_attributesDataTable());
			Tables.Add(Iskeyable_item_attributes = new Iskeyable_item_attributesDataTable());
			Tables.Add(Archive_item_list_attributes = new Archive_item_list_attributesDataTable());
			Tables.Add(Folder_links = new Folder_linksDataTable());
			Tables.Add(Application_links = new Application_linksDataTable());
			Tables.Add(Imagegroup_item_list = new Imagegroup_item_listDataTable());
			Tables.Add(Static_folder_links = new Static_folder_linksDataTable());
			Tables.Add(Portalfolder_items_transfer_info = new Portalfolder_items_transfer_infoDataTable());
			// Passing false for createConstraints adds neither a unique constraint on
			// Item_list.item_list_KEY nor a foreign key. Child rows can therefore be loaded
			// without their item, and duplicate keys are not rejected.
			Relations.Add(new DataRelation("Item_list_Item_list_attributes", Item_list.Columns["item_list_KEY"], Item_list_attributes.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Iskeyable_item_attributes", Item_list.Columns["item_list_KEY"], Iskeyable_item_attributes.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Archive_item_list_attributes", Item_list.Columns["item_list_KEY"], Archive_item_list_attributes.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Folder_links", Item_list.Columns["item_list_KEY"], Folder_links.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Application_links", Item_list.Columns["item_list_KEY"], Application_links.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Imagegroup_item_list", Item_list.Columns["item_list_KEY"], Imagegroup_item_list.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Static_folder_links", Item_list.Columns["item_list_KEY"], Static_folder_links.Columns["item_list_KEY"], false));
			Relations.Add(new DataRelation("Item_list_Portalfolder_items_transfer_info", Item_list.Columns["item_list_KEY"], Portalfolder_items_transfer_info.Columns["item_list_KEY"], false));
			// A second relation to Application_links, this time from item_list_id to
			// linked_item_list_id. A link row has an owner found by key and a target found by id,
			// and each relation walks one of the two.
			Relations.Add(new DataRelation("Item_list_Application_links1", Item_list.Columns["item_list_id"], Application_links.Columns["linked_item_list_id"], false));
		}

		/// <summary>The cached row of the item with this id, or null.</summary>
		public Item_listRow item(uint itemID)
		{
			// A linear scan that skips rows with a null id and widens the uint to long for the
			// comparison. The first match wins, since nothing keeps ids unique; e.g. item(42)
			// returns the first row whose item_list_id is 42.
			return Item_list.Rows.Cast<Item_listRow>().FirstOrDefault(r => !r.Isitem_list_idNull() && r.item_list_id == itemID);
		}

		/// <summary>The cached children of an item (0 for the client's top level).</summary>
		public Item_listRow[] children(long parentID)
		{
			// Passing null as the type selects children of every type.
			return children(parentID, null);
		}

		/// <summary>The cached children of an item of the given type (every type for null or empty).</summary>
		public Item_listRow[] children(long parentID, string itemType)
		{
			// A null parent id counts as 0, so top-level items match parentID 0 whether their
			// parent is stored as 0 or null. The type test is an exact, case-sensitive comparison,
			// and results keep table order; e.g. children(0, "folder") returns top-level rows
			// whose item_type is exactly "folder".
			return Item_list.Rows.Cast<Item_listRow>()
				.Where(r => (r.Isparent_item_list_idNull() ? 0 : r.parent_item_list_id) == parentID && (string.IsNullOrEmpty(itemType) || r.item_type == itemType))
				.ToArray();
		}

		/// <summary>Loads an item and its direct children with their attributes.</summary>
		public void FillFrom(long itemID, SqlConnection connection, long clientListKey)
		{
			throw new NotSupportedException(FillNotAvailable);
		}

		/// <summary>Loads a client's catalogue as far as the fill mode asks.</summary>
		public void FillFrom(SqlConnection connection, long clientListKey, Fill_tp fill)
		{
			throw new NotSupportedException(FillNotAvailable);
		}

		/// <summary>Reloads an item's attributes.</summary>
		public void FillAttributes(uint itemID, SqlConnection connection, long clientListKey)
		{
			throw new NotSupportedException(FillNotAvailable);
		}

		private const string FillNotAvailable = "The queries that fill the item catalogue are not part of this program's sources.";

		/// <summary>
		/// Every column allows DBNull, the DataColumn default, so a row may be only partly filled.
		/// </summary>
		public class Item_listDataTable : DataTable
		{
			public Item_listDataTable() : base("Item_list")
			{
				// item_list_KEY is the column the child tables join on, not item_list_id.
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				Columns.Add("item_list_id", typeof(long));
				Columns.Add("parent_item_list_id", typeof(long));
				Columns.Add("item_type", typeof(string));
				Columns.Add("name", typeof(string));
				Columns.Add("create_time", typeof(global::System.DateTime));
				Columns.Add("who_created", typeof(string));
				Columns.Add("item_data_size", typeof(long));
				Columns.Add("application_item_list_processing_period", typeof(global::System.DateTime));
				Columns.Add("image_item_list_image_type", typeof(string));
				Columns.Add("_original_path", typeof(string));
				Columns.Add("_original_create_time", typeof(global::System.DateTime));
				Columns.Add("_original_mod_time", typeof(global::System.DateTime));
				Columns.Add("oleitem_item_list_oleid", typeof(string));
				Columns.Add("oleitem_item_list_application_name", typeof(string));
				Columns.Add("oleitem_item_list_external_file", typeof(string));
				Columns.Add("pagegroup_item_list_icon_name", typeof(string));
				Columns.Add("portalfolder_items_who_transferred", typeof(string));
				// A bool column; read the property only after
				// Isportalfolder_items_linked_individuallyNull returns false.
				Columns.Add("portalfolder_items_linked_individually", typeof(bool));
			}

			public DataColumn item_typeColumn => Columns["item_type"];
			/// <summary>
			/// GetRowType and NewRowFromBuilder make the table create Item_listRow objects, which
			/// is what lets item and children cast every row to Item_listRow. Each table below
			/// repeats this pair for its own row class.
			/// </summary>
			protected override Type GetRowType() => typeof(Item_listRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Item_listRow(builder);
		}

		public class Item_listRow : DataRow
		{
			/// <summary>
			/// Internal constructor, so rows are obtained through the table's NewRow, which calls
			/// NewRowFromBuilder.
			/// </summary>
			internal Item_listRow(DataRowBuilder builder) : base(builder)
			{
			}

			/// <summary>
			/// Value-type properties cast directly, so reading one whose column holds DBNull throws
			/// InvalidCastException. Test with the matching Is...Null method, or with IsNull,
			/// first.
			/// </summary>
			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public long item_list_id { get => (long)this["item_list_id"]; set => this["item_list_id"] = value; }
			public long parent_item_list_id { get => (long)this["parent_item_list_id"]; set => this["parent_item_list_id"] = value; }
			/// <summary>
			/// String properties read DBNull as null and store null as DBNull.
			/// </summary>
			public string item_type { get => this["item_type"] is DBNull ? null : (string)this["item_type"]; set => this["item_type"] = (object)value ?? DBNull.Value; }
			public string name { get => this["name"] is DBNull ? null : (string)this["name"]; set => this["name"] = (object)value ?? DBNull.Value; }
			/// <summary>
			/// create_time has no null check method, so a DBNull there makes this getter throw.
			/// </summary>
			public global::System.DateTime create_time { get => (global::System.DateTime)this["create_time"]; set => this["create_time"] = value; }
			public string who_created { get => this["who_created"] is DBNull ? null : (string)this["who_created"]; set => this["who_created"] = (object)value ?? DBNull.Value; }
			public long item_data_size { get => (long)this["item_data_size"]; set => this["item_data_size"] = value; }
			public global::System.DateTime application_item_list_processing_period { get => (global::System.DateTime)this["application_item_list_processing_period"]; set => this["application_item_list_processing_period"] = value; }
			public string image_item_list_image_type { get => this["image_item_list_image_type"] is DBNull ? null : (string)this["image_item_list_image_type"]; set => this["image_item_list_image_type"] = (object)value ?? DBNull.Value; }
			public string _original_path { get => this["_original_path"] is DBNull ? null : (string)this["_original_path"]; set => this["_original_path"] = (object)value ?? DBNull.Value; }
			public global::System.DateTime _original_create_time { get => (global::System.DateTime)this["_original_create_time"]; set => this["_original_create_time"] = value; }
			public global::System.DateTime _original_mod_time { get => (global::System.DateTime)this["_original_mod_time"]; set => this["_original_mod_time"] = value; }
			public string oleitem_item_list_oleid { get => this["oleitem_item_list_oleid"] is DBNull ? null : (string)this["oleitem_item_list_oleid"]; set => this["oleitem_item_list_oleid"] = (object)value ?? DBNull.Value; }
			public string oleitem_item_list_application_name { get => this["oleitem_item_list_application_name"] is DBNull ? null : (string)this["oleitem_item_list_application_name"]; set => this["oleitem_item_list_application_name"] = (object)value ?? DBNull.Value; }
			public string oleitem_item_list_external_file { get => this["oleitem_item_list_external_file"] is DBNull ? null : (string)this["oleitem_item_list_external_file"]; set => this["oleitem_item_list_external_file"] = (object)value ?? DBNull.Value; }
			public string pagegroup_item_list_icon_name { get => this["pagegroup_item_list_icon_name"] is DBNull ? null : (string)this["pagegroup_item_list_icon_name"]; set => this["pagegroup_item_list_icon_name"] = (object)value ?? DBNull.Value; }
			public string portalfolder_items_who_transferred { get => this["portalfolder_items_who_transferred"] is DBNull ? null : (string)this["portalfolder_items_who_transferred"]; set => this["portalfolder_items_who_transferred"] = (object)value ?? DBNull.Value; }
			public bool portalfolder_items_linked_individually { get => (bool)this["portalfolder_items_linked_individually"]; set => this["portalfolder_items_linked_individually"] = value; }
			/// <summary>
			/// Null checks exist for these columns only. For others, such as create_time or
			/// item_data_size, call IsNull with the column name.
			/// </summary>
			public bool Is_original_create_timeNull() => IsNull("_original_create_time");
			public bool Is_original_mod_timeNull() => IsNull("_original_mod_time");
			public bool Isapplication_item_list_processing_periodNull() => IsNull("application_item_list_processing_period");
			public bool Isitem_list_idNull() => IsNull("item_list_id");
			public bool Isoleitem_item_list_oleidNull() => IsNull("oleitem_item_list_oleid");
			public bool Isparent_item_list_idNull() => IsNull("parent_item_list_id");
			public bool Isportalfolder_items_linked_individuallyNull() => IsNull("portalfolder_items_linked_individually");
			/// <summary>
			/// Child rows are found through the named relation, matched on item_list_KEY. The array
			/// is empty when none are loaded.
			/// </summary>
			public Item_list_attributesRow[] GetItem_list_attributesRows() => GetChildRows("Item_list_Item_list_attributes").Cast<Item_list_attributesRow>().ToArray();
			public Iskeyable_item_attributesRow[] GetIskeyable_item_attributesRows() => GetChildRows("Item_list_Iskeyable_item_attributes").Cast<Iskeyable_item_attributesRow>().ToArray();
			public Archive_item_list_attributesRow[] GetArchive_item_list_attributesRows() => GetChildRows("Item_list_Archive_item_list_attributes").Cast<Archive_item_list_attributesRow>().ToArray();
			public Folder_linksRow[] GetFolder_linksRows() => GetChildRows("Item_list_Folder_links").Cast<Folder_linksRow>().ToArray();
			public Application_linksRow[] GetApplication_linksRows() => GetChildRows("Item_list_Application_links").Cast<Application_linksRow>().ToArray();
			public Imagegroup_item_listRow[] GetImagegroup_item_listRows() => GetChildRows("Item_list_Imagegroup_item_list").Cast<Imagegroup_item_listRow>().ToArray();
			public Static_folder_linksRow[] GetStatic_folder_linksRows() => GetChildRows("Item_list_Static_folder_links").Cast<Static_folder_linksRow>().ToArray();
			public Portalfolder_items_transfer_infoRow[] GetPortalfolder_items_transfer_infoRows() => GetChildRows("Item_list_Portalfolder_items_transfer_info").Cast<Portalfolder_items_transfer_infoRow>().ToArray();
			/// <summary>
			/// Walks the id relation, giving the Application_links rows whose linked_item_list_id
			/// equals this item's item_list_id, that is, links that point at this item rather than
			/// belong to it.
			/// </summary>
			public Application_linksRow[] GetApplication_linksRowsByItem_list_Application_links1() => GetChildRows("Item_list_Application_links1").Cast<Application_linksRow>().ToArray();
		}

		public class Item_list_attributesDataTable : DataTable
		{
			public Item_list_attributesDataTable() : base("Item_list_attributes")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				Columns.Add("name", typeof(string));
				// Typed object, so the column accepts a value of any type.
				Columns.Add("value", typeof(object));
				Columns.Add("string_value", typeof(string));
			}

			/// <summary>
			/// Rows of this table are created as Item_list_attributesRow.
			/// </summary>
			protected override Type GetRowType() => typeof(Item_list_attributesRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Item_list_attributesRow(builder);
		}

		public class Item_list_attributesRow : DataRow
		{
			internal Item_list_attributesRow(DataRowBuilder builder) : base(builder)
			{
			}

			/// <summary>
			/// The column the relation matches, so setting it places the row under the item with
			/// the new key.
			/// </summary>
			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public string name { get => this["name"] is DBNull ? null : (string)this["name"]; set => this["name"] = (object)value ?? DBNull.Value; }
			/// <summary>
			/// Same rule as the string properties: DBNull reads as null, and null is stored as
			/// DBNull.
			/// </summary>
			public object value { get => this["value"] is DBNull ? null : this["value"]; set => this["value"] = value ?? DBNull.Value; }
			public string string_value { get => this["string_value"] is DBNull ? null : (string)this["string_value"]; set => this["string_value"] = (object)value ?? DBNull.Value; }
			/// <summary>
			/// The owning item by item_list_KEY. It is null when no Item_list row with that key is
			/// loaded, since no constraint requires one.
			/// </summary>
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Item_list_attributes");
		}

		public class Iskeyable_item_attributesDataTable : DataTable
		{
			public Iskeyable_item_attributesDataTable() : base("Iskeyable_item_attributes")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				Columns.Add("name", typeof(string));
				Columns.Add("value", typeof(object));
			}

			protected override Type GetRowType() => typeof(Iskeyable_item_attributesRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Iskeyable_item_attributesRow(builder);
		}

		public class Iskeyable_item_attributesRow : DataRow
		{
			internal Iskeyable_item_attributesRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public string name { get => this["name"] is DBNull ? null : (string)this["name"]; set => this["name"] = (object)value ?? DBNull.Value; }
			public object value { get => this["value"] is DBNull ? null : this["value"]; set => this["value"] = value ?? DBNull.Value; }
			/// <summary>
			/// The owning item by key, null when that item is not loaded.
			/// </summary>
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Iskeyable_item_attributes");
		}

		public class Archive_item_list_attributesDataTable : DataTable
		{
			public Archive_item_list_attributesDataTable() : base("Archive_item_list_attributes")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				Columns.Add("archive_index", typeof(int));
				Columns.Add("name", typeof(string));
				Columns.Add("value", typeof(string));
			}

			protected override Type GetRowType() => typeof(Archive_item_list_attributesRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Archive_item_list_attributesRow(builder);
		}

		public class Archive_item_list_attributesRow : DataRow
		{
			internal Archive_item_list_attributesRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			/// <summary>
			/// Throws like the other value-type properties when archive_index holds DBNull; this
			/// row has no null check for it.
			/// </summary>
			public int archive_index { get => (int)this["archive_index"]; set => this["archive_index"] = value; }
			public string name { get => this["name"] is DBNull ? null : (string)this["name"]; set => this["name"] = (object)value ?? DBNull.Value; }
			public string value { get => this["value"] is DBNull ? null : (string)this["value"]; set => this["value"] = (object)value ?? DBNull.Value; }
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Archive_item_list_attributes");
		}

		public class Folder_linksDataTable : DataTable
		{
			public Folder_linksDataTable() : base("Folder_links")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				// folder_id and owner_folder_id are numbers, and each has its original name stored
				// beside it as text.
				Columns.Add("folder_id", typeof(long));
				Columns.Add("folder_id_signature", typeof(long));
				Columns.Add("original_folder_name", typeof(string));
				Columns.Add("owner_folder_id", typeof(long));
				Columns.Add("owner_folder_original_name", typeof(string));
			}

			protected override Type GetRowType() => typeof(Folder_linksRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Folder_linksRow(builder);
		}

		public class Folder_linksRow : DataRow
		{
			internal Folder_linksRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public long folder_id { get => (long)this["folder_id"]; set => this["folder_id"] = value; }
			public long folder_id_signature { get => (long)this["folder_id_signature"]; set => this["folder_id_signature"] = value; }
			public string original_folder_name { get => this["original_folder_name"] is DBNull ? null : (string)this["original_folder_name"]; set => this["original_folder_name"] = (object)value ?? DBNull.Value; }
			/// <summary>
			/// owner_folder_id has no null check, so a DBNull there makes this getter throw.
			/// </summary>
			public long owner_folder_id { get => (long)this["owner_folder_id"]; set => this["owner_folder_id"] = value; }
			public string owner_folder_original_name { get => this["owner_folder_original_name"] is DBNull ? null : (string)this["owner_folder_original_name"]; set => this["owner_folder_original_name"] = (object)value ?? DBNull.Value; }
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Folder_links");
		}

		public class Application_linksDataTable : DataTable
		{
			public Application_linksDataTable() : base("Application_links")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				// linked_item_list_id is the child column of the id relation added last in the
				// constructor.
				Columns.Add("linked_item_list_id", typeof(long));
			}

			protected override Type GetRowType() => typeof(Application_linksRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Application_linksRow(builder);
		}

		public class Application_linksRow : DataRow
		{
			internal Application_linksRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public long linked_item_list_id { get => (long)this["linked_item_list_id"]; set => this["linked_item_list_id"] = value; }
			/// <summary>
			/// Follows the key relation only, so it gives the item that owns this link, not the
			/// item the link points to.
			/// </summary>
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Application_links");
		}

		public class Imagegroup_item_listDataTable : DataTable
		{
			public Imagegroup_item_listDataTable() : base("Imagegroup_item_list")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				// The id of another item, held in a long column.
				Columns.Add("image_item_list_id", typeof(long));
			}

			protected override Type GetRowType() => typeof(Imagegroup_item_listRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Imagegroup_item_listRow(builder);
		}

		public class Imagegroup_item_listRow : DataRow
		{
			internal Imagegroup_item_listRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public long image_item_list_id { get => (long)this["image_item_list_id"]; set => this["image_item_list_id"] = value; }
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Imagegroup_item_list");
		}

		public class Static_folder_linksDataTable : DataTable
		{
			public Static_folder_linksDataTable() : base("Static_folder_links")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				// The same columns as Application_links, but no relation is defined on this
				// table's linked_item_list_id.
				Columns.Add("linked_item_list_id", typeof(long));
			}

			protected override Type GetRowType() => typeof(Static_folder_linksRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Static_folder_linksRow(builder);
		}

		public class Static_folder_linksRow : DataRow
		{
			internal Static_folder_linksRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public long linked_item_list_id { get => (long)this["linked_item_list_id"]; set => this["linked_item_list_id"] = value; }
			/// <summary>
			/// The owning item by key, or null when it is not loaded.
			/// </summary>
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Static_folder_links");
		}

		public class Portalfolder_items_transfer_infoDataTable : DataTable
		{
			public Portalfolder_items_transfer_infoDataTable() : base("Portalfolder_items_transfer_info")
			{
				Columns.Add("item_list_KEY", typeof(global::System.Guid));
				Columns.Add("child_item_list_id", typeof(long));
				// when_transferred has no null check method, so read it only when it is set.
				Columns.Add("when_transferred", typeof(global::System.DateTime));
			}

			protected override Type GetRowType() => typeof(Portalfolder_items_transfer_infoRow);
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new Portalfolder_items_transfer_infoRow(builder);
		}

		public class Portalfolder_items_transfer_infoRow : DataRow
		{
			internal Portalfolder_items_transfer_infoRow(DataRowBuilder builder) : base(builder)
			{
			}

			public global::System.Guid item_list_KEY { get => (global::System.Guid)this["item_list_KEY"]; set => this["item_list_KEY"] = value; }
			public long child_item_list_id { get => (long)this["child_item_list_id"]; set => this["child_item_list_id"] = value; }
			public global::System.DateTime when_transferred { get => (global::System.DateTime)this["when_transferred"]; set => this["when_transferred"] = value; }
			/// <summary>
			/// The only null check this row offers.
			/// </summary>
			public bool Ischild_item_list_idNull() => IsNull("child_item_list_id");
			/// <summary>
			/// The owning item by item_list_KEY, or null when none is loaded.
			/// </summary>
			public Item_listRow Item_listRow => (Item_listRow)GetParentRow("Item_list_Portalfolder_items_transfer_info");
		}
	}
}
