/*
 * Multiline variant of TextValueControl whose default height is twice the base default.
 */
using System.Drawing;

namespace TelveTro.Practice.Controls
{
    public class LongTextValueControl : TextValueControl
    {
        /// <summary>
        /// The other overloads chain down to this one, so Multiline is set first, then MaxLength,
        /// then KeyName.
        /// </summary>
        public LongTextValueControl()
            : base(null)
        {
            Multiline = true;
        }

        public LongTextValueControl(int maxLength)
            : this()
        {
            MaxLength = maxLength;
        }

        public LongTextValueControl(int maxLength, string keyName)
            : this(maxLength)
        {
            KeyName = keyName;
        }

        protected override Size DefaultSize
        {
            get { return new Size(base.DefaultSize.Width, base.DefaultSize.Height * 2); }
        }
    }
}
