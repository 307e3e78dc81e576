/*
 * Describes the Rate_Type table as a single shared EntityBase instance with a key and a
 * description column. It declares no relations of its own but names two child tables, Activity and
 * Engagement, that reference it through rate_type_KEY.
 */
#nullable disable
using System;
using System.Data;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
  [System.CLSCompliant(false)]
  public class RateTypeEntity : EntityBase
  {
    #region Constants

    public const String _TableName = "Rate_Type";

    #endregion

    #region Nested Types

    #region Singleton Implementation

    private static readonly RateTypeEntity _instance = new RateTypeEntity();

    public static RateTypeEntity Instance => _instance;

    private RateTypeEntity() { }

    #endregion

    #endregion

    #region IEntity Members

    public override String TableName => _TableName;
    public override String PrimaryKeyName => RateTypeKey;
    public override String ReadSource => _TableName;
    
    public override Boolean HasIdentifier => true;
    
    /// <summary>
    /// The Description column serves as the row identifier and is returned through its conversion
    /// to a column-name string.
    /// </summary>
    public override String IdentifierName => Description;
    
    /// <summary>
    /// A new collection is created on every access, and each entry pairs a child table with this
    /// table's rate_type_KEY.
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables
      => new RelatedTableEntryCollection(new[]
      {
        new RelatedTableEntry("Activity", RateTypeKey, _TableName, RateTypeKey),
        new RelatedTableEntry("Engagement", RateTypeKey, _TableName, RateTypeKey),
      });

    private static DataColumnDescriptorCollection _columnDescriptors;
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if(_columnDescriptors is null)
        {
          _columnDescriptors = new DataColumnDescriptorCollection(new[]
            {
              RateTypeKey,
              Description,
            });
        }
        return _columnDescriptors;
      }
    }

    /// <summary>
    /// Both overrides return false, so changes are not persisted and the auto-number setting is
    /// given explicitly instead of left null.
    /// </summary>
    public override Boolean PersistChanges => false;
    public override Boolean? PrimaryKeyAutoNumberOverride => false;
    #endregion

    #region Columns

    /// <summary>
    /// Both columns carry AllowExternalSet; the key defaults to DBNull and the description to an
    /// empty string.
    /// </summary>
    public static readonly DataColumnDescriptor RateTypeKey
      = new DataColumnDescriptor(
        "rate_type_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowExternalSet
      );

    /// <summary>
    /// Holds up to 250 characters, compared case-insensitively under the Latin1_General_CI_AS
    /// collation.
    /// </summary>
    public static readonly DataColumnDescriptor Description
      = new DataColumnDescriptor(
        "description",
        SqlDbType.NVarChar, 250, 0,
        String.Intern("Latin1_General_CI_AS"),
        "",
        DataColumnDescriptorOptions.AllowExternalSet
      );


    #endregion
  }
}
