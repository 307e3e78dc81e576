/*
 * Extends LinkLabel to navigate between screens: it stores a target Type and optional data, and
 * when the control is clicked it raises the IScreenLink.LinkClicked event with both packed in a
 * LinkEventArgs. IsRegisteredTo tells whether a given ScreenContainerPanel has subscribed to that
 * event with one of its own methods. ScreenContainer only stores a reference and is not used on
 * the click path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI.Controls
{
	public class ZenlelixLinkLabel : System.Windows.Forms.LinkLabel, IScreenLink, IScreenControl, IItemListItem
	{
		private System.ComponentModel.Container components = null;
		private System.Type linkReference;
		private object linkInfo;
		private ItemAlignmentStyle alignment;
		private ScreenContainerPanel screenContainer;

		public event System.EventHandler AlignmentChanged;

		/// <summary>
		/// The target of the link, this is the type name of a screen inside a legit IUI App.
		/// </summary>
		[Category("Behavior")]
		[Description("The class name of the screen that this link points to.")]
		public System.Type LinkReference
		{
			get
			{
				return linkReference;
			}
			set
			{
				linkReference = value;
			}
		}

		/// <summary>
		/// Any optional data that the link might need to pass off to the launched screen.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object LinkInfo
		{
			get
			{
				return linkInfo;
			}
			set
			{
				linkInfo = value;
			}
		}

		/// <summary>
		/// Indicates the alignment of the item in an item list.
		/// </summary>
		[DefaultValue(ItemAlignmentStyle.Default)]
		[Category("Behavior")]
		[Description("The alignment of this item in an ItemList.")]
		public ItemAlignmentStyle Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
				if (AlignmentChanged != null)
					AlignmentChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// The screen controller which all "links" are registered to.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScreenContainerPanel ScreenContainer
		{
			get
			{
				return screenContainer;
			}
			set
			{
				screenContainer = value;
			}
		}

		[DefaultValue(true)]
		public new bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
			}
		}

		/// <summary>
		/// With UseMnemonic off by default, an ampersand in the link text is shown as is instead of
		/// marking an access key.
		/// </summary>
		[DefaultValue(false)]
		public new bool UseMnemonic
		{
			get
			{
				return base.UseMnemonic;
			}
			set
			{
				base.UseMnemonic = value;
			}
		}

		public new Color VisitedLinkColor
		{
			get
			{
				return base.VisitedLinkColor;
			}
			set
			{
				base.VisitedLinkColor = value;
			}
		}
		/// <summary>
		/// The designer treats Blue as the default visited color, matching the LinkColor set in
		/// InitializeComponent, so a visited link looks like an unvisited one unless changed.
		/// </summary>
		private bool ShouldSerializeVisitedLinkColor()
		{
			return VisitedLinkColor != Color.Blue;
		}
		private void ResetVisitedLinkColor()
		{
			VisitedLinkColor = Color.Blue;
		}

		/// <summary>
		/// The event is private and exposed only through the explicit IScreenLink.LinkClicked, so
		/// subscribers must go through the interface.
		/// </summary>
		private event LinkEventHandler linkClicked;

		event LinkEventHandler IScreenLink.LinkClicked
		{
			add
			{
				linkClicked += value;
			}
			remove
			{
				linkClicked -= value;
			}
		}

		public ZenlelixLinkLabel(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ZenlelixLinkLabel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// These constructors call InitializeComponent first, so the given text and link values are
		/// set after the defaults.
		/// </summary>
		public ZenlelixLinkLabel(string text, System.Type linkReference, object linkInfo)
		{
			InitializeComponent();
			Text = text;
			LinkReference = linkReference;
			LinkInfo = linkInfo;
		}

		public ZenlelixLinkLabel(string text, System.Type linkReference)
		{
			InitializeComponent();
			Text = text;
			LinkReference = linkReference;
			LinkInfo = null;
		}

		public ZenlelixLinkLabel(LinkData linkData)
		{
			InitializeComponent();
			Text = linkData.LinkText;
			LinkReference = linkData.LinkReference;
			LinkInfo = linkData.LinkInfo;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.AutoSize = true;
			this.LinkColor = Color.Blue;
			this.Size = new System.Drawing.Size(0, 16);
			this.UseMnemonic = false;
			this.VisitedLinkColor = Color.Blue;
			this.Click += new EventHandler(ZenlelixLinkLabel_Click);
		}
		#endregion

		public bool IsRegisteredTo(ScreenContainerPanel controller)
		{
			if (controller == null) throw new ArgumentNullException("controller");
			if (linkClicked == null) return false;
			// Compares each handler's Target with the controller by reference; handlers that are
			// static methods or belong to other objects do not count.
			foreach (Delegate d in linkClicked.GetInvocationList()) 
			{
				if (d.Target == controller) {
					return true;
				}
			}
			return false;
		}

		private void ZenlelixLinkLabel_Click(object sender, EventArgs e)
		{
			if (linkClicked != null)
				linkClicked((IScreenLink)sender, new LinkEventArgs(LinkReference, LinkInfo));
		}
	}
}
