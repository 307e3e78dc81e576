/*
 * Configures a search text box for staff levels with key, id and description columns, showing the
 * description in the text box. A single setup privilege governs add, edit and delete together, and
 * it is read only when a current authorization exists. The on-the-fly delegate is captured only if
 * the static delegate is set when the control is constructed. Translation rebuilds the columns so
 * their resource labels follow the current culture.
 */
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Controls.Grid
{
  [Designer(typeof(SearchUltraTextBoxDesigner))]
  public class StaffLevelSearchTextBox : SearchUltraTextEditor
  {
    #region Privates
    /// <summary>
    /// Backing store for the static CreateOnTheFlyScreenDelegate, shared by every instance.
    /// </summary>
    [CanBeNull] private static CreateScreenDelegate _createOnTheFlyScreenDelegate;


    #endregion Privates
    #region Constructors

    public StaffLevelSearchTextBox()
    {
      InitializerInformation = new DropDownSearchFilterIntializer
      {
        Entity = StaffLevelEntity.Instance
      };

      BuildColumnDescriptors();

      SearchTextParent.AutoCompleter = new StaffLevelAutoCompleter();
      SearchTextParent.TableName = "Staff_Level";
      SearchTextParent.ChildKeyMember = StaffLevelEntity.StaffLevelKey;
      SearchTextParent.ChildDescriptionMember = StaffLevelEntity.Description;
      SearchTextParent.UseDescriptionForDisplayMember = true;
      OnTheFlyStrings = new StaffLevelOnTheFlyStrings();
      // ** required: default on-th-fly
      CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : (obj) => CreateOnTheFlyScreenDelegate(this);
      DefaultMaxLength = StaffLevelEntity.Description.Precision;

      var t = ServiceManager.TryGetCurrentAuthorization;
      if (t != null)
      {
        // Edit and delete copy the add right, so holding CSP_Setup_Groupings enables all three and
        // lacking it disables all three.
        AllowAdd = t.Privileges.HasRole(Privileges.CSP_Setup_Groupings);
        AllowEdit = AllowAdd;
        AllowDelete = AllowAdd;
      }
      FinishConstructorInitialization();
    }

    /// <summary>
    /// Clears the columns before adding them so repeated calls replace them. Labels are read from
    /// ControlStrings when this runs, and the id column uses normal sorting.
    /// </summary>
    private void BuildColumnDescriptors()
    {
      InitializerInformation.Columns.Clear();
      InitializerInformation.Columns.AddRange(new[]
      {
        new GridColumnDescriptor(StaffLevelEntity.StaffLevelKey) {IsKeyValue = true},
        new GridColumnDescriptor(StaffLevelEntity.StaffLevelId)
        {
          Label = ControlStrings.StaffLevelSearchTextBox_IDColumnHeader,
          SortOption = GridColumnSortOption.Normal
        },
        new GridColumnDescriptor(StaffLevelEntity.Description)
        {
          Label = ControlStrings.StaffLevelSearchTextBox_DescriptionColumnHeader,
          Width = 2
        }
      });
    }

    #endregion Constructors

    #region Implementation of ITranslate

    public override void PerformTranslation()
    {
      BuildColumnDescriptors();
      base.PerformTranslation();
    }

    #endregion

    /// <summary>
    /// Gets and sets the CreateOnTheFlyScreenDelegate.
    /// </summary>
    [NotNull]
    public static CreateScreenDelegate CreateOnTheFlyScreenDelegate
    {
      get { return _createOnTheFlyScreenDelegate; }
      set { _createOnTheFlyScreenDelegate = (value); }
    }
  }
}
