/*
 * Tab control that recolours its TabPage descendants depending on whether an application theme is
 * active. It does this when the theme changes, when a control is added and at EndInit. Both
 * constructors subscribe to the static ThemeChanged event, and Dispose unsubscribes from it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
	public class ThemedTabControl : TabControl, ISupportInitialize
	{
		#region Member Variables

		private System.ComponentModel.Container components = null;
		private bool _disposed = false;

		#endregion

		#region Constructor

		public ThemedTabControl(System.ComponentModel.IContainer container)
		{
			// Registers with the designer container so the control is disposed along with that
			// container.
			container.Add(this);
			InitializeComponent();
			Infragistics.Win.XPThemes.ThemeChanged += new System.EventHandler( XPThemes_ThemeChanged );
		}

		public ThemedTabControl()
		{
			InitializeComponent();
			Infragistics.Win.XPThemes.ThemeChanged += new System.EventHandler( XPThemes_ThemeChanged );
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			lock(this)
			{
				// The flag, checked under the lock, makes any second Dispose call return at once.
				if (_disposed) return;
				try
				{
					if( disposing )
					{
						if (components != null)
						{
							components.Dispose();
						}

						//Unsubscribe from theme change event
						Infragistics.Win.XPThemes.ThemeChanged -= new System.EventHandler( XPThemes_ThemeChanged );
					}
				}
				finally
				{
					base.Dispose (disposing);
					_disposed = true;
				}
			}
		}

		#region Initialization

		private void InitializeComponent()
		{
		}

		private void XPThemes_ThemeChanged(object sender, System.EventArgs e)
		{
			RethemeControls();
		}

        protected override void OnControlAdded(ControlEventArgs e)
        {
            RethemeControls( e.Control, Infragistics.Win.XPThemes.IsAppThemeActive );

            base.OnControlAdded(e);
        }

        #endregion

        protected void RethemeControls()
		{
			RethemeControls( this, Infragistics.Win.XPThemes.IsAppThemeActive );
		}

		/// <summary>
		/// Recurses only into children that themselves have children. A TabPage with no child
		/// controls is recoloured only when it is passed in directly, as OnControlAdded does.
		/// </summary>
		protected void RethemeControls( Control control, bool themesEnabled )
		{
			// DrawMode is reset and the control invalidated on every call, including each
			// recursive one.
			DrawMode = TabDrawMode.Normal;

			Invalidate();

			if( control is TabPage )
			{
				if ( themesEnabled )
				{
					//Color from XP Theme
					control.BackColor = Color.FromKnownColor( KnownColor.ControlLightLight );
				}
				else
				{
					//Color not from XP Theme
					control.BackColor = Color.FromKnownColor( KnownColor.Control );
				}
			}

			if ( control.HasChildren )
			{
				foreach( Control child in control.Controls )
				{
					if ( child.HasChildren )
					{
						RethemeControls( child, themesEnabled );
					}
				}
			}
		}
		#region ISupportInitialize Members
		/// <summary>
		/// Only rejects use after disposal. Recolouring is deferred to EndInit.
		/// </summary>
		public void BeginInit()
		{
			if (_disposed)
			{
				throw new System.ObjectDisposedException(Name, "This object has been disposed");
			}
		}

		public void EndInit()
		{
			if (_disposed)
			{
				throw new System.ObjectDisposedException(Name, "This object has been disposed");
			}
			RethemeControls();
		}
		#endregion
	}
}
