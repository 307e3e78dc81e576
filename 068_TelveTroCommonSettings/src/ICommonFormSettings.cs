/*
 * Contract to save a form's state under a property name and restore it onto a form.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Settings
{
    public interface ICommonFormSettings
    {
        void Save(string propertyName, Form form);

        void Restore(Form form);
    }
}
