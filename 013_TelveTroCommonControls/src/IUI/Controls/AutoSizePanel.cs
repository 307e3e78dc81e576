/*
 * Acts as a child of AutoSizeContainerPanel that takes part in proportional layout. It holds
 * whether it may be resized, its share ratio and its minimum size, and it raises
 * AutoSizePropertyChanged after any of the three is set so the container lays out again. BeginInit
 * and EndInit bracket designer initialization. While Initializing is true the container ignores
 * this panel's events, and EndInit raises DoneInitializing to trigger one layout.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace TelveTro.Common.Controls.IUI.Controls
{
	public class AutoSizePanel : System.Windows.Forms.Panel, IAutoSizeable, System.ComponentModel.ISupportInitialize
	{
		private bool autoSize = true;
		/// <summary>
		/// With the default ratio of 1 on every child the free space is split evenly; a child with
		/// ratio 2 next to one with ratio 1 gets two thirds of it.
		/// </summary>
		private double autoSizeRatio = 1;
		private int autoSizeMin = 1;

		/// <summary>
		/// Indicates whether or not the control is auto-sizeable.
		/// </summary>
		[DefaultValue(true)]
		[Category("AutoSize")]
		[Description("Indicates whether or not this control can be auto-sized by it's AutoSizeContainerPanel container.")]
		public bool AutoSize
		{
			get
			{
				return autoSize;
			}
			set
			{
				autoSize = value;
				if (AutoSizePropertyChanged != null) AutoSizePropertyChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// The amount of control that this control will get during auto-size.
		/// </summary>
		[DefaultValue(1)]
		[Category("AutoSize")]
		[Description("The ratio which determines what percentage of the AutoSizeContainerPanel that this control will take up.  The ratio is in relation to the ratios of other IAutoSizeable controls in this AutoSizeContainerPanel.")]
		public double AutoSizeRatio
		{
			get
			{
				return autoSizeRatio;
			}
			set
			{
				// Zero is allowed and makes the AutoSizer treat this panel as fixed at its current
				// size.
				if (value < 0) value = 0;
				autoSizeRatio = value;
				if (AutoSizePropertyChanged != null) AutoSizePropertyChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// The minimum size that this control can be in an auto-size.
		/// </summary>
		[DefaultValue(1)]
		[Category("AutoSize")]
		[Description("The minimum size of this control.  The control will not be auto-sized to be smaller that this value.")]
		public int AutoSizeMin
		{
			get
			{
				return autoSizeMin;
			}
			set
			{
				// Values below 1 become 1, so the AutoSizer's check that the minimum is above zero
				// always holds for this class.
				if (value < 1) value = 1;
				autoSizeMin = value;
				if (AutoSizePropertyChanged != null) AutoSizePropertyChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Docking is hidden and pinned to None; the container sets this panel's location and size
		/// directly.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new DockStyle Dock
		{
			get
			{
				return DockStyle.None;
			}
			set
			{
				base.Dock = DockStyle.None;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public DockPaddingEdges DockPadding
		{
			get
			{
				return base.DockPadding;
			}
			set
			{
				// Whatever value is assigned, all dock padding is reset to zero.
				base.DockPadding.All = 0;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Initializing
		{
			get
			{
				return initializing;
			}
		}

		public event System.EventHandler AutoSizePropertyChanged;
		public event EventHandler DoneInitializing;

		private System.ComponentModel.IContainer components;

		public AutoSizePanel()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                components?.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		private bool initializing;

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
