using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Extension methods that bind caption lookups to the shared GlossaryTerms instance, so callers
    /// pass only a culture and names. Each method forwards its arguments unchanged, and any rule
    /// about missing captions belongs to EntityExtensions.
    /// </summary>
    public static class DesktopEntityExtensions
    {
        /// <summary>
        /// Get the configured caption for a table.
        /// </summary>
        /// <param name="languageInfo">The <see cref="System.Globalization.CultureInfo"/> instance on which this method is being called.</param>
        /// <param name="tableName">The name of the database table.</param>
        /// <returns>The configured caption for the table, or the <paramref name="tableName"/> if no caption is configured.</returns>
        /// <remarks>
        /// This method faciltates the accessability of the Get Caption methods on EntityExtensions from the primary facade.  It is provided 
        /// for convenience so that callers do not need to be aware of the EntityExtensions class. 
        /// </remarks>
        public static string GetCaption(this System.Globalization.CultureInfo languageInfo, [NotNull] string tableName)
        {
            // The glossary is always GlossaryTerms.Instance, so changing the glossary affects
            // every caption returned here.
            return EntityExtensions.GetCaption(languageInfo, GlossaryTerms.Instance, tableName);
        }

        /// <summary>
        /// Get the configured plural caption for a table.
        /// </summary>
        /// <param name="languageInfo">The <see cref="System.Globalization.CultureInfo"/> instance on which this method is being called.</param>
        /// <param name="tableName">The name of the database table.</param>
        /// <returns>The configured caption for the table, or the <paramref name="tableName"/> if no caption is configured.</returns>
        /// <remarks>
        /// This method faciltates the accessability of the Get Caption methods on EntityExtensions from the primary facade.  It is provided 
        /// for convenience so that callers do not need to be aware of the EntityExtensions class. 
        /// </remarks>
        public static string GetPluralCaption(this System.Globalization.CultureInfo languageInfo, [NotNull] string tableName)
        {
            // Same forwarding as GetCaption, reading the plural form from the same shared
            // glossary.
            return EntityExtensions.GetPluralCaption(languageInfo, GlossaryTerms.Instance, tableName);
        }

        /// <summary>
        /// Get the configured caption for a column.
        /// </summary>
        /// <param name="languageInfo">The <see cref="System.Globalization.CultureInfo"/> instance on which this method is being called.</param>
        /// <param name="tableName">The name of the database table.</param>
        /// <param name="columnName">The name of the database column.</param>
        /// <returns>The configured caption for the column, or the <paramref name="columnName"/> if no caption is configured.</returns>
        /// <remarks>
        /// This method faciltates the accessability of the Get Caption methods on EntityExtensions from the primary facade.  It is provided 
        /// for convenience so that callers do not need to be aware of the EntityExtensions class. 
        /// </remarks>
        public static string GetCaption(this System.Globalization.CultureInfo languageInfo, [NotNull] string tableName, [NotNull] string columnName)
        {
            // The null DataRow is cast so the call resolves to the overload taking a row; no row
            // means no row-specific caption can apply.
            return EntityExtensions.GetCaption(languageInfo, GlossaryTerms.Instance, tableName, columnName, (DataRow)null);
        }

        /// <summary>
        /// Sets the captions on all Data Tables in a Data Set, and optionally on the columns for a given entity.
        /// </summary>
        /// <param name="languageInfo">The <see cref="System.Globalization.CultureInfo"/> instance on which this method is being called.</param>
        /// <param name="dataSet">The Data Set to set the captions on.</param>
        /// <param name="entity">The entity (if any) for which to set the caption overrides.</param>
        /// <remarks>
        /// This method faciltates the accessability of the Set Captions methods on EntityExtensions from the primary facade.  It is provided 
        /// for convenience so that callers do not need to be aware of the EntityExtensions class. 
        /// </remarks>
        public static void SetCaptions(this System.Globalization.CultureInfo languageInfo, [CanBeNull] DataSet dataSet, [NotNull] IEntity entity)
        {
            // The data set may be null per its annotation; the entity may not.
            EntityExtensions.SetCaptions(languageInfo, GlossaryTerms.Instance, dataSet, entity);
        }

        /// <summary>
        /// Sets the captions on a Data Table, and optionally on the columns for a given entity.
        /// </summary>
        /// <param name="languageInfo">The <see cref="System.Globalization.CultureInfo"/> instance on which this method is being called.</param>
        /// <param name="table">The Data Table to set the captions on.</param>
        /// <param name="entity">The entity (if any) for which to set the caption overrides.</param>
        /// <remarks>
        /// This method faciltates the accessability of the Set Captions methods on EntityExtensions from the primary facade.  It is provided 
        /// for convenience so that callers do not need to be aware of the EntityExtensions class.  There is no overload for setting the list
        /// caption overrides as a single table does not have these.
        /// </remarks>
        public static void SetCaptions(this System.Globalization.CultureInfo languageInfo, [CanBeNull] DataTable table, [NotNull] IEntity entity)
        {
            // Single-table form of the call above, using the same shared glossary.
            EntityExtensions.SetCaptions(languageInfo, GlossaryTerms.Instance, table, entity);
        }
    }
}
