/*
 * Computes one layout pass for an AutoSizeContainerPanel. The constructor collects the children in
 * on-screen order along the layout axis and records their current sizes and locations in lists
 * indexed like Controls. ResizeControls subtracts padding and spacing from the panel's extent and
 * reserves the current size of every fixed child. It then pins children whose share would fall
 * below their minimum and splits the rest by ratio. Finally it gives rounding leftovers to the
 * last growable child, places all children in a row or column and writes the results back.
 * controlSetMap marks which children already have their final main-axis size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace TelveTro.Common.Controls.IUI.Controls
{
	public class AutoSizer
	{
		private ArrayList controls;
		public ArrayList Controls
		{
			get
			{
				return controls;
			}
			set
			{
				controls = value;
			}
		}

		private AutoSizeContainerPanel parent;
		public AutoSizeContainerPanel Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		private ArrayList controlSetMap = new ArrayList();
		private ArrayList sizes = new ArrayList();
		private ArrayList locations = new ArrayList();
		private int availableUnits;
		private bool doingHorizontal;

		public AutoSizer(AutoSizeContainerPanel panel)
		{
			this.Parent = panel;
			this.Controls = new ArrayList();
			foreach (Control control in panel.Controls)
			{
				if (control is IAutoSizeable)
				{
					IAutoSizeable autoSizeableControl = (IAutoSizeable)control;
					// A negative ratio is changed to one before layout; a ratio of zero is kept
					// so the "fixed size" case applies to IAutoSizeable children.
					if (autoSizeableControl.AutoSizeRatio < 0) autoSizeableControl.AutoSizeRatio = 1;
				}
				Controls.Add(control);
			}
			if (Controls.Count > 0)
			{
				// Sorting by X or Y keeps the existing left-to-right or top-to-bottom order of the
				// children; ArrayList.Sort is not stable, so children at the same coordinate may
				// swap.
				if (Parent.AutoSize == AutoSizeStyle.Horizontal)
				{
					HLocationSorter sorter = new HLocationSorter();
					Controls.Sort(sorter);
				}
				else if (Parent.AutoSize == AutoSizeStyle.Vertical)
				{
					VLocationSorter sorter = new VLocationSorter();
					Controls.Sort(sorter);
				}
			}

			for (int i = 0; i < Controls.Count; i++)
			{
				controlSetMap.Add(false);
				Control control = (Control)Controls[i];
				sizes.Add(control.Size);
				locations.Add(control.Location);
			}
		}

		public void ResizeControls()
		{
			if (Controls.Count == 0 || Parent == null || Parent.AutoSize == AutoSizeStyle.None) return;

			doingHorizontal = Parent.AutoSize == AutoSizeStyle.Horizontal;
			// Example: a width of 300, padding 10, spacing 10 and 3 children give 300 - 20 - 20 =
			// 260 units to share.
			if (doingHorizontal)
				availableUnits = Parent.Size.Width - (2 * Parent.CellPadding) - (((Controls.Count - 1) * Parent.CellSpacing));
			else
				availableUnits = Parent.Size.Height - (2 * Parent.CellPadding) - (((Controls.Count - 1) * Parent.CellSpacing));

			
			int sizeUnitsUsed = 0;

			for (int i = 0; i < Controls.Count; i++)
			{
				Control control = (Control)Controls[i];
				IAutoSizeable autoSizeableControl = control as IAutoSizeable;
				// A child is fixed when it is not IAutoSizeable, has AutoSize off or has ratio 0;
				// its current main-axis size is reserved and it is marked as set, so every unset
				// child afterwards is IAutoSizeable with a positive ratio.
				if ((autoSizeableControl == null) || (!autoSizeableControl.AutoSize) || (autoSizeableControl.AutoSizeRatio == 0))
				{
					if (doingHorizontal)
						sizeUnitsUsed += control.Size.Width;
					else
						sizeUnitsUsed += control.Size.Height;
					controlSetMap[i] = true;
				}
			}

			// Each EnforceMin call pins at most one child and then returns true, so the loop
			// repeats until no unpinned share is under its minimum; shares are recomputed each
			// time because pinning shrinks the free space. Example: with 260 units, a fixed child
			// of 60, and ratios 1 and 3 where the first has minimum 80, the first child's share is
			// 50. Since 50 is below 80, it is pinned at 80, and the second child then gets 260 -
			// 140 = 120.
			while (EnforceMin(ref sizeUnitsUsed)) {}


			// Determine percentages
			double[] ratiosAsPercentages = CalcPercentageRatios(sizeUnitsUsed);
			for (int i = 0; i < Controls.Count; i++)
			{
				Control control = (Control)Controls[i];
				if (!((bool)controlSetMap[i]))
				{
					// The cast truncates, so the children can fall a few units short of the free
					// space; AdjustForRounding makes up the difference.
					int size = (int)((availableUnits - sizeUnitsUsed) * ratiosAsPercentages[i]);
					controlSetMap[i] = true;
					if (doingHorizontal)
						sizes[i] = new Size(size, control.Size.Height);
					else
						sizes[i] = new Size(control.Size.Width, size);
				}
			}

			AdjustForRounding();
			ArrangeControls();
			SetSizesAndLocations();
		}

		private bool EnforceMin(ref int sizeUnitsUsed)
		{
			double[] ratiosAsPercentages = CalcPercentageRatios(sizeUnitsUsed);
			for (int i = 0; i < Controls.Count; i++)
			{
				if (!((bool)controlSetMap[i]))
				{
					Control control = (Control)Controls[i];
					IAutoSizeable autoSizeableControl = control as IAutoSizeable;
					int sizeForControl = (int)((availableUnits - sizeUnitsUsed) * ratiosAsPercentages[i]);
					if (autoSizeableControl.AutoSizeMin > 0 && sizeForControl < autoSizeableControl.AutoSizeMin)
					{
						sizeForControl = autoSizeableControl.AutoSizeMin;
						controlSetMap[i] = true;
						if (doingHorizontal)
							sizes[i] = new Size(sizeForControl, control.Size.Height);
						else
							sizes[i] = new Size(control.Size.Width, sizeForControl);
						sizeUnitsUsed = sizeUnitsUsed + sizeForControl;
						return true;
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Each unset child gets its ratio divided by the sum of unset ratios, and set children get
		/// -1, which callers never read because they skip set indexes.
		/// </summary>
		private double[] CalcPercentageRatios(int sizeUnitsUsed)
		{
			// Get total ratio units
			double totalRatio = 0;
			for (int i = 0; i < Controls.Count; i++)
			{
				if (!((bool)controlSetMap[i]))
				{
					IAutoSizeable control = (Control)Controls[i] as IAutoSizeable;
					totalRatio += control.AutoSizeRatio;
				}
			}

			// Determine percentages
			double[] ratiosAsPercentages = new double[Controls.Count];
			for (int i = 0; i < Controls.Count; i++)
			{
				IAutoSizeable control = (Control)Controls[i] as IAutoSizeable;
				if ((bool)controlSetMap[i])
					ratiosAsPercentages[i] = -1;
				else
					ratiosAsPercentages[i] = (control.AutoSizeRatio / totalRatio);
			}

			return ratiosAsPercentages;
		}

		private void ArrangeControls()
		{
			int progress = Parent.CellPadding;
			Control firstControl = (Control)Controls[0];
			for (int i = 0; i < Controls.Count; i++)
			{
				if (doingHorizontal)
				{
					locations[i] = new Point( progress, Parent.CellPadding );
					// The cross-axis size is the panel's extent minus padding on both sides, and
					// progress advances by each child's size plus the spacing.
					sizes[i] = new Size(((Size)sizes[i]).Width, firstControl.Parent.Size.Height - (2 * Parent.CellPadding));
					progress = ((Size)sizes[i]).Width + Parent.CellSpacing + progress;
				}
				else
				{
					locations[i] = new Point(Parent.CellPadding, progress);
					sizes[i] = new Size(firstControl.Parent.Size.Width - (2 * Parent.CellPadding), ((Size)sizes[i]).Height);
					progress = ((Size)sizes[i]).Height + Parent.CellSpacing + progress;
				}
			}
		}

		/// <summary>
		/// Recomputes the total from the stored sizes and adds the difference to the last growable
		/// child. Example: 100 free units and three ratio-1 children give 33 each, so the remainder
		/// is 99 - 100 = -1 and the last child becomes 34. A child whose size equals its
		/// AutoSizeMin counts as fixed here and never takes the remainder.
		/// </summary>
		private void AdjustForRounding()
		{
			int sizeUnitsUsed = 0;
			int lastGrowableControl = -1;
			int totalGrowable = 0;
			for (int i = 0; i < Controls.Count; i++)
			{
				IAutoSizeable control = Controls[i] as IAutoSizeable;
				if (doingHorizontal)
				{
					if (control == null || !control.AutoSize || control.AutoSizeRatio == 0 || ((Size)sizes[i]).Width == control.AutoSizeMin)
						sizeUnitsUsed += ((Size)sizes[i]).Width;
					else
					{
						totalGrowable += ((Size)sizes[i]).Width;
						lastGrowableControl = i;
					}
				}
				else
				{
					if (control == null || !control.AutoSize || control.AutoSizeRatio == 0 || ((Size)sizes[i]).Height == control.AutoSizeMin)
						sizeUnitsUsed += ((Size)sizes[i]).Height;
					else
					{
						totalGrowable += ((Size)sizes[i]).Height;
						lastGrowableControl = i;
					}
				}
			}

			if (lastGrowableControl == -1) return;
			int remainder = (totalGrowable + sizeUnitsUsed) - availableUnits;
			if (remainder != 0)
			{
				Size s = (Size)sizes[lastGrowableControl];
				if (doingHorizontal)
					sizes[lastGrowableControl] = new Size(s.Width - remainder, s.Height);
				else
					sizes[lastGrowableControl] = new Size(s.Width, s.Height - remainder);
			}
		}

		private void SetSizesAndLocations()
		{
			for (int i = 0; i < Controls.Count; i++)
			{
				Control control = (Control)Controls[i];
				control.Size = (Size)sizes[i];
				control.Location = (Point)locations[i];
			}
		}
	}

	class HLocationSorter : IComparer
	{
		public HLocationSorter()
		{
		}

		int IComparer.Compare( Object x, Object y )
		{
			// Subtracting coordinates orders by position; a negative result puts x first.
			return ((Control)x).Location.X - ((Control)y).Location.X;
		}
	}

	class VLocationSorter : IComparer
	{
		public VLocationSorter()
		{
		}

		int IComparer.Compare( Object x, Object y )
		{
			return ((Control)x).Location.Y - ((Control)y).Location.Y;
		}
	}
}
