using System;
using System.Drawing;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// A colour as hue, saturation and luminosity, used to derive lighter theme shades (e.g. a row
    /// background from a heading colour).
    /// </summary>
    public struct HSLColor
    {
        public HSLColor(Color color)
        {
            Alpha = color.A;
            Hue = color.GetHue();
            Saturation = color.GetSaturation();
            Luminosity = color.GetBrightness();
        }

        public HSLColor(float hue, float saturation, float luminosity, int alpha = 255)
        {
            Hue = hue;
            Saturation = Clamp(saturation);
            Luminosity = Clamp(luminosity);
            Alpha = alpha;
        }

        /// <summary>Degrees, 0 to 360.</summary>
        public float Hue { get; }
        /// <summary>0 to 1.</summary>
        public float Saturation { get; }
        /// <summary>0 (black) to 1 (white).</summary>
        public float Luminosity { get; }
        public int Alpha { get; }

        /// <summary>
        /// The colour moved toward white by <paramref name="amount"/> of the way (0.75 keeps a quarter
        /// of the distance to white); a negative amount moves toward black.
        /// </summary>
        public HSLColor TranslateLuminosity(decimal amount)
        {
            float factor = (float)amount;
            float luminosity = factor >= 0 ? Luminosity + (1 - Luminosity) * factor : Luminosity * (1 + factor);
            return new HSLColor(Hue, Saturation, luminosity, Alpha);
        }

        public Color ToColor()
        {
            double r = Luminosity, g = Luminosity, b = Luminosity;
            if (Saturation > 0)
            {
                double q = Luminosity < 0.5 ? Luminosity * (1 + Saturation) : Luminosity + Saturation - Luminosity * Saturation;
                double p = 2 * Luminosity - q;
                double h = Hue / 360.0;
                r = HueToRgb(p, q, h + 1.0 / 3);
                g = HueToRgb(p, q, h);
                b = HueToRgb(p, q, h - 1.0 / 3);
            }
            return Color.FromArgb(Alpha, ToByte(r), ToByte(g), ToByte(b));
        }

        public static implicit operator HSLColor(Color color) => new HSLColor(color);

        public static implicit operator Color(HSLColor color) => color.ToColor();

        private static double HueToRgb(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }

        private static int ToByte(double value) => (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);

        private static float Clamp(float value) => Math.Max(0f, Math.Min(1f, value));
    }
}
