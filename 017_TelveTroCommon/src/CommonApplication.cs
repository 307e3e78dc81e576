/*
 * Exposes application metadata and a message-box action by reaching System.Windows.Forms through
 * reflection, so callers need no compile-time reference to it. The Forms assembly and its
 * Application type are resolved once and cached. Each public property reads the matching static
 * Application property on first access and caches it, and its setter can override the cached
 * value. All public getters and setters share one lock object, and assigning null makes the next
 * read fetch the value from Forms again.
 */
using System;
using System.Reflection;

namespace TelveTro.Common
{
    public class CommonApplication
    {
        private const string _formsAssemblyName = "System.Windows.Forms, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        private static Assembly _formsAssembly;

        private static Assembly FormsAssembly
        {
            get
            {
                // A copy that is already loaded is found by its simple name; the fixed full name
                // is loaded only if no such copy exists.
                if (_formsAssembly == null)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.GetName().Name == "System.Windows.Forms")
                        {
                            _formsAssembly = assembly;
                            break;
                        }
                    }

                    if (_formsAssembly == null)
                    {
                        _formsAssembly = Assembly.Load(new AssemblyName(_formsAssemblyName));
                    }
                }

                return _formsAssembly;
            }
        }

        private static Type _applicationType;
        private static Type ApplicationType
        {
            get
            {
                if (_applicationType == null)
                {
                    _applicationType = FormsAssembly.GetType("System.Windows.Forms.Application");
                }
                return _applicationType;
            }
        }

        /// <summary>
        /// Looks up a public static property by name on Application and reads it with a null
        /// target; the result is cast to T, so a wrong T throws InvalidCastException.
        /// </summary>
        private static T GetStaticApplicationProperty<T>(string name)
        {
            return (T)ApplicationType.GetProperty(name).GetValue(null, null);
        }

        /// <summary>
        /// One lock guards all five cached members, so a slow first reflective read in one getter
        /// blocks the others until it finishes.
        /// </summary>
        private static readonly object _syncObject = new object();
        private static string _startupPath;
        public static string StartupPath
        {
            get
            {
                lock (_syncObject)
                {
                    if (_startupPath == null)
                    {
                        _startupPath = GetStaticApplicationProperty<string>("StartupPath");
                    }
                    return _startupPath;
                }
            }
            set 
            { 
                lock (_syncObject)
                {
                    _startupPath = value; 
                }
            }
        }

        private static string _productName;
        public static string ProductName
        {
            get
            {
                lock (_syncObject)
                {
                    if (_productName == null)
                    {
                        _productName = GetStaticApplicationProperty<string>("ProductName");
                    }
                    return _productName;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    _productName = value;
                }
            }
        }

        private static string _companyName;
        public static string CompanyName
        {
            get
            {
                lock (_syncObject)
                {
                    if (_companyName == null)
                    {
                        _companyName = GetStaticApplicationProperty<string>("CompanyName");
                    }
                    return _companyName;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    _companyName = value;
                }
            }
        }

        private static string _productVersion;
        public static string ProductVersion
        {
            get
            {
                lock (_syncObject)
                {
                    if (_productVersion == null)
                    {
                        _productVersion = GetStaticApplicationProperty<string>("ProductVersion");
                    }
                    return _productVersion;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    _productVersion = value;
                }
            }
        }

        private static Action<string> _showMessageBox;
        public static Action<string> ShowMessageBox
        {
            get
            {
                lock (_syncObject)
                {
                    if (_showMessageBox == null)
                    {
                        Type messageBoxButtonsType = FormsAssembly.GetType("System.Windows.Forms.MessageBoxButtons");
                        Type messageBoxIconType = FormsAssembly.GetType("System.Windows.Forms.MessageBoxIcon");
                        // FieldInfo.GetValue ignores its object argument for static fields such as
                        // enum members, so passing the assembly here returns MessageBoxButtons.OK
                        // and MessageBoxIcon.Information.
                        var okButton = messageBoxButtonsType.GetField("OK").GetValue(FormsAssembly);
                        var infoIcon = messageBoxIconType.GetField("Information").GetValue(FormsAssembly);
                        // Selects the MessageBox.Show overload that takes text, caption, buttons
                        // and icon.
                        var show = FormsAssembly.GetType("System.Windows.Forms.MessageBox").GetMethod("Show", new[] { typeof(string), typeof(string), messageBoxButtonsType, messageBoxIconType });
                        // The caption is read through ProductName on every call, so a later change
                        // to ProductName appears in messages shown afterwards.
                        _showMessageBox = message => show.Invoke(null, new[] { message, ProductName, okButton, infoIcon });
                    }
                    return _showMessageBox;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    // A custom action set here is returned by all later reads; setting null makes
                    // the next read rebuild the Forms-based action.
                    _showMessageBox = value;
                }
            }
        }
    }
}
