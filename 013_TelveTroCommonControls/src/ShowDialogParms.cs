/*
 * Holds the parameters for showing a dialog: parent work item and control, behavior flags, an
 * on-the-fly context, and a type plus constructor arguments. CreateInstance uses those to build an
 * instance by reflection.
 */
using System.Reflection;
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.SmartControls.Combo;

using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls
{
    public class ShowDialogParms
    {
        public WorkItem ParentWorkItem { get; set; }

        public Control ParentControl { get; set; }

        public bool AllowActiveWorkItemToDeactivated { get; set; }

        public OnTheFlyContext AofContext { get; set; }

        public Type TypeToCreate { get; set;}

        public object[] ConstructorParameters { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="TypeToCreate"/> using the first public constructor
        /// whose parameter count matches <see cref="ConstructorParameters"/>.
        /// </summary>
        public object CreateInstance()
        {
            foreach (ConstructorInfo i in TypeToCreate.GetConstructors())
            {
                ParameterInfo[] paramInfos = i.GetParameters();
                // Null arguments select a parameterless constructor. Otherwise only the parameter
                // count is compared, not the types, so the first public constructor of matching
                // arity is invoked, and Invoke fails if the argument types do not fit it.
                if (ConstructorParameters == null ? paramInfos.Length == 0 : paramInfos.Length == ConstructorParameters.Length)
                {
                    return i.Invoke(ConstructorParameters);
                }
            }
            // Reached when no public constructor has the required number of parameters.
            throw new InvalidOperationException("Failed to create instance");
        }

        public bool Resizable { get; set; }

        public bool SaveDataIndependentOfParent { get; set; }
    }
}
