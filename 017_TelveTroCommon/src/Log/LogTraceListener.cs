namespace TelveTro.Common.Log
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// LogTraceListener is derived from TraceListener. It is used to write trace output to multiple sinks
    /// Each sink must implement ILogWriter. 
    /// This class is used by the Logger Class and the SAKS tracing pop. It will not be used by 
    /// components.
    /// </summary>
    [ComVisible(false)]
    internal class LogTraceListener : TraceListener
    {
        #region Member Variables

        /// <summary>
        /// internal member which really keeps track of the trace level
        /// </summary>
        private TraceSwitch _switch;

        /// <summary>
        /// TraceListener instances should maintain their own copy of User and Db. 
        /// GetListener gets a reference to this instance and the User and DB use it to set up 
        /// the values.
        /// </summary>
        private string _user;

        /// <summary>
        /// TraceListener instances should maintain their own copy of User and Db. 
        /// GetListener gets a reference to this instance and the User and DB use it to set up 
        /// the values.
        /// </summary>
        private string _database;

        /// <summary>
        /// The list of ILogWriter sinks that are supported by this class.
        /// Logger will iterate through the collection looking at DiagnosticSwitch property
        /// to see if they want to recieve trace output. For sinks that want output it will 
        /// call its Write/WriteLine method accoring to what was called by the caller.
        /// </summary>
        private readonly ArrayList _sinks = new ArrayList();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes tracing and the general attributes of the class
        /// for example: Sink types, Sche file, Default attributes written to all tracing, etc.
        /// </summary>
        public LogTraceListener()
        {
            // Default level is Error, so Warning, Info and Verbose calls through Logger are
            // suppressed until RefreshSwitch raises it.
            _switch = new TraceSwitch("Default", "Default TraceSwitch");
            _switch.Level = TraceLevel.Error;
        }

        #endregion

        #region Properties

        public string User
        {
            get
            {
                // Never returns null, so sinks and prefix builders can use Length safely.
                if (_user == null)
                {
                    _user = string.Empty;
                }
                return _user;
            }
            set
            {
                // Null is stored as empty, and the value is pushed to every currently registered
                // sink; sinks added later do not receive it.
                _user = value ?? string.Empty;
                UpdateSinkProperty("User", _user);
            }
        }

        public string Database
        {
            get
            {
                if (_database == null)
                {
                    _database = string.Empty;
                }
                return _database;
            }
            set
            {
                _database = value ?? string.Empty;
                UpdateSinkProperty("Database", _database);
            }
        }

        /// <summary>
        /// Gets the underlying hashtable of extended properties
        /// </summary>
        public Hashtable ExtendedProperties
        {
            get
            {
                // Returns the first sink's table only; other sinks keep their own.
                foreach (object currentSink in _sinks)
                {
                    var sink = currentSink as ILogWriter;
                    if (sink != null)
                    {
                        return (sink.ExtendedProperties);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the extended property
        /// </summary>
        /// <param name="propertyName">the extended property name</param>
        /// <param name="propertyValue">the extended property value</param>
        public void SetExtendedProperty(string propertyName, string propertyValue)
        {
            UpdateSinkProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// Property for settin and getting trace level. Default value is TraceLevel.Error; 
        /// </summary>
        public TraceSwitch Switch
        {
            get { return _switch; }
            set { _switch = value; }
        }

        #endregion

        /// <summary>
        /// Used to attach sinks to this instance.
        /// </summary>
        /// <param name="sink">ILogWriter attached to trace listener</param>
        public void AddSink(ILogWriter sink)
        {
            // Sinks added later do not get User, Database or extended properties already set.
            _sinks.Add(sink);
        }

        /// <summary>
        /// Find the Textfile sink and returns it to the caller
        /// </summary>
        /// <returns>Returns the TextSink, or null of not found.</returns>
        public TextLogWriter GetTextSink()
        {
            TextLogWriter sink = null;
            foreach (Object item in _sinks)
            {
                sink = item as TextLogWriter;
                if (sink != null)
                {
                    break;
                }
            }
            return sink;
        }

        /// <summary>
        /// Find the Xml Sink and returns it to the caller
        /// </summary>
        /// <returns>Returns the XmlSink, or null of not found.</returns>
        public XmlLogWriter GetXmlSink()
        {
            XmlLogWriter sink = null;
            foreach (Object item in _sinks)
            {
                sink = item as XmlLogWriter;
                if (sink != null)
                {
                    break;
                }
            }
            return sink;
        }

        /// <summary>
        /// Interates through the collection of registered sinks to get to the concrete
        /// sinks and write output.
        /// </summary>
        /// <param name="thing">Type to be converted to string and written</param>
        /// <param name="appendNewLine">should terminating new line be added when writing</param>
        /// <param name="category">Message category</param>
        private void WriteToSinks(object thing, string category, bool appendNewLine)
        {
            // Only the six Logger category strings and the empty category from the uncategorised
            // overloads pass; anything else returns here.
            switch (category)
            {
                case "":
                case Logger.LogLevelError:
                case Logger.LogLevelDiagnostic:
                case Logger.LogLevelInformation:
                case Logger.LogLevelSystem:
                case Logger.LogLevelVerbose:
                case Logger.LogLevelWarning:
                    break;
                default:
                    return;
            }

            // A null object is written as an empty string.
            string message = thing as string ?? (thing == null ? string.Empty : thing.ToString());

            // The foreach casts each element to ILogWriter, so a non-writer in the list throws.
            foreach (ILogWriter sink in _sinks)
            {
                if (appendNewLine)
                {
                    if (category.Length > 0)
                    {
                        sink.WriteLine(message, category);
                    }
                    else
                    {
                        sink.WriteLine(message);
                    }
                }
                else
                {
                    if (category.Length > 0)
                    {
                        sink.Write(message, category);
                    }
                    else
                    {
                        sink.Write(message);
                    }
                }
            }
        }

        /// <summary>
        /// updates the property of a sink
        /// </summary>
        /// <param name="property">Property to check for existance</param>
        /// <param name="propertyValue">value to set</param>
        private void UpdateSinkProperty(string property, string propertyValue)
        {
            foreach (Object item in _sinks)
            {
                ILogWriter sink = item as ILogWriter;
                if (sink != null)
                {
                    if (property == "User")
                    {
                        sink.User = propertyValue;
                    }
                    else if (property == "Database")
                    {
                        sink.Database = propertyValue;
                    }
                    else
                    {
                        // Assumes every sink's ExtendedProperties table is non-null.
                        sink.ExtendedProperties[property] = propertyValue;
                    }
                }
            }
        }

        public void RemoveExtendedProperty(string property)
        {
            foreach (Object item in _sinks)
            {
                var sink = item as ILogWriter;
                if (sink != null && sink.ExtendedProperties.Contains(property))
                {
                    sink.ExtendedProperties.Remove(property);
                }
            }
        }

        #region Overrides of TraceListener

        /// <summary>
        /// Write the object to the sink dependent on the trace level
        /// </summary>
        /// <param name="thing">the object to write to the sink</param>
        public override void Write(object thing)
        {
            // Uncategorised writes are gated by the switch, whereas categorised overloads below
            // write regardless of level.
            if (!_switch.TraceWarning)
            {
                return;
            }

            WriteToSinks(thing, string.Empty, false);
        }

        /// <summary>
        /// Write the string to the sink dependent on the trace level
        /// </summary>
        /// <param name="message">the string to write to the sink</param>
        public override void Write(string message)
        {
            if (!_switch.TraceWarning)
            {
                return;
            }
            WriteToSinks(message, string.Empty, false);
        }

        /// <summary>
        /// Write the object to the sink dependent on the trace level with a terminating new line
        /// </summary>
        /// <param name="thing">the object to write to the sink</param>
        public override void WriteLine(object thing)
        {
            if (!_switch.TraceWarning)
            {
                return;
            }
            // Passes false for appendNewLine, unlike the string overload.
            WriteToSinks(thing, string.Empty, false);
        }

        /// <summary>
        /// Write the string to the sink dependent on the trace level with a terminating new line
        /// </summary>
        /// <param name="message">the string to write to the sink</param>
        public override void WriteLine(string message)
        {
            if (!_switch.TraceWarning)
            {
                return;
            }
            WriteToSinks(message, string.Empty, true);
        }

        /// <summary>
        /// Write the object to the sink dependent on the trace level
        /// Category must be defined as part of the distributed logging architecture as a valid category
        /// using Category Constructor.
        /// </summary>
        /// <param name="thing">the object to tbe written to the logger</param>
        /// <param name="category">the message category</param>
        public override void Write(object thing, string category)
        {
            WriteToSinks(thing, category, false);
        }

        /// <summary>
        /// Write the string to the sink dependent on the trace level
        /// Category must be defined as part of the distributed logging architecture as a valid category
        /// using Category Constructor.
        /// </summary>
        /// <param name="message">the string to written to the logger</param>
        /// <param name="category">the message category</param>
        public override void Write(string message, string category)
        {
            WriteToSinks(message, category, false);
        }

        /// <summary>
        /// Write the object to the sink dependent on the trace level
        /// Category must be defined as part of the distributed logging architecture as a valid category
        /// using Category Constructor. Line is terminated.
        /// </summary>
        /// <param name="thing">the object to write to the logger</param>
        /// <param name="category">the message category</param>
        public override void WriteLine(object thing, string category)
        {
            WriteToSinks(thing, category, true);
        }

        /// <summary>
        /// Write the object to the sink dependent on the trace level
        /// Category must be defined as part of the distributed logging architecture as a valid category
        /// using Category Constructor. Line is terminated.
        /// </summary>
        /// <param name="message">the string to be written to the logger</param>
        /// <param name="category">the message category</param>
        public override void WriteLine(string message, string category)
        {
            WriteToSinks(message, category, true);
        }

        #endregion
    }
}
