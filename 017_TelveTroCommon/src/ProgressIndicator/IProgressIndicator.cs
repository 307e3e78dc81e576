using System;
using System.ComponentModel;

namespace TelveTro.Common.ProgressIndicator
{
    /// <summary>
    ///   This interface defines the events that all progress indicators need to implement...
    /// </summary>
    public interface IProgressIndicator
    {
        /// <summary>
        ///   Raised when the control's cancel button is clicked.
        /// </summary>
        [Category("Action")]
        event EventHandler Canceled;

        /// <summary>
        ///   Gets or sets the PercentComplete property which allows the control to show how much of the progress is complete
        /// </summary>
        [Browsable(true),
         Category("Behavior"),
         Description("Sets how much of the progress is complete."),
         DefaultValue(- 1)]
        int PercentComplete { get; set; }

        /// <summary>
        ///   Gets or sets the StatusMessage property which allows the control to set the message the user sees
        /// </summary>
        [Browsable(true),
         Category("Behavior"),
         Description("Sets the message that the user sees.")]
        string StatusMessage { get; set; }

        /// <summary>
        ///   Gets or sets the CancelButton property which allows the control to have a cancel button or not
        /// </summary>
        [Browsable(true),
         Category("Behavior"),
         Description("Determines if the control will have a cancel button."),
         DefaultValue(false)]
        bool AllowCancel { get; set; }

        /// <summary>
        /// Gets or sets the ImmediateUpdating property which allows the control to update immediately or not
        /// If AllowUpdate is false, then the formatting will only change once per second.
        /// </summary>
        [Browsable(true),
         Category("Behavior"),
         Description("Determines if the control will update immediately when progress changes, sacrificing performance."),
         DefaultValue(false)]
        bool ImmediateUpdating { get; set; }

        /// <summary>
        /// Called when the ProgressChanged event is raised on the background worker process.
        /// </summary>
        /// <param name="sender">Sender for the event.</param>
        /// <param name="e">Event arguments.</param>
        void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e);

        /// <summary>
        ///   Performs a Cancel without the cancel event being fired...
        /// </summary>
        void PerformCancel();

        /// <summary>
        /// Called when the ProgressChanged event is raised on the background worker process.
        /// </summary>
        /// <param name="sender">Sender for the event.</param>
        /// <param name="e">Event arguments.</param>
        void UpdateProgress(object sender, ProgressChangedEventArgs e);
    }

    /// <summary>
    /// Defines the method used to notify the progress indicator's owner of a change in state.
    /// </summary>
    public delegate void ProgressIndicatorChangedEventHandler(object sender, ProgressIndicatorChangedEventArgs e);
}
