using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Xml.Schema;

namespace TelveTro.Common.WebService
{
    [GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace="http://webservices.spcs.wsd.cs.thomson.com/")]
    public class resultCode {
        
        private bool resultField;
        
        private bool resultFieldSpecified;
        
        private int returnCodeField;
        
        private bool returnCodeFieldSpecified;
        
        private string returnDescriptionField;
        
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public bool result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool resultSpecified {
            get {
                return this.resultFieldSpecified;
            }
            set {
                this.resultFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public int returnCode {
            get {
                return this.returnCodeField;
            }
            set {
                this.returnCodeField = value;
            }
        }
        
        [XmlIgnoreAttribute()]
        public bool returnCodeSpecified {
            get {
                return this.returnCodeFieldSpecified;
            }
            set {
                this.returnCodeFieldSpecified = value;
            }
        }
        
        [XmlElementAttribute(Form=XmlSchemaForm.Unqualified)]
        public string returnDescription {
            get {
                return this.returnDescriptionField;
            }
            set {
                this.returnDescriptionField = value;
            }
        }
    }

    /// <summary>
    /// Class providing a wrapper for the DGraph3.Authenticate return class. This wrapper allows null values to be returned when values are not specified
    /// in the source XML.
    /// </summary>
    public class ResultCodeWrapper
    {
        private readonly resultCode _resultCode = new resultCode();

        // Wrap the DGraph3.Authenticate return class resultCode data members.
        public ResultCodeWrapper()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ResultCodeWrapper object using a DGraph3.Authenticate resultCode object.
        /// </summary>
        /// <param name="resultCode">The DGraph3.Authenticate resultCode object providing the data for this wrapper class.</param>
        public ResultCodeWrapper(resultCode resultCode)
        {
            _resultCode.result = resultCode.result;
            _resultCode.resultSpecified = resultCode.resultSpecified;
            _resultCode.returnCode = resultCode.returnCode;
            _resultCode.returnCodeSpecified = resultCode.returnCodeSpecified;
            _resultCode.returnDescription = resultCode.returnDescription;
        }

        public bool Result
        {
            get
            {
                if (!_resultCode.resultSpecified)
                {
                    return false;
                }
                else
                {
                    return _resultCode.result;
                }
            }
            set
            {
                _resultCode.result = value;
                _resultCode.resultSpecified = true;
            }
        }

        public ReturnCodeValue ReturnCode
        {
            get
            {
                if (!_resultCode.returnCodeSpecified)
                {
                    return ReturnCodeValue.Unknown;
                }
                else
                {
                    return (ReturnCodeValue) _resultCode.returnCode;
                }
            }
            set
            {
                if (value == ReturnCodeValue.Unknown)
                {
                    throw new ArgumentException("ReturnCode cannot be set to ReturnCodeValue.Unknown.");
                }

                _resultCode.returnCode = (int) value;
                _resultCode.returnCodeSpecified = true;
            }
        }

        public string ReturnDescription
        {
            get
            {
                return _resultCode.returnDescription;
            }
            set
            {
                _resultCode.returnDescription = value;
            }
        }

        public resultCode ResultCode
        {
            get
            {
                resultCode resultCode = new resultCode();
                resultCode.result = _resultCode.result;
                resultCode.resultSpecified = _resultCode.resultSpecified;
                resultCode.returnCode = _resultCode.returnCode;
                resultCode.returnCodeSpecified = _resultCode.returnCodeSpecified;
                resultCode.returnDescription = _resultCode.returnDescription;

                return resultCode;
            }
        }

        /// <summary>
        /// Valid return code values from the Authenticate.authenticate methods.
        /// </summary>
        public enum ReturnCodeValue
        {
            Unknown = -9999,
            // Transaction was successful
            SUCCESS = 0,
            // Server error
            SERVER_ERROR = 106,
            // Invalid username or password (default value)
            USER_NOT_EXISTS = 601
        }
    }
}
