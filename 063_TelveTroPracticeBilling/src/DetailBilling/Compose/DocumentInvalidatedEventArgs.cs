/*
 * Carries the floating-point rectangle that a document reports as invalidated; the value is fixed
 * at construction and read-only afterwards.
 */
using System;
using System.Drawing;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    public class DocumentInvalidatedEventArgs : EventArgs
    {
        private readonly RectangleF _invalidatedRectangle;

        public RectangleF InvalidatedRectangle
        {
            get { return _invalidatedRectangle; }
        }

        public DocumentInvalidatedEventArgs(RectangleF rectangle)
        {
            _invalidatedRectangle = rectangle;
        }
    }
}
