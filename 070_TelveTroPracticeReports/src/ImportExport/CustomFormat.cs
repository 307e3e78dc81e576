using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace TelveTro.Practice.Reports.ImportExport
{
    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://TelveTro.Thomson.com/PracticeCS/CustomFormat")]
    [XmlRootAttribute(Namespace="http://TelveTro.Thomson.com/PracticeCS/CustomFormat", IsNullable=false)]
    public class CustomFormat
    {
        private string guidField;
        private string descriptionField;
        private string longDescriptionField;
        private CustomFormatFormatType formatTypeField;
        private CustomFormatCategory categoryField;
        private string layoutField;
        private string templateField;
        private string licenseGuidField;
        private CustomFormat[] subCustomFormatsField;

        public string Guid
        {
            get
            {
                return this.guidField;
            }
            set
            {
                this.guidField = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public string LongDescription
        {
            get
            {
                return this.longDescriptionField;
            }
            set
            {
                this.longDescriptionField = value;
            }
        }

        public CustomFormatFormatType FormatType
        {
            get
            {
                return this.formatTypeField;
            }
            set
            {
                this.formatTypeField = value;
            }
        }

        public CustomFormatCategory Category
        {
            get
            {
                return this.categoryField;
            }
            set
            {
                this.categoryField = value;
            }
        }

        public string Layout
        {
            get
            {
                return this.layoutField;
            }
            set
            {
                this.layoutField = value;
            }
        }

        public string Template
        {
            get
            {
                return this.templateField;
            }
            set
            {
                this.templateField = value;
            }
        }

        public string LicenseGuid
        {
            get
            {
                return this.licenseGuidField;
            }
            set
            {
                this.licenseGuidField = value;
            }
        }

        public CustomFormat[] SubCustomFormats
        {
            get
            {
                return this.subCustomFormatsField;
            }
            set
            {
                this.subCustomFormatsField = value;
            }
        }
    }
}
