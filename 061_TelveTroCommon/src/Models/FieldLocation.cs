/*
 * Names where a field is located: the data source or locally.
 */
namespace TelveTro.Common.Models
{
    public enum FieldLocation
    {
        /// <summary>
        /// Set to zero, so a default FieldLocation value is DataSource.
        /// </summary>
        DataSource = 0,
        Local
    }
}
