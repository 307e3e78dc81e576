using System.Data;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Represents common table entity information.
	/// </summary>
	public interface ITableModule
	{
		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		ColumnDescriptorCollection ColumnDescriptors { get; }

		/// <summary>
		/// Checks to see if the current <see cref="DataRow"/> passes the custom validation
		/// implemented by this table module.
		/// </summary>
		/// <returns>True if validation was successful, false otherwise.</returns>
		bool DataValidation();

        /// <summary>
        /// Checks to see if the current <see cref="DataRow"/> passes the custom validation
        /// implemented by this table module.
        /// </summary>
        /// <returns>True if validation was successful, false otherwise.</returns>
        bool DataValidation(DataRow row);

	    /// <summary>
	    /// Checks to see if the current row can be deleted.
	    /// </summary>
	    /// <returns>True if deletion should be halted, false otherwise.</returns>
	    /// <remarks>
	    /// Note: This method should terminate any current transaction on failure.
	    /// </remarks>
	    bool CanDelete(int key);

	    /// <summary>
		/// Gets a reference to this module's entity info container.
		/// </summary>
		/// <value>The entity.</value>
		IEntity Entity { get; }
	}
}
