using System;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    /// <summary>
    /// Holds a UserContext and logs in to the store for printing. It reuses a valid session already
    /// stored on the context, or creates one from the stored token.
    /// </summary>
    public abstract class PrintToDraleRenCredentialManager : IPrintToDraleRenCredentialManager, IDisposable
    {
        private PrintToSolbenorRules _kickedOffSession;

        private bool _disposed = false;

        private UserContext _goThroughThePropertyUserContext;

        /// <summary>
        /// The constructor is private, so only nested classes can derive from this class, and
        /// instances come only from GetManagerWithFullUI.
        /// </summary>
        private PrintToDraleRenCredentialManager(UserContext userContext)
        {
            _goThroughThePropertyUserContext = userContext;
        }

        /// <summary>
        /// Get rules for print to draleren for either kickoff login or ad-hoc session.
        ///
        /// The kickoff login rules are either the rules that we create as part of the implementations token-based kickoff login attempt
        /// OR are from an ad-hoc session that this object finds earlier via reading the UserContext.
        /// </summary>
        /// <returns>Resulting rules from perhaps immediately logging into solbenor.</returns>
        public PrintToSolbenorRules PerformKickoffLogin()
        {
            // The kickoff result is cached after the first call, including a null result, because
            // ?? assigns again only while the field is null. A failed kickoff is therefore retried
            // on each call.
            return _kickedOffSession ?? (_kickedOffSession = ImplementKickoffLogin());
        }

        protected abstract PrintToSolbenorRules ImplementKickoffLogin();

        /// <summary>
        /// If we're wrong about the validity of the token that we used to login, we will need to react.
        ///
        /// For example, we witness all of the authentication exceptions and anything else unexpected that Solbenor throws at us.
        /// </summary>
        protected abstract void ReactToSolbenorLoginFailedError(bool isKickoffLogin);

        public bool EnsureStillLoggedInToSolbenor()
        {
            // Throws ObjectDisposedException once disposed, through the property.
            UserContext userContext = AssociatedUserContext;

            DraleRenSession currentSession = userContext.DraleRenSession;
            if (currentSession != null && currentSession.IsStillValid)
            {
                return true;
            }

            DraleRenSessionCreateResult createResult = SessionFromToken();
            switch (createResult.Result)
            {
                case DraleRenSessionCreateResult.ResultType.Success:
                    userContext.DraleRenSession = createResult.Session;
                    return true;

                // Only a rejected token triggers the reaction; an Error result returns false
                // silently. Both paths return false.
                case DraleRenSessionCreateResult.ResultType.Rejected:
                    ReactToSolbenorLoginFailedError(isKickoffLogin: false);
                    break;
            }

            return false;
        }

        #region Protected Members

        protected UserContext AssociatedUserContext
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException("PrintToDraleRenCredentialManager");
                }

                return _goThroughThePropertyUserContext;
            }
        }

        protected static void DisplaySolbenorLoginFailedErrorDialog()
        {
        }

        /// <summary>
        /// Get a new session from the token.  NOTE: this method only reads token file information - we will not automatically/silently get tokens.
        /// </summary>
        /// <returns>The result of the session creation attempt.</returns>
        [NotNull]
        protected DraleRenSessionCreateResult SessionFromToken()
        {
            var result = DraleRenSession.CreateSession();
            return result;
        }
        #endregion

        public static PrintToDraleRenCredentialManager GetManagerWithFullUI(UserContext userContext)
        {
            return new UIShowingManager(userContext);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Clearing the context reference makes any later use through AssociatedUserContext
                // throw instead of touching a released context.
                _goThroughThePropertyUserContext = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class, so this call only matters for subclasses that
            // add one.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private classes
        private class UIShowingManager : PrintToDraleRenCredentialManager
        {
            private bool _disposed = false;
            public UIShowingManager(UserContext userContext) : base(userContext)
            {
            }

            protected override PrintToSolbenorRules ImplementKickoffLogin()
            {
                UserContext context = AssociatedUserContext;
                DraleRenSession adhocSession = context.DraleRenSession;

                if (adhocSession != null)
                {
                    if (adhocSession.IsStillValid)
                    {
                        // The rules read the session from the context each time, so a session
                        // replaced later by EnsureStillLoggedInToSolbenor is picked up.
                        return new PrintToSolbenorRules(() => context.DraleRenSession);
                    }
                    else
                    {
                        // An expired session is cleared so that neither the context nor the rules
                        // hand it out again.
                        context.DraleRenSession = null;
                        //Fall through and allow for logging again.  There's a chance that a login prompt
                        // will be triggered while we're printing.
                    }
                }

                DraleRenSessionCreateResult createResult = SessionFromToken();
                switch (createResult.Result)
                {
                    case DraleRenSessionCreateResult.ResultType.Success:
                        context.DraleRenSession = createResult.Session;
                        return new PrintToSolbenorRules(() => context.DraleRenSession);

                    // Only a rejected token shows the failure reaction here; a transient error
                    // returns null silently.
                    case DraleRenSessionCreateResult.ResultType.Rejected:
                        ReactToSolbenorLoginFailedError(isKickoffLogin: true);
                        break;

                    case DraleRenSessionCreateResult.ResultType.Error:
                        break;
                }

                return null;
            }

            protected override void ReactToSolbenorLoginFailedError(bool isKickoffLogin)
            {
                DisplaySolbenorLoginFailedErrorDialog();
            }

            #region IDisposable Support
            protected override void Dispose(bool disposing)
            {
                // The base class is disposed first. This class keeps its own flag separately from
                // the private base flag.
                base.Dispose(disposing);

                if (_disposed)
                {
                    return;
                }

                _disposed = true;
            }
            #endregion
        }

        #endregion
    }
}
