using System;
using TelveTro.Common.Controls;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Xml;
using System.Globalization;
using System.Reflection;
using System.Text;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard
{
	/// <summary>  Base screen for dashboards.  It restores its serialized layout when loaded
	///  and serializes its layout when closing. </summary>
	public class DashboardScreenBaseCore : ApplicationScreenBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container
			components = null;

		private bool _disposed;

		/// <summary>
		/// Creates an instance of the screen control.
		/// </summary>
		protected DashboardScreenBaseCore()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "DashboardScreenBaseCore";
		}

		/// <summary>
		/// Called when the screen is loaded.  The core version restores the serialized screen layout.
		/// </summary>
		/// <param name="e">The event data.</param>
		/// <see cref="OnClosing"/>
		protected override void OnLoad(EventArgs e)
		{
			// The base load runs first. In design mode no layout is read or applied.
			base.OnLoad(e);

			// do not serialize if we are design mode
			if (DesignMode)
				return;

			// get the layout for this instance
			string layoutXml = ReadSerializedLayout();

			// If we do not have a serialized layout. Grab
			// the defaults from our resource file
			if (layoutXml == null)
			{
				// With the base DefaultLayoutAssembly and DefaultLayoutFile, this getter throws
				// instead of returning null. A screen without a saved layout must override one of
				// them.
				layoutXml = DefaultLayout;

				if (layoutXml == null)
					return;
			}

			// create the data set for the layout
			DataSet layoutSettings = CreateLayoutDataSet(layoutXml);

			// A null here means the XML could not be parsed and was logged. The screen keeps its
			// designer layout.
			if (layoutSettings == null)
				return;


			// Either the saved or the default layout is applied, never both. The result of
			// Deserialize is ignored.
			Deserialize(layoutSettings);
		}

		/// <summary>
		/// Called when the screen is closing.  The default implementation serializes the screen layout and calls the <see cref="WriteSerializedLayout"/> method.
		/// </summary>
		/// <param name="e">The event data.</param>
		/// <see cref="OnLoad"/>
		protected override void OnClosing(CancelEventArgs e)
		{
			// get the layout 
			DataSet layoutSettings = new DataSet();
			// The invariant locale keeps the written XML independent of the user's culture and
			// matches the locale used when reading it back.
			layoutSettings.Locale = CultureInfo.InvariantCulture;

			// The layout is written before base.OnClosing, whatever e.Cancel ends up holding, and
			// even if Serialize returns false.
			Serialize(layoutSettings);

			// serialize it out
			WriteSerializedLayout(ConvertToString(layoutSettings));

			base.OnClosing(e);
		}

		protected override void OnShowScreen()
		{
			base.OnShowScreen();
			// Data is refreshed each time the screen is shown, not just on first load.
			RefreshData();
		}

		/// <summary>
		///  Disposes this instance.  Called by the runtime when the screen is no longer needed.
        ///  Subclasses should override this to perform further cleanup when a screen is closing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Repeated Dispose calls return at once.
			if (_disposed)
				return;

			try
			{
				// IsDisposing stays true while components and the base are torn down, so code
				// reached from there can tell. The finally block clears it and marks the instance
				// disposed even if the base throws.
				IsDisposing = true;

				if(disposing)
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose(disposing);
			}
			finally
			{
				IsDisposing = false;
				_disposed = true;
			}
		}

		public bool IsDisposing { get; private set; }

		/// <summary>
		/// Returns null or sets and ignores.
		/// </summary>
		public virtual ContextMenu DashboardContextMenu
		{
			// The base returns no menu and ignores any value set.
			get { return null;}
			set { }
		}

		/// <summary>
		///  Used to obtain the key under which this screen's state is saved and restored.  The default implementation returns the name of this screen.
		/// </summary>
		[NotNull]
		internal virtual string SettingsKey { get { return Name;} }
			
		/// <summary>
		///  Specifies the default assembly containing the default resource file.  Subclasses must override this method
		///  if this implementation is used or override DefaultLayout to return the default xml.
		/// </summary>
		/// <seealso cref="DefaultLayout"/>
		/// <seealso cref="DefaultLayoutFile"/>
		protected virtual string DefaultLayoutAssembly { get { return null; } }

		/// <summary>
		///  Specifies the default xml file containing the default resource file.  Subclasses must override this method
		///  if it is serializing the screen, otherwise restoration happens by default.
		/// </summary>
		/// <seealso cref="DefaultLayout"/>
		/// <seealso cref="DefaultLayoutAssembly"/>
		/// <seealso cref="OnClosing"/>
		/// <seealso cref="OnLoad"/>
		protected virtual string DefaultLayoutFile { get { throw new NotImplementedException("This must be overridden in the derived class."); } }

		/// <summary>
		/// Returns the log category for the specific instance of this object.
		/// </summary>
		protected virtual string LogCategory { get { return "Common.Dashboard.DashboardScreenBase.LogCategory not yet overriden."; } }

		/// <summary>
		/// Stubbed method to place customization information in the dataset.  The dataset is then passed to <see cref="WriteSerializedLayout"/> in string form.
		/// </summary>
		/// <param name="dataSet">The dataset to place customization information in.</param>
		/// <returns>
		///  <para>The default implementation always returns true.</para>
		/// </returns>
		/// <see cref="Serialize"/>
		/// <see cref="WriteSerializedLayout"/>
		/// <see cref="ReadSerializedLayout"/>
		/// <see cref="OnClosing"/>
		/// <see cref="OnLoad"/>
		protected virtual bool Serialize(DataSet dataSet)
		{
			return true;
		}

		/// <summary>
		/// Converts the dataset to a string for serialization.  This is not(cannot) be overriden.  <see cref="Serialize"/> works on the dataset.  <see cref="WriteSerializedLayout"/> works on the string.  <see cref="ReadSerializedLayout"/> obtains the raw string.
		/// </summary>
		/// <param name="layoutSettings">The layout whose schema and data (if data exists) is to be converted to a string.</param>
		/// <returns>The Xml schema and data in string form.</returns>
		/// <remarks>
		/// <see cref="Serialize"/> is called prior to this method.
		/// </remarks>
		/// <see cref="Serialize"/>
		/// <see cref="WriteSerializedLayout"/>
		/// <see cref="ReadSerializedLayout"/>
		/// <see cref="OnClosing"/>
		/// <see cref="OnLoad"/>
		protected static string ConvertToString(DataSet layoutSettings)
		{
			StringBuilder sb = new StringBuilder();
			StringWriter strWrite = new StringWriter(sb, CultureInfo.InvariantCulture);
			// The schema is written inline because CreateLayoutDataSet reads with ReadSchema and
			// needs it to rebuild the tables.
			layoutSettings.WriteXml(strWrite, XmlWriteMode.WriteSchema);
			strWrite.Close();

			// A closed StringWriter still answers ToString with the builder's text.
			return strWrite.ToString();
		}

		/// <summary>
		///  Writes out the xml that represents screen customizations.  Subclasses would implement this to place customization information in place so long as they ignore customizations in <see cref="ReadSerializedLayout"/>.
		/// </summary>
		/// <seealso cref="Serialize"/>
		/// <seealso cref="ReadSerializedLayout"/>
		/// <seealso cref="OnClosing"/>
		/// <seealso cref="OnLoad"/>
		/// <param name="xml"></param>
		/// <returns>Always returns true.</returns>
		protected virtual bool WriteSerializedLayout(string xml)
		{
			return true;
		}

		/// <summary> This default implementation does nothing and returns true.  Subclasses
		///  restore their layout from the dataset.</summary>
		///  <remarks>  This is called after the default resource file is loaded and after the user defined layout (if available) is loaded (if a user defined layout exists)..
		///  </remarks>
		/// <param name="dataSet">The customized layout or the default layout. </param>
		/// <returns>Always returns true.</returns>
		/// <see cref="OnClosing">OnClosing</see>
		/// <see cref="OnLoad">OnLoad</see>
		/// <see cref="WriteSerializedLayout"/>
		/// <see cref="ReadSerializedLayout"/>
		/// <see cref="Serialize"/>
		protected virtual bool Deserialize(DataSet dataSet)
		{
			return true;
		}
		
		/// <summary>
		/// Retrieves the default resource file.  Subclasses must override this to implement their default resource file.
		/// </summary>
		protected virtual string DefaultLayout
		{
			get
			{
				// Assembly.Load throws on a null name, so DefaultLayoutAssembly must be overridden
				// before this getter is reached.
				Assembly assem = Assembly.Load(DefaultLayoutAssembly);

				if (assem == null)
				{
					Logger.Info("UI: Could not load assembly containing default layout [" + DefaultLayoutAssembly + "]");
					return null;
				}

				// The resource is looked up by its full manifest name, matched case-sensitively.
				Stream defaultStream = assem.GetManifestResourceStream(DefaultLayoutFile);

				if (defaultStream == null)
				{
					Logger.Info("UI: Could load default layout [" + DefaultLayoutFile + "] from [" + DefaultLayoutAssembly + "]");
					return null;
				}

				DataSet defaultLayout = new DataSet();
				defaultLayout.Locale = CultureInfo.InvariantCulture;

				try
				{
					// Reading into a DataSet and writing it out again gives the default the same
					// schema-plus-data form that saved layouts have. Only XmlException is caught;
					// other read errors propagate.
					defaultLayout.ReadXml(defaultStream, XmlReadMode.ReadSchema);
				}
				catch (XmlException ex)
				{
					Logger.Info("UI: Could load default layout [" + DefaultLayoutFile + "] from [" + DefaultLayoutAssembly + "]");
					Logger.Error(ex);
					return null;
				}

				return ConvertToString(defaultLayout);
			}
		}

		/// <summary>
		///  This method reads the customizations provided by <see cref="WriteSerializedLayout"/> and <see cref="Serialize"/>.  If your subclass does not override <see cref="Serialize"/> and <see cref="WriteSerializedLayout"/> , your subclass should not override this method.
		///  </summary>
		/// <seealso cref="Serialize"/>
		/// <seealso cref="WriteSerializedLayout"/>
		/// <seealso cref="OnClosing"/>
		/// <seealso cref="OnLoad"/>
		protected virtual string ReadSerializedLayout()
		{
			// The base returns null, so OnLoad always falls back to DefaultLayout.
			return null;
		}

		/// <summary>
		/// Converts the string to a Dataset in preparation for deserialization into this instance.
		/// </summary>
		/// <param name="layoutXml">The string representation of either the screen customization or default layout for this screen.</param>
		/// <seealso cref="Serialize"/>
		/// <seealso cref="WriteSerializedLayout"/>
		/// <seealso cref="ReadSerializedLayout"/>
		/// <seealso cref="OnClosing"/>
		/// <seealso cref="OnLoad"/>
		/// <returns>The <see cref="DataSet"/> or <c>null</c>.  A return of <c>null</c> indicates that the <see cref="DataSet"/> could not be generated.</returns>
		protected DataSet CreateLayoutDataSet(string layoutXml)
		{
			DataSet layoutSettings = new DataSet();
			layoutSettings.Locale = CultureInfo.InvariantCulture;

			using (StringReader strRead = new StringReader(layoutXml))
			{
				try
				{
					layoutSettings.ReadXml(strRead, XmlReadMode.ReadSchema);
				}
				catch (XmlException xe)
				{
					// LogCategory is prepended with no separator.
					Logger.Info(LogCategory + xe.Message);
					return null;
				}
			}

			return layoutSettings;
		}
	}
}
