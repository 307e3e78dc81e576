/*
 * Replaces a report control's Top, Left, Width and Height with fixed values when the current value
 * exactly matches a key in a lookup table. Top, Left and Width consult the shared table first and
 * try their own table only if the shared one leaves the value unchanged. Height uses only its own
 * table. Values that match no key pass through as they are.
 */
using System;
using System.Collections.Generic;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
	{
	internal class ReportControlStandardizer
		{
		/// <summary>
		/// Shared by Top, Left and Width. Keys are matched by exact float equality, so a value that
		/// differs from a key in its last bits is not replaced. Several near-equal keys, such as
		/// 0.438f and 0.43800068f, map to the same value so that each variant is covered.
		/// </summary>
		private readonly Dictionary<float, float> _standardizeCommon = new Dictionary<float, float>
			{
				{0.0004999935f, 0f},
				{0.063f, 0.0625f},
				{0.188f, 0.1875f},
				{0.251f, 0.25f},
				{0.313f, 0.3125f},
				{0.37549973f, 0.375f},
				{0.438f, 0.4375f},
				{0.43800068f, 0.4375f},
				{0.56299996f, 0.5625f},
				{0.563f, 0.5625f},
				{0.68799996f, 0.6875f},
				{0.688f, 0.6875f},
				{0.81299996f, 0.8125f},
				{0.813f, 0.8125f},
				{0.93799996f, 0.9375f},
				{0.938f, 0.9375f},
				{0.9380014f, 0.9375f},
				{1.063f, 1.0625f},
				{1.188f, 1.1875f},
				{1.2505f, 1.25f},
				{1.313f, 1.3125f},
				{1.438f, 1.4375f},
				{1.6255f, 1.625f},
				{1.6860001f, 1.6875f},
				{1.688f, 1.6875f},
				{1.8740001f, 1.875f},
				{1.938f, 1.9375f},
				{2.0005f, 2f},
				{2.062f, 2.0625f},
				{2.188f, 2.1875f},
				{2.312f, 2.3125f},
				{2.3755f, 2.375f},
				{2.438f, 2.4375f},
				{2.563f, 2.5625f},
				{2.626f, 2.625f},
				{2.688f, 2.6875f},
				{2.814f, 2.8125f},
				{3.1880002f, 3.1875f},
				{3.313f, 3.3125f},
				{3.3130002f, 3.3125f},
				{3.5630002f, 3.5625f},
				{3.6880002f, 3.6875f},
				{3.813f, 3.8125f},
				{3.8130002f, 3.8125f},
				{3.8754997f, 3.875f},
				{4.188f, 4.1875f},
				{4.688f, 4.6875f},
				{4.813f, 4.8125f},
				{4.8755f, 4.875f},
				{4.938f, 4.9375f},
				{5.063f, 5.0625f},
				{5.188f, 5.1875f},
				{5.313f, 5.3125f},
				{5.563f, 5.5625f},
				{5.6255f, 5.625f},
				{5.688f, 5.6875f},
				{5.6880007f, 5.6875f},
				{5.8130007f, 5.8125f},
				{6.0630007f, 6.0625f},
				{6.1255007f, 6.125f},
				{6.1880007f, 6.1875f},
				{6.3130007f, 6.3125f},
				{6.3759995f, 6.375f},
				{6.5005007f, 6.5f},
				{6.6255007f, 6.625f},
				{6.6880007f, 6.6875f},
				{7.1254997f, 7.125f},
				{7.4379997f, 7.4375f},
				{7.5629997f, 7.5625f},
				{7.6879997f, 7.6875f},
				{7.9379997f, 7.9375f},
				{8.313f, 8.3125f},
				{8.438f, 8.4375f},
				{8.813f, 8.8125f},
				{9.063f, 9.0625f},
				{9.2505f, 9.25f},
				{9.938f, 9.9375f},
				{10.063f, 10.0625f},
				};

		/// <summary>
		/// Consulted for Top only after _standardizeCommon found no match. For example, 0.032f is
		/// not a common key, so this table turns it into 0.03125f. Entry order does not matter
		/// because only exact matches count.
		/// </summary>
		private readonly Dictionary<float, float> _standardizeTop = new Dictionary<float, float>
			{
				{0.0005000011f, 0f},
				{0.032f, 0.03125f},
				{0.062499985f, 0.0625f},
				{0.06299999f, 0.0625f},
				{0.1255f, 0.125f},
				{0.156f, 0.15625f},
				{0.219f, 0.21875f},
				{0.282f, 0.28125f},
				{0.5249999f, 0.525f},
				{0.6000001f, 0.6f},
				{0.6499999f, 0.65f},
				{1.308f, 1.3125f},
				{1.4505f, 1.45f},
				{1.4729167f, 1.475f},
				{1.5005f, 1.5f},
				{1.6955f, 1.7f},
				{1.6986111f, 1.7f},
				{1.933f, 1.9375f},
				{3.7000008f, 3.7f},
				{3.9000006f, 3.9f},
				{4.100001f, 4.1f},
				{5.0999994f, 5.1f},
				{5.699999f, 5.7f},
				{0.43300003f, 0.4375f},
				{1.7080001f, 1.7075f},
				{3.022f, 3.0225f},
				{3.833f, 3.8325f},
				{4.2080007f, 4.2075f},
				{4.7080007f, 4.7075f},
				{4.771001f, 4.77f},
				{1.271f, 1.27125f},
				{2.458f, 2.4575f},
				{2.708f, 2.7075f},
				{3.208f, 3.2075f},
				{5.0830007f, 5.0825f},
				{5.146001f, 5.145f},
				{0.33f, 0.3375f},
				{0.53000003f, 0.5375f},
				{0.72999996f, 0.7375f},
				{0.92999995f, 0.9375f},
				{1.13f, 1.1375f},
				{1.3299999f, 1.3375f},
				{1.53f, 1.5375f},
				{1.7179999f, 1.725f},
				{1.73f, 1.7375f},
				{1.93f, 1.9375f},
				{2.1299999f, 2.1375f},
				{1.089f, 1.0875f},
				{1.3515f, 1.35f},
				{1.4015f, 1.4f}
				};

		/// <summary>
		/// Left-only fallback: 1.9895834f becomes 2f, but only when _standardizeCommon has no entry
		/// for the value.
		/// </summary>
		private readonly Dictionary<float, float> _standardizeLeft = new Dictionary<float, float>
				{
					{1.9895834f, 2f},
					{4.1145835f, 4.125f},
					{4.2395835f, 4.25f},
					{4.2400007f, 4.25f},
					{3.0104167f, 3f},
					{5.8645835f, 5.875f},
					{3.5718458f, 3.5625f},
					{0.157f, 0.15625f},
					{7.6800003f, 7.6875f},
					{7.718f, 7.71875f},
					{8.095f, 8.09375f}
				};

		/// <summary>
		/// Width-only fallback: both 1.5320001f and 1.5319996f map to 1.53125f.
		/// </summary>
		private readonly Dictionary<float, float> _standardizeWidth = new Dictionary<float, float>
				{
					{1.8199997f, 1.8125f},
					{1.9070001f, 1.90625f},
					{1.5320001f, 1.53125f},
					{1.5319996f, 1.53125f}
				};

		/// <summary>
		/// The only table applied to Height. A height of 0.251f stays 0.251f even though the common
		/// table maps that value, while 0.063f becomes 0.0625f through its own entry here.
		/// </summary>
		private readonly Dictionary<float, float> _standardizeHeight = new Dictionary<float, float>
				{
					{0.063f, 0.0625f},
					{0.188f, 0.1875f},
					{0.189f, 0.1875f},
					{0.313f, 0.3125f},
					{0.376f, 0.375f},
					{0.4675f, 0.46875f}
				};

		internal ReportControlStandardizer(CustomReportLayout customLayout)
			{
			}

		/// <summary>
		/// Rewrites the control's four properties in place, each from its own current value.
		/// </summary>
		internal void StandardizeCoordinatesAndDimensions(ARControl arControl)
			{
			arControl.Top = StandardizeTop(arControl.Top);
			arControl.Left = StandardizeLeft(arControl.Left);
			arControl.Width = StandardizeWidth(arControl.Width);
			arControl.Height = StandardizeHeight(arControl.Height);
			}

		private float StandardizeTop(float top)
			{
			float standardized = Standardize(_standardizeCommon, top);
			// For example, 0.063f is found in the common table and returns 0.0625f without
			// reaching _standardizeTop. 0.032f misses the common table and comes back unchanged,
			// so Equals sends it on to _standardizeTop.
			return standardized.Equals(top) ? Standardize(_standardizeTop, top) : standardized;
			}

		private float StandardizeLeft(float left)
			{
			float standardized = Standardize(_standardizeCommon, left);
			return standardized.Equals(left) ? Standardize(_standardizeLeft, left) : standardized;
			}

		private float StandardizeWidth(float width)
			{
			float standardized = Standardize(_standardizeCommon, width);
			return standardized.Equals(width) ? Standardize(_standardizeWidth, width) : standardized;
			}

		private float StandardizeHeight(float height)
			{
			return Standardize(_standardizeHeight, height);
			}

		/// <summary>
		/// Scans each entry and compares x using float.Equals, returning the value of the first
		/// equal key or otherwise x itself. Callers rely on that unchanged return to tell that no
		/// entry applied.
		/// </summary>
		private static float Standardize(Dictionary<float, float> standardize, float x)
			{
			foreach (var keyValuePair in standardize)
				{
				if (x.Equals(keyValuePair.Key))
					{
					return keyValuePair.Value;
					}
				}

			return x;
			}
		}
	}
