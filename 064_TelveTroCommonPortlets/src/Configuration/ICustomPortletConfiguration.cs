/*
 * Defines the panel each custom portlet kind supplies for editing: it builds or loads a portlet
 * model and reports unsaved edits through HasChanges and IsDirtyChanged. It runs add, save and
 * undo steps that return success, and sizes its label from the caller's width.
 */
using System;
using System.Windows.Forms;

using TelveTro.Common.Portlets.Models;

namespace TelveTro.Common.Portlets.Configuration
{
    public interface ICustomPortletConfiguration
    {
        event EventHandler IsDirtyChanged;

        bool Enabled { get; set; }
        bool TabStop { get; set; }

        bool ReadOnly { get; set; }

        void PerformTranslation(int parentPreferredWidth);

        CustomPortletModel Create(string description, bool isPublic);

        void LoadCustomPortlet(CustomPortletModel customPortlet, Boolean displayDetail);

        bool HasChanges(Boolean isNew);

        void Clear(Boolean displayDetail);

        void ChangeDescription(string description);

        Boolean PerformAdd();

        Boolean PerformSave();

        Boolean PerformUndo();

        void DisplayWarning();

        bool IsDirtyAdditionalCheck();
    }
}
