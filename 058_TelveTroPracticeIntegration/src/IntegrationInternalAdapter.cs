using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;

namespace TelveTro.Practice.Integration
{
	/// <summary>
	/// Loads one document at a time into a shared data set and saves it, collecting readable
	/// errors; each import clears what the previous one left.
	/// </summary>
	internal class IntegrationInternalAdapter
	{
		private readonly StringCollection _errors = new StringCollection();
		private readonly IntegrationDataFacade _dataSet = new IntegrationDataFacade();

		/// <summary>
		/// Whether or not the <i>DataSet</i> has errors.
		/// </summary>
		/// <remarks>
		/// <para>If <i>HasErrors</i> is <see langword="true"/> , then the values of
		/// <i>DataSet</i> are unreliable and should not be used.</para>
		/// <para>If <i>HasErrors</i> is <see langword="false"/> and <i>DataSet</i> is not
		/// <see langword="null"/>, <i>DataSet</i> still might not be valid.</para>
		/// </remarks>
		public bool HasErrors
		{
			get { return _errors.Count > 0; }
		}

		/// <summary>
		/// The errors in the data set.
		/// </summary>
		/// <remarks>
		/// Errors are reported here in a user-friendly way.
		/// </remarks>
		public StringCollection Errors
		{
			get { return _errors; }
		}

		/// <summary>
		/// Gets a data set of the documents that were imported.
		/// </summary>
		public DataSet DataSet
		{
			get { return _dataSet; }
		}

		/// <summary>
		/// Loads and saves content from an Integration document into the Practice database.
		/// </summary>
		/// <param name="document">An Integration document to import.</param>
		/// <returns><see langword="true"/> if the document is valid and saved successfully,
		/// or <see langword="false"/> if the document is not valid or the data could not be
		/// saved.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is
		/// <see langword="null"/>.</exception>
		public bool ImportDocument(IntegrationDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			// Both the errors and the data set are cleared first, so Errors and DataSet describe
			// only the latest document.
			_errors.Clear();
			_dataSet.Clear();
			_dataSet.LoadDocument(document);
			// Row errors already present in the document are added but do not stop the save; only
			// data set errors do.
			LoadDocumentErrors(document);

			if (_dataSet.HasErrors)
			{
				LoadErrors();
				return false;
			}

			// Save runs only when loading left no errors; a failed save still gathers whatever
			// errors it reported.
			var result = _dataSet.Save();
			if (!result)
			{
				LoadErrors();
			}

			return result;
		}

		/// <summary>
		/// Loads and saves content from an Integration document into the Practice database.
		/// </summary>
		/// <param name="document">An Integration document to import.</param>
		/// <returns>A data set of the imported document.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="document"/> is
		/// <see langword="null"/>.</exception>
		public DataSet ImportDocumentToDataSet(IntegrationDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			_errors.Clear();
			_dataSet.Clear();
			_dataSet.LoadDocument(document);
			if (_dataSet.HasErrors)
			{
				LoadErrors();
			}

			// Returns a copy, because the shared data set is cleared by the next import.
			return _dataSet.Copy();
		}

		private void LoadErrors()
		{
			var ds = _dataSet;
			if (ds.AdditionalErrors != null)
			{
				// Additional errors are copied even when no table has row errors.
				var errors = new string[ds.AdditionalErrors.Count];
				ds.AdditionalErrors.CopyTo(errors, 0);
				_errors.AddRange(errors);
			}

			if (!ds.HasErrors)
			{
				return;
			}

			foreach (DataTable table in ds.Tables)
			{
				if (table.HasErrors)
				{
					LoadTableErrors(table);
				}
			}
		}

		private void LoadDocumentErrors(IntegrationDocument document)
		{
			foreach (DataRow row in document.Contents)
			{
				if (row.HasErrors)
				{
					_errors.Add(GetFirstError(row));
				}
			}
		}

		private static string GetFirstError(DataRow row)
		{
			if (!row.HasErrors)
			{
				return string.Empty;
			}

			// The row error takes precedence; otherwise only the first column error is used, or
			// empty when none is set.
			if (!string.IsNullOrEmpty(row.RowError))
			{
				return row.RowError;
			}

			var errorColumns = row.GetColumnsInError();
			if (errorColumns.Length == 0)
			{
				return string.Empty;
			}

			return row.GetColumnError(errorColumns[0]);
		}

		private void LoadTableErrors(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException(nameof(table));
			}

			var dra = table.GetErrors();

			foreach (var dr in dra)
			{
				var error = dr.RowError;
				if (!string.IsNullOrEmpty(error))
				{
					_errors.Add(error);
				}

				foreach (DataColumn dc in dr.GetColumnsInError())
				{
					// Each column error is prefixed with the column name, for example "Name: value
					// required".
					_errors.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", dc.ColumnName, dr.GetColumnError(dc)));
				}
			}
		}
	}
}
