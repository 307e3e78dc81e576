using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using System;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    /// <summary>
    /// Carries a model object to event handlers.
    /// </summary>
    public class ModelEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets and sets the model being passed to event caller.
        /// </summary>
        public T Model { get; set; }

        /// <summary>
        /// Indicates whether or not the model is a new model.
        /// <b>null</b> is tracked as not having been determined.
        /// </summary>
        public bool? IsAddNewModel { get; set; }

        /// <summary>
        /// Lets a handler ask the raiser to stop the action; whether it is honoured depends on the
        /// caller.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Free slot for any extra object the caller wants to pass along with the model.
        /// </summary>
        public Object Tag { get; set; }
    }




}
