/*
 * Maps database time zone keys to TimeZoneInfo objects and back, using the database only on a
 * miss. Two dictionaries hold the same pairs in both directions, and each indexer fills both after
 * a lookup, so a zone loaded by key is later found by identifier and the reverse. Lookup by key
 * only reads, while lookup by zone inserts a new time zone row when none matches the identifier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server {
	/// <summary>
	/// Cache for time zone info. Used to reduce contention on the Time Zone table.
	/// </summary>
	internal class TimeZoneCache {
		public TimeZoneInfo this[ICommonDataService dataService, short timeZoneKey] {
			get {
				TimeZoneInfo timeZoneInfo;
				if (_cacheByKey.TryGetValue(timeZoneKey, out timeZoneInfo)) {
					return timeZoneInfo;
				}

				TimeZoneInfo entry = GetFromDatabase(dataService, timeZoneKey);
				_cacheByKey[timeZoneKey] = entry;
				_cacheByZone[entry.Id] = timeZoneKey;
				return entry;
			}
		}

		public short this[ICommonDataService dataService, TimeZoneInfo timeZoneInfo] {
			get {
				short timeZoneKey;
				if (_cacheByZone.TryGetValue(timeZoneInfo.Id, out timeZoneKey)) {
					return timeZoneKey;
				}

				var entry = GetFromDatabaseOrAdd(dataService, timeZoneInfo);
				_cacheByKey[entry] = timeZoneInfo;
				_cacheByZone[timeZoneInfo.Id] = entry;
				return entry;
			}
		}

		#region private members

		private readonly Dictionary<string, short> _cacheByZone = new Dictionary<string, short>();
		private readonly Dictionary<short, TimeZoneInfo> _cacheByKey = new Dictionary<short, TimeZoneInfo>();

		#endregion private members

		#region private methods

		/// <summary>
		/// Get the TimeZoneInfo object with the given TimeZoneKey, or null if the key is not in the database
		/// </summary>
		private static TimeZoneInfo GetFromDatabase(ICommonDataService dataService, short timeZoneKey) {
			var expression = Entities.TimeZone.Restrict(Fields.TimeZoneKey == timeZoneKey).DropAllBut(Fields.TimeZoneIdentifier);
			// An empty or missing identifier gives null. An identifier the local system does not
			// know makes FindSystemTimeZoneById throw TimeZoneNotFoundException.
			var zoneId = (string)dataService.QueryScalar(expression);

			if (string.IsNullOrEmpty(zoneId)) {
				return null;
			}

			var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(zoneId);
			return timeZoneInfo;
		}

		/// <summary>
		/// Get a time zone key, or add the supplied time zone to the database.
		/// </summary>
		private static short GetFromDatabaseOrAdd(ICommonDataService dataService, TimeZoneInfo timeZoneInfo) {
			DataSet result = null;

			// Up to eleven rounds each query again before inserting, so a row with this identifier
			// that appeared after a failed insert is returned, not added twice. If every insert
			// reports errors, the first error of the last attempt goes into the exception's
			// extendedInfo data.
			for (int retry = 0; retry <= 10; ++retry) {
				var expression = Entities.TimeZone.Restrict(Fields.TimeZoneIdentifier == timeZoneInfo.Id).DropAllBut(Fields.TimeZoneKey);
				// The as cast gives null for a database null or a value of another type, which
				// leads to an insert.
				var timeZoneKey = dataService.QueryScalar(expression) as short?;
				if (timeZoneKey != null) {
					return timeZoneKey.Value;
				}

				var dataSetAdd = TimeZoneEntity.Instance.GetEmpty();
				var newRowAdd = dataSetAdd.Tables[0];
				var addedRow = newRowAdd.NewRow();

				var newTimeZoneKey = (short)dataService.AllocateUniqueIdentifier(TimeZoneEntity.Instance);
				addedRow[TimeZoneEntity.TimeZoneKey] = newTimeZoneKey;
				addedRow[TimeZoneEntity.TimeZoneIdentifier] = timeZoneInfo.Id;
				// The base offset is stored in whole minutes; for example, minus three and a half
				// hours is stored as -210.
				addedRow[TimeZoneEntity.TimeZoneBaseUtcOffset] = Convert.ToInt32(timeZoneInfo.BaseUtcOffset.TotalMinutes);
				newRowAdd.Rows.Add(addedRow);

				result = dataService.Update(dataSetAdd);
				if (!result.HasErrors) {
					return newTimeZoneKey;
				}
			}

			var exception = new TimeZoneNotFoundException("Failed to add time zone to database.");
			exception.Data["extendedInfo"] = DataSetTools.GetFirstError(result);
			throw exception;
		}

		#endregion private methods
	}
}
