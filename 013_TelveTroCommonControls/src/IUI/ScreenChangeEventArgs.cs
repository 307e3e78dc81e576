namespace TelveTro.Common.Controls.IUI
{
    /// <summary>
    /// The old or new screen may be null, for example when nothing was shown before.
    /// </summary>
    public class ScreenChangeEventArgs
    {
        private readonly ScreenBase oldScreen = null;
        private readonly ScreenBase newScreen = null;
        
        public ScreenBase OldScreen
        {
            get
            {
                return oldScreen;
            }
        }
        public ScreenBase NewScreen
        {
            get
            {
                return newScreen;
            }
        }
        /// <summary>Creates a ScreenChange event parameter with the specified old and new screens.</summary>
        /// <param name="oldScreen">Specifies the old screen.</param>
        /// <param name="newScreen">Specifies the new screen.</param>
        public ScreenChangeEventArgs(ScreenBase oldScreen, ScreenBase newScreen)
        {
            this.oldScreen = oldScreen;
            this.newScreen = newScreen;
        }
    }
}
