using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace TelveTro.Common.Controls.SmartControls.Combo
{
    /// <summary>
    /// Designer for smart combo controls.
    /// </summary>
    public class SmartComboDesigner : ControlDesigner
    {
        private SmartComboBase combo;

        /// <summary>
        /// Initialize the class
        /// </summary>
        /// <param name="component"></param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // The designer is meant only for SmartComboBase. Any other component makes this cast
            // throw.
            combo = (SmartComboBase)component;
        }

        /// <summary>
        /// Gets the designer action verbs
        /// </summary>
        /// <value></value>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // A new collection is built on each read, so the designer offers the single verb
                // every time it asks.
                DesignerVerbCollection r = new DesignerVerbCollection();
                r.Add(new DesignerVerb("Default drop down list source.", new EventHandler(DefaultDDListSource)));
                return r;
            }
        }

        /// <summary>
        /// Defaults the DD list source.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void DefaultDDListSource(object sender, EventArgs e)
        {
            Enum oldValue = combo.DropDownManagerTable;
            // Uses the field bound to "Value" to pick the list. If nothing is bound, the current
            // table is returned unchanged.
            Enum newValue = combo.DetermineDefaultDDListType();
            PropertyDescriptor pd = TypeDescriptor.GetProperties(typeof(SmartComboBase))["DropDownManagerTable"];
            // The assignment is wrapped in the changing and changed notifications so the designer
            // records the edit for undo and serialisation. Setting the property without them could
            // go unsaved.
            RaiseComponentChanging(pd);
            combo.DropDownManagerTable = newValue;
            RaiseComponentChanged(pd, oldValue, newValue);
        }

    }
}
