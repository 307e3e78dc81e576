/*
 * Carries the exceptions collected by a finished operation; the collection passed in is stored as
 * given, including null.
 */
using System;
using System.Collections.ObjectModel;

namespace TelveTro.Practice.Presentation.View.CalendarControls {
    public class OperationCompletedArgs {
        public Collection<Exception> Exceptions { get; private set; }

        public OperationCompletedArgs(Collection<Exception> exceptions) {
            Exceptions = exceptions;
        }
    }
}
