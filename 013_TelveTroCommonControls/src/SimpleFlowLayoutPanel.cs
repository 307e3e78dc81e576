/*
 * Panel that closes the gap left by a hidden child and reopens it when the child is shown again,
 * by shifting the Left of neighbouring children. On each Layout event for an affected control,
 * hiding measures the distance between that control and its neighbour in Controls order, stores it
 * in a map and shifts children by it. Showing shifts them back by the stored amount and removes
 * the entry. LeftToRight chooses which neighbour is measured and which side of the control moves.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace TelveTro.Common.Controls
{
	public class SimpleFlowLayoutPanel : Panel
	{
		private System.ComponentModel.IContainer components = null;
		private bool _leftToRight = true;
		/// <summary>
		/// Offset stored per currently hidden control. A control that becomes visible is only
		/// shifted back if it has an entry here.
		/// </summary>
		private readonly Dictionary< Control, int > _mapOfOffsets = new Dictionary< Control, int >();

		public SimpleFlowLayoutPanel()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			Layout += SimpleFlowLayoutPanel_Layout;
		}

		[Browsable(true),
		 Description("Determines how our controls are expected to flow."),
		 DefaultValue(true),
		 MergableProperty(true)]
		public bool LeftToRight
		{
			get
			{
				return _leftToRight;
			}
			set
			{
				_leftToRight = value;
			}
		}

		void SimpleFlowLayoutPanel_Layout( object sender, LayoutEventArgs e )
		{
			// Layout passes with no affected control make no change.
			if( e.AffectedControl == null ) return;

			try
			{
				// Layout is suspended while siblings are moved so their Left changes do not
				// trigger layout passes before the finally block.
				SuspendLayout();

				if( e.AffectedControl.Visible )
				{
					// A visible control that was never recorded as hidden, for example on its
					// first layout, makes no change.
					if( !_mapOfOffsets.ContainsKey( e.AffectedControl ) ) return;
					
					int offSet = _mapOfOffsets[ e.AffectedControl ];

					if( LeftToRight ) UpdateControlsGoingForwards( e.AffectedControl, -offSet );
					else UpdateControlsGoingBackwards( e.AffectedControl, -offSet );

					_mapOfOffsets.Remove( e.AffectedControl );
				}
				else
				{
					int offSet;

					if( LeftToRight ) offSet = DetermineOffsetGoingForwards( e.AffectedControl );
					else offSet = DetermineOffsetGoingBackwards( e.AffectedControl );
					
					// The indexer overwrites any earlier value, so hiding the same control twice
					// keeps only the latest offset.
					_mapOfOffsets[ e.AffectedControl ] = offSet;

					if( LeftToRight ) UpdateControlsGoingForwards( e.AffectedControl, offSet );
					else UpdateControlsGoingBackwards( e.AffectedControl, offSet );
				}
			}
			finally
			{
				ResumeLayout( false );
			}
		}

		/// <summary>
		/// Walks from the last child back to the target. The result is the next child's Left minus
		/// the target's Left, for example 60 - 10 = 50. The result is 0 when the target is the last
		/// child.
		/// </summary>
		int DetermineOffsetGoingBackwards( Control controlToStopAt )
		{
			int offSet = 0;

			Control previous = null;

			//Going backwards
			for( int i = Controls.Count - 1; i >= 0; i-- )
			{
				Control current = Controls[ i ];

				if( previous != null )
				{
					offSet = previous.Left - current.Left;
				}

				previous = current;

				if( current == controlToStopAt ) break;
			}

			return offSet;
		}

		/// <summary>
		/// Walks from the first child to the target. The result is the target's Left minus the
		/// previous child's Left, for example 60 - 10 = 50. The result is 0 when the target is the
		/// first child.
		/// </summary>
		int DetermineOffsetGoingForwards( Control controlToStopAt )
		{
			int offSet = 0;

			Control previous = null;

			//Going forwards
			foreach( Control current in Controls )
			{
				if( previous != null )
				{
					offSet = current.Left - previous.Left;
				}

				previous = current;

				if( current == controlToStopAt ) break;
			}

			return offSet;
		}

		/// <summary>
		/// Moves every child after the target in Controls order left by offSet. With 50 on hide
		/// they shift left 50. With -50 on show they shift back right.
		/// </summary>
		void UpdateControlsGoingBackwards( Control controlToStartAt, int offSet )
		{
			bool found = false;

			foreach( Control c in Controls )
			{
				if( c == controlToStartAt ) found = true;
				else if( found ) c.Left -= offSet;
			}
		}

		/// <summary>
		/// Moves every child before the target right by offSet. A negative offset on show moves
		/// them back.
		/// </summary>
		void UpdateControlsGoingForwards( Control controlToStopAt, int offSet )
		{
			foreach( Control c in Controls )
			{
				if( c == controlToStopAt ) return;
	
				c.Left += offSet;
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
