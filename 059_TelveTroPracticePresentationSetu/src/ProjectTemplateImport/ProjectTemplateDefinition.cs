using System.ComponentModel;
using TelveTro.Common;
using Glossary = TelveTro.Common.Glossary;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    /// <summary>
    /// Defines a project template definition used as part of the import operation.
    /// </summary>
    public class ProjectTemplateDefinition : IDataErrorInfo
    {
        /// <summary>
        /// Whether the item is selected.
        /// </summary>
        public bool Selected {
            get { return _selected; }
            set { _selected = value; }
        }
        
        /// <summary>
        /// Key
        /// </summary>
        public int Key {
            get { return _key; }
            set { _key = value; }
        }
        
        /// <summary>
        /// Id.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        
        /// <summary>
        /// Description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        
        /// <summary>
        /// Recurs. e.g. Monthly
        /// </summary>
        public string Recurs
        {
            get { return _recurrs; }
            set { _recurrs = value; }
        }

        /// <summary>
        /// Recurrence Details.
        /// </summary>
        /// <example>January, February, ..</example>
        public string RecurrenceDetails
        {
            get { return _recurrenceDetails; }
            set { _recurrenceDetails = value; }
        }

        /// <summary>
        /// Whether the item has been imported.
        /// </summary>
        public bool Imported
        {
            get { return _imported; }
            set { _imported = value; }
        }

        /// <summary>
        /// Validate data.
        /// </summary>
        /// <returns>True if valid</returns>
        public bool Validate(ImportValidator validator)
        {
            // Errors are cleared first, so a row that now passes shows no stale error.
            ClearErrors();
            
            // The only check is whether the definition's id already exists as a template.
            if(! validator.CheckProjectTemplateIdDoesNotExist(this))
            {
                var templateName = Glossary.GlossaryTerms.Instance.GetGlossaryTerm(Glossary.CustomTerm.ProjectTemplate).Singular;
                // The message uses the practice's glossary term for project template, then the
                // definition id.
                _error = StringFormatter.Format(SetupStrings.ProjectTemplateDefinition_TemplateExistsError, 
                                                      templateName, _id);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clear any previous errors.
        /// </summary>
        public void ClearErrors()
        {
            _error = string.Empty;
        }
        
        #region IDataErrorInfo Member
        
        string IDataErrorInfo.Error
        {
            // The error is exposed only for the whole row; per-column errors are always empty, so
            // a grid can show the error on the row alone.
            get { return _error; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get { return string.Empty; }
        }
        
        #endregion
        
        #region Member Data
        
        private bool _selected;
        private int _key;
        
        /// <summary>
        /// Text fields start as empty strings, so display and formatting never see null unless a
        /// caller assigns it.
        /// </summary>
        private string _id = string.Empty;
        private string _description = string.Empty;
        private string _recurrs = string.Empty;
        private string _recurrenceDetails = string.Empty;
        private bool _imported;

        private string _error = string.Empty;

        #endregion
    }
}
