/*
 * Immutable pair of X and Y float values; IsEmpty is true only when both are exactly 0, so a
 * default-constructed instance is empty.
 */
namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal struct Dpi
    {
        private readonly float _x;
        private readonly float _y;

        public float X
        {
            get { return _x; }
        }
        public float Y
        {
            get { return _y; }
        }
        public bool IsEmpty
        {
            get { return _x.Equals(0.0f) && _y.Equals(0.0f); }
        }

        public Dpi(float x, float y)
        {
            _x = x;
            _y = y;
        }
    }
}
