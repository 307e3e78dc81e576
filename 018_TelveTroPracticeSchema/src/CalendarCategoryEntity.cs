/*
 * Describes the Calendar_Category table. A shared instance gives its name and read source, names
 * calendar_category_KEY as the primary key, and returns five cached column descriptors. Through
 * HasIdentifier and IdentifierName it marks the description column as the identifier.
 * RelatedTables names Schedule_Entry as a table that refers to this one through its
 * calendar_category_KEY column. Changes are persisted.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class CalendarCategoryEntity
		: EntityBase
	{				
		public const string _TableName = @"Calendar_Category";

		#region Entity singleton
		private static readonly CalendarCategoryEntity _instance = new CalendarCategoryEntity();

		public static CalendarCategoryEntity Instance
		{
			get { return _instance; }
		}

		private CalendarCategoryEntity()
		{
		}
		#endregion
		
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			get { return CalendarCategoryKey; }
		}

		public override string ReadSource
		{
			get { return _TableName; }
		}

		public override bool HasIdentifier
		{
			get { return true; }
		}

		/// <summary>
		/// The description column serves as the identifier, which goes with HasIdentifier returning
		/// true.
		/// </summary>
		public override string IdentifierName
		{
			get { return Description; }
		}

		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Built anew on every read and holds one entry.
				return new RelatedTableEntryCollection(
					new[]
					{					
						new RelatedTableEntry(
							@"Schedule_Entry", 
							@"calendar_category_KEY", 
							_TableName, 
							CalendarCategoryKey
						), 
					}
				);
			}
		}
		
		#region ColumnDescriptors
		
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor(
			"create__changeset_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			0,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor(
			"update__changeset_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			0,
			DataColumnDescriptorOptions.None);

		public static readonly DataColumnDescriptor CalendarCategoryKey = new DataColumnDescriptor(
			"calendar_category_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			DBNull.Value,
			DataColumnDescriptorOptions.None);

		/// <summary>
		/// Up to 250 characters with a case-insensitive, accent-sensitive collation, so comparisons
		/// that use it treat descriptions differing only in case as equal.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
			"description",
			SqlDbType.NVarChar,
			250,
			0,
			string.Intern("Latin1_General_CI_AS"),
			@"",
			DataColumnDescriptorOptions.None);

		/// <summary>
		/// Where the other columns pass 0, DBNull.Value or an empty string, this column passes a
		/// fixed integer.
		/// </summary>
		public static readonly DataColumnDescriptor Color = new DataColumnDescriptor(
			"color",
			SqlDbType.Int,
			10,
			0,
			null,
			2139610,
			DataColumnDescriptorOptions.None);

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                if (_columnDescriptors == null)
                {
                    // The order of this array is the order in which the collection reports
                    // columns.
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[]
                        {
                            CreateChangesetKey,
                            UpdateChangesetKey,
                            CalendarCategoryKey,
                            Description,
                            Color
                        }
                    );
                }
                return _columnDescriptors;
			}
		}
		#endregion
		
		public override bool PersistChanges
		{
			get { return true; }
		}
		
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// A definite false, as in the other persisted entities.
			get { return false; }
		}
	}
}
