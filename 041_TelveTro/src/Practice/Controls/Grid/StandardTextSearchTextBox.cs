/*
 * Configures a drop-down search editor for standard text entries, keyed by the standard text key
 * and showing ID and long description columns. The constructor sets the entity, columns,
 * auto-completer and on-the-fly strings and ends with FinishConstructorInitialization. It grants
 * add, edit and delete unconditionally instead of consulting privileges, and applies no system
 * filter.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.Common.Model;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Controls.Grid
{
    public class StandardTextSearchTextBox : SearchUltraTextEditor
    {
        public StandardTextSearchTextBox()
        {
            InitializerInformation = new DropDownSearchFilterIntializer
            {
                Entity = StandardTextEntity.Instance,
            };

            BuildColumnDescriptors();

            SearchTextParent.AutoCompleter = new StandardTextAutoCompleter();
            SearchTextParent.TableName = "Standard_Text";
            // Member names come from the entity's column descriptors converted to strings rather
            // than from literals; no description member is set here.
            SearchTextParent.ChildKeyMember = (string)StandardTextEntity.StandardTextKey;
            SearchTextParent.ChildIdMember = (string)StandardTextEntity.StandardTextId;
            OnTheFlyStrings = new StandardTextOnTheFlyStrings();

            // Decided once per instance, so a static delegate assigned after construction is not
            // picked up by this box.
            if (CreateOnTheFlyScreenDelegate == null)
            {
                CreateScreenDelegate = null;
            }
            else
            {
                CreateScreenDelegate = (args) => CreateOnTheFlyScreenDelegate(this);
            }
            DefaultMaxLength = StandardTextEntity.LongDescription.Precision;
            
            AllowAdd = true;
            AllowEdit = true;
            AllowDelete = true;
            FinishConstructorInitialization();
        }

        public override void PerformTranslation()
        {
            // Column labels here are plain strings read once when the descriptors are built, so
            // rebuilding is what refreshes them before the base translation runs.
            BuildColumnDescriptors();
            base.PerformTranslation();
        }

        private void BuildColumnDescriptors()
        {
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new List<GridColumnDescriptor>
            {
                new GridColumnDescriptor(StandardTextEntity.StandardTextKey)
                {
                    // The key column is the returned value. The ID column takes one proportional
                    // share of width and the description two, with the description sorted in
                    // natural order.
                    IsKeyValue = true
                },
                new GridColumnDescriptor(StandardTextEntity.StandardTextId) 
                { 
                    Label=ControlStrings.StandardTextSearchTextBox_IDColumnHeader,
                    Width = 1,
                    Proportional = GridColumnWidthOption.Proportional
                },
                new GridColumnDescriptor(StandardTextEntity.LongDescription) 
                { 
                    Label=ControlStrings.StandardTextSearchTextBox_DescriptionColumnHeader,
                    Width = 2,
                    SortOption = GridColumnSortOption.NaturalOrder
                }
            });
        }

        private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate = null;
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
        {
            get
            {
                return _createOnTheFlyScreenDelegate;
            }
            set
            {
                _createOnTheFlyScreenDelegate = value;
            }
        }
    }
}
