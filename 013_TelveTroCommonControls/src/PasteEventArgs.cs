/*
 * Event data carrying the text to paste. The parameterless constructor leaves TextToPaste null,
 * and the other sets it through the property.
 */
using System;

namespace TelveTro.Common.Controls
{
	public class PasteEventArgs : EventArgs
	{
    #region Private Fields (1)

    private string textToPaste;

    #endregion Private Fields

    #region Public Constructors (2)

    public PasteEventArgs()
		{
		}

		public PasteEventArgs(string textToPaste)
		{
			TextToPaste = textToPaste;
		}

    #endregion Public Constructors

    #region Public Properties (1)

    public string TextToPaste
		{
			get
			{
				return textToPaste;
			}
			set
			{
				textToPaste = value;
			}
		}

    #endregion Public Properties
  }
}
