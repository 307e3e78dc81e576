using System;
using System.Globalization;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	/// <summary>
	/// Contains utility routines related to Outlook.
	/// </summary>
	public static class OutlookUtilities
		{
		/// <summary>
		/// Tries to get Outlook store Id corresponding to the store key.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		/// <param name="storeKey">The store key.</param>
		/// <param name="storeId">The returned store Id, if any.</param>
		/// <returns><c>true</c> if the store Id was found; otherwise, <c>false</c>.</returns>
		public static bool TryGetOutlookStoreId(IDataService dataService, int storeKey, out string storeId)
			{
			// The query is narrowed to the one store row and only its StoreId column, so the
			// scalar returned is that column's value or null when no row matches.
			object storeIdObject = dataService.QueryScalar(
				Entities.OutlookStore
				.Restrict(Fields.OutlookStoreKey == storeKey)
				.DropAllBut(Fields.StoreId));
			// A missing row comes back as null and is reported as not found rather than as an
			// empty id.
			if (storeIdObject == null)
				{
				storeId = null;
				return false;
				}

			// The stored id is raw bytes, so it is rendered as uppercase hex, two characters per
			// byte.
			storeId = ToString((byte[])storeIdObject);
			return true;
			}

		/// <summary>
		/// Gets the Outlook store Id corresponding to the store key.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		/// <param name="storeKey">The store key.</param>
		/// <returns>The store Id if found; otherwise, <c>null</c>.</returns>
		public static string GetOutlookStoreId(IDataService dataService, int storeKey)
			{
			string storeId;
			// The success flag is ignored because the out value is already null when the lookup
			// fails.
			TryGetOutlookStoreId(dataService, storeKey, out storeId);
			return storeId;
			}

		/// <summary>
		/// Determines whether indexing Outlook email contents is enabled.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		/// <returns><c>true</c> if indexing Outlook email contents is enabled; otherwise, <c>false</c>.</returns>
		public static bool IndexEmailEnabled(IDataService dataService)
			{
			// Equals(true, ...) yields false both for a null result and for any non-boolean value,
			// so a missing firm row reads as disabled.
			return Equals(
				true,
				dataService.QueryScalar(
					Entities.Firm.DropAllBut(Fields.IndexEmail)));
			}

		#region Converting Byte Arrays between Strings
		
		public static byte[] ToBytes(string value)
			{
			// Each byte takes two hex characters; an odd trailing character is dropped, so "ABC"
			// gives one byte.
			int nBytes = value.Length / 2;
			byte[] bytes = new byte[nBytes];
			for (int srcIndex = 0; srcIndex < nBytes; ++srcIndex)
				{
				int iChar = srcIndex * 2;
				bytes[srcIndex] = ByteValue(value[iChar], value[iChar + 1]);
				}

			return bytes;
			}

		private static char HexValue(int nibble)
			{
			// Produces uppercase digits: 10 maps to 'A' and 15 to 'F'.
			return nibble < 10 ? (char)(nibble + '0') : (char)(nibble - 10 + 'A');
			}

		private static byte ByteValue(char a, char b)
			{
			return
				byte.Parse(
					new string(new[] { a, b }), 
					NumberStyles.HexNumber, 
					CultureInfo.InvariantCulture);
			}

		public static string ToString(byte[] value)
			{
			return ToString(value, 0, value.Length);
			}

		private static string ToString(byte[] value, int startIndex, int length)
			{
			// validate arguments
			if (value == null)
				{
				throw new ArgumentNullException("value");
				}

			int size = value.Length;
			// A start index equal to the length is allowed only when the array is empty, so an
			// empty array with start 0 passes.
			if (startIndex < 0 || (startIndex >= size && startIndex > 0))
				{
				throw new ArgumentOutOfRangeException("startIndex");
				}

			int itemCount = length;
			if (itemCount < 0)
				{
				throw new ArgumentOutOfRangeException("length");
				}

			// Rejects a range that runs past the end; for a 4-byte array, start 3 with length 2
			// fails.
			if (startIndex > size - itemCount)
				{
				throw new ArgumentException();
				}

			// don't allocate a result if the call is simple
			if (itemCount == 0)
				{
				return string.Empty;
				}

			char[] result = new char[itemCount * 2];
			int inputIndex = startIndex;
			for (int resultIndex = 0; resultIndex < itemCount * 2; resultIndex = resultIndex + 2, ++inputIndex)
				{
				byte b = value[inputIndex];
				// High nibble first, so byte 0x3C (60) becomes "3C": 60 / 16 = 3 and 60 % 16 = 12.
				result[resultIndex] = HexValue(b / 16);
				result[resultIndex + 1] = HexValue(b % 16);
				}

			return new string(result, 0, result.Length);            
			}

		#endregion
		}
	}
