/*
 * Lays out its child controls in one row or column by building a fresh AutoSizer on each pass and
 * letting it set every child's size and location. A pass runs when the panel's own size changes,
 * when a child is removed, and when any of the three layout properties is set. It also runs when a
 * child's size, location or AutoSize settings change, or when a child finishes initializing,
 * through handlers hooked as the child is added. Passes are skipped between BeginInit and EndInit;
 * EndInit then raises DoneInitializing, which the panel handles with one pass. The doingAutoSize
 * flag blocks any pass started from inside a running pass.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace TelveTro.Common.Controls.IUI.Controls
{
	public class AutoSizeContainerPanel : System.Windows.Forms.Panel, System.ComponentModel.ISupportInitialize
	{
		/// <summary>
		/// Horizontal places children left to right and stretches them to the panel's height,
		/// Vertical stacks them and stretches them to its width, and None makes the AutoSizer
		/// return without changing anything.
		/// </summary>
		private AutoSizeStyle autoSize = AutoSizeStyle.Horizontal;
		private int cellPadding = 10;
		private int cellSpacing = 10;
		
		/// <summary>
		/// Indicates the automatic sizing direction of this panel.
		/// </summary>
		[DefaultValue(AutoSizeStyle.Horizontal)]
		[Category("AutoSize")]
		[Description("Indicates the direction of the auto-sizing.")]
		public AutoSizeStyle AutoSize
		{
			get
			{
				return autoSize;
			}

			set
			{
				autoSize = value;
				DoAutoSize();
			}
		}

		/// <summary>
		/// The padding between the edge of the panel and the controls within.
		/// </summary>
		[DefaultValue(10)]
		[Category("AutoSize")]
		[Description("The number of pixels that will separate the panel edge from it's controls.")]
		public int CellPadding
		{
			get
			{
				return cellPadding;
			}

			set
			{
				// Negative padding is stored as zero; the layout subtracts twice this value from
				// the panel's width or height.
				if (value < 0) value = 0;
				cellPadding = value;
				DoAutoSize();
			}
		}

		/// <summary>
		/// The padding between controls within the panel.
		/// </summary>
		[DefaultValue(10)]
		[Category("AutoSize")]
		[Description("The amount of space between controls in the panel.")]
		public int CellSpacing
		{
			get
			{
				return cellSpacing;
			}
			set
			{
                if (value < 0) value = 0;
				cellSpacing = value;
                DoAutoSize();
			}
		}

		/// <summary>
		/// Indicates whether or not the panel is in an initializing state.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Initializing
		{
			get
			{
				return initializing;
			}
		}

		public event System.EventHandler DoneInitializing;

		private System.ComponentModel.Container components = null;

		public AutoSizeContainerPanel(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			// Both constructors hook the same two handlers; the container overload registers the
			// panel with the container before anything else.
			ControlRemoved += new ControlEventHandler(AutoSizeContainerPanel_ControlRemoved);
			DoneInitializing += new EventHandler(AutoSizeContainerPanel_DoneInitializing);
		}

		public AutoSizeContainerPanel()
		{
			InitializeComponent();
			ControlRemoved += new ControlEventHandler(AutoSizeContainerPanel_ControlRemoved);
			DoneInitializing += new EventHandler(AutoSizeContainerPanel_DoneInitializing);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SizeChanged +=new EventHandler(AutoSizeContainerPanel_SizeChanged);
		}
		#endregion

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);
			// The layout itself moves and resizes children, so these handlers also fire during a
			// pass and rely on doingAutoSize to keep it from recursing.
			e.Control.LocationChanged +=new EventHandler(ControlChanged);
			e.Control.SizeChanged +=new EventHandler(ControlChanged);
			if (e.Control is IAutoSizeable)
			{
				IAutoSizeable resizeable = (IAutoSizeable)e.Control;
				resizeable.AutoSizePropertyChanged +=new EventHandler(ControlChanged);
				resizeable.DoneInitializing +=new EventHandler(ControlChanged);
			}
			if (ZenlelixEnvironment.InVisualStudio)
				DoAutoSize();
		}

		private void AutoSizeContainerPanel_ControlRemoved(object sender, ControlEventArgs e)
		{
			DoAutoSize();
		}

		private void AutoSizeContainerPanel_SizeChanged(object sender, EventArgs e)
		{
			DoAutoSize();
		}

		private void AutoSizeContainerPanel_DoneInitializing(object sender, EventArgs e)
		{
			DoAutoSize();
		}

		/// <summary>
		/// A child that is IAutoSizeable and still initializing is ignored until its own
		/// DoneInitializing arrives; any other sender triggers a pass.
		/// </summary>
		private void ControlChanged(object sender, EventArgs e)
		{
			IAutoSizeable resizeable = sender as IAutoSizeable;
			if (resizeable == null || !resizeable.Initializing)
				DoAutoSize();
		}

		private bool initializing;
		private bool doingAutoSize;

		public void DoAutoSize()
		{
			if (!doingAutoSize && !Initializing)
			{
				doingAutoSize = true;
				AutoSizer sizer = new AutoSizer(this);
				sizer.ResizeControls();
				doingAutoSize = false;
			}
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			if (DoneInitializing != null) DoneInitializing(this, new EventArgs());
		}
	}
}
