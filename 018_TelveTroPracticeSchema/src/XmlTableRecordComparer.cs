/*
 * Orders XmlTableRecord instances by a fixed list of key columns. Each column's stored string is
 * parsed as an int, a string or a DateTime according to the column's DataType, and the first
 * column that differs decides the order. Any failure during comparison, including a missing column
 * or an unparsable value, is rethrown as an InvalidOperationException naming the column and both
 * records.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using TelveTro.Common;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
	{
	public class XmlTableRecordComparer : IComparer
		{
		private readonly DataColumn[] _comparerColumns;

		public XmlTableRecordComparer([NotNull] DataColumn[] comparerColumns)
			{
			if (comparerColumns == null)
				{
				throw new ArgumentNullException("comparerColumns");
				}

			// Verify all of the comparer columns are non null and of a supported type.
			foreach (DataColumn column in comparerColumns)
				{
				if (column == null)
					{
					throw new ArgumentException("Sort columns must not be null.");
					}

				Type columnType = column.DataType;
				// Compare has branches for exactly these three types and treats any other type as
				// a DateTime, so this check must match those branches.
				if (columnType != typeof(int) && columnType != typeof(string) && columnType != typeof(DateTime))
					{
					throw new ArgumentException("Sort columns must be of type Int32, String, or DateTime.");
					}
				}

			_comparerColumns = comparerColumns;
			}

		public int Compare(XmlTableRecord recordX, XmlTableRecord recordY)
			{
			string lastColumnProcessed = null;
			try
				{
				// This exception is itself caught and wrapped below, and the column is reported as
				// unknown because none has been processed yet.
				if (recordX.TableName != recordY.TableName)
					{
					throw new InvalidOperationException("Cannot compare records from different tables.");
					}

				int originalVal = 0;
				foreach (DataColumn column in _comparerColumns)
					{
					// cache name for catch block
					lastColumnProcessed = column.ColumnName;

					if (column.DataType == typeof(int))
						{
						int firstInt = int.Parse(recordX[lastColumnProcessed], NumberStyles.Integer, CultureInfo.InvariantCulture);
						int secondInt = int.Parse(recordY[lastColumnProcessed], NumberStyles.Integer, CultureInfo.InvariantCulture);
						originalVal = firstInt.CompareTo(secondInt);
						}
					else if (column.DataType == typeof(string))
						{
						// Check for string equality
						string firstString = recordX[lastColumnProcessed];
						string secondString = recordY[lastColumnProcessed];
						// DefaultInvariant uses invariant-culture rules, so the order does not
						// depend on the current thread's culture.
						originalVal = Comparer.DefaultInvariant.Compare(firstString, secondString);
						}
					else
						{
						// Must be a dateime
						DateTime firstDate = Convert.ToDateTime(recordX[lastColumnProcessed], CultureInfo.InvariantCulture);
						DateTime secondDate = Convert.ToDateTime(recordY[lastColumnProcessed], CultureInfo.InvariantCulture);
						originalVal = firstDate.CompareTo(secondDate);
						}

					if (originalVal != 0)
						{
						return originalVal;
						}
					}

				// Reached when every column ties, or when the column list is empty, in which case
				// all records compare as equal.
				return originalVal;
				}
			catch (Exception ex)
				{
				string message =
					StringFormatter.Format(
						"Could not sort the following two records by {0}. {3} {1} {3} {3} {2}",
						lastColumnProcessed ?? "unknown",
						recordX.ToString(),
						recordY.ToString(),
						Environment.NewLine);
				throw new InvalidOperationException(message, ex);
				}
			}

		public int Compare(object x, object y)
			{
			// A reference check comes first, so the same instance or two nulls give 0; after that,
			// null sorts before any non-null record.
			if (x == y)
				{
				return 0;
				}

			if (x == null)
				{
				return -1;
				}

			if (y == null)
				{
				return 1;
				}

			// Verify that the incoming parameters are of the expected type.
			XmlTableRecord xRow = x as XmlTableRecord;
			XmlTableRecord yRow = y as XmlTableRecord;

			if (xRow == null || yRow == null)
				{
				throw new ArgumentException("Illegal types for comparison with XmlTableComparer.");
				}

			return Compare(xRow, yRow);
			}
		}
	}
