/*
 * Picks a group box text color to match the current Windows XP color scheme, as reported by the
 * Infragistics XPThemes class. The scheme name is mapped to a Theme value and cached until the
 * name changes.
 */
using System;
using System.Drawing;
using Infragistics.Win;

namespace TelveTro.Common.Controls
{
	public class OtherOffice2003Colors
	{
    #region Private Fields (3)

    private static Theme _lastTheme;
    private static string _lastThemeName;
    /// <summary>
    /// Indexed by Theme, so the entries run None, Blue, Silver, Green. Max has no entry, and
    /// CurrentTheme never returns it.
    /// </summary>
    private static readonly Color[] _groupBoxForeColor =
    {
      SystemColors.WindowText,
      Color.FromArgb(0, 70, 213),
      Color.FromArgb(0, 70, 213),
      Color.FromArgb(153, 84, 10)
    };

    #endregion Private Fields

    #region Private Enumerations (1)

    private enum Theme
		{
			None,
			Blue,
			Silver,
			Green,
			Max
		}

    #endregion Private Enumerations

    #region Properties (2)

    /// <summary>
    /// Returns None when theming is off or the name is empty. For example, "NormalColor" gives
    /// Blue, index 1, which is color (0, 70, 213). Any unknown name is cached as None.
    /// </summary>
    private static Theme CurrentTheme
		{
			get
			{
				if (XPThemes.IsAppThemed && XPThemes.AppControlsThemeThemed)
				{
					string appTheme = XPThemes.CurrentThemeName;
					if (!String.IsNullOrEmpty(appTheme))
					{
						if (appTheme != _lastThemeName)
						{
							_lastTheme = Theme.None;
							_lastThemeName = appTheme;
							if (appTheme == @"HomeStead")
							{
								_lastTheme = Theme.Green;
							}
							else if (appTheme == @"Metallic")
							{
								_lastTheme = Theme.Silver;
							}
							else if (appTheme == @"NormalColor")
							{
								_lastTheme = Theme.Blue;
							}
						}
						return _lastTheme;
					}
				}
				return Theme.None;
			}
		}

		public static Color GroupBoxForeColor
		{
			get
			{
				return _groupBoxForeColor[(int)CurrentTheme];
			}
		}

    #endregion Properties
  }
}
