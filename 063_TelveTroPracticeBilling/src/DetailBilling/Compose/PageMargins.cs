/*
 * Plain mutable holder for four margin widths, left, top, right and bottom. Nothing is validated,
 * so negative or oversized values are stored as given.
 */
namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
	#region PageMargins

    /// <summary>
    /// The parameterless constructor leaves all four margins at zero; the other constructor sets
    /// them in left, top, right, bottom order.
    /// </summary>
    public class PageMargins
    {
        //----------------------------------------------------------------------------
		private float _left, _top, _right, _bottom;

        //----------------------------------------------------------------------------
		public float Left
		{ get { return _left; } set { _left = value; } }

        //----------------------------------------------------------------------------
		public float Top
		{ get { return _top; } set { _top = value; } }

        //----------------------------------------------------------------------------
		public float Right
		{ get { return _right; } set { _right = value; } }

        //----------------------------------------------------------------------------
		public float Bottom
		{ get { return _bottom; } set { _bottom = value; } }

        //----------------------------------------------------------------------------
		public PageMargins()
		{ }

        //----------------------------------------------------------------------------
		public PageMargins(float left, float top, float right, float bottom)
		{ _left = left; _top = top; _right = right; _bottom = bottom; }
    }
	#endregion
}
