using System;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    public class ActiveTimerEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves both keys at 0 and the sender null; callers set the properties afterwards.
        /// </summary>
        public ActiveTimerEventArgs() {}
        
        /// <summary>
        /// Initializes a new instance of <see cref="ActiveTimerEventArgs"/>.
        /// </summary>
        /// <param name="initialSender"><see cref="object"/> the active timer event originated from.</param>
        public ActiveTimerEventArgs(int timerKey, int sheetEntryKey, object initialSender, bool showMiniView = true)
        {
            SheetEntryKey = sheetEntryKey;
            TimerKey = timerKey;
            InitialSender = initialSender;
            ShowMiniView = showMiniView;
        }

        #region Properties

        /// <summary>
        /// The <see cref="Timer_ActiveTimer.TimerKeyProperty"/> value of the active timer
        /// associated with <see cref="ActiveTimerEventArgs"/>.
        /// This value may be 0 in the case of a new timer being open.
        /// </summary>
        public int TimerKey { get; set; }

        /// <summary>
        /// The <see cref="Sheet_Entry_ActiveTimer.SheetEntryKeyProperty"/> value of the active timer
        /// associated with <see cref="ActiveTimerEventArgs"/>.
        /// </summary>
        public int SheetEntryKey { get; set; }

        /// <summary>
        /// The <see cref="object"/> the active timer event originated at.
        /// </summary>
        public object InitialSender { get; set; }
        
        /// <summary>
        /// When true, the receiver is asked to show the mini view; the constructor defaults it to
        /// true.
        /// </summary>
        public bool ShowMiniView { get; set; }
        #endregion Properties
    }
}
