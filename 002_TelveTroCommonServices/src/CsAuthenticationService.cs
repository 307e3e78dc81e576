namespace TelveTro.Common.Services
{
    using System;
    using System.Security.Principal;
    
    using Microsoft.Practices.CompositeUI.Services;

    /// <summary>
    /// This is a copy of Microsoft.Practices.CompositeUI.Services.AuthenticationService since
    /// we normally do not use this particular service
    /// </summary>
    public class CSAuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Only sets the principal policy; it performs no credential check and never throws
        /// CSAuthenticationFailedException.
        /// </summary>
        void IAuthenticationService.Authenticate()
        {
            // By default the AppDomain Principal property is null until the Principal policy
            // is set or the AppDomain.GetThreadPrincipal() is called. In order to have principal behaviours
            // like (HttpContext.Current.User.Identity.Name) in Windows applications we need to apply
            // the windows principal policy using this call:
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
        }
    }

    /// <summary>
    /// Carries only a message; nothing in this service raises it.
    /// </summary>
    public class CSAuthenticationFailedException : Exception
    {
        public CSAuthenticationFailedException(string s)
            : base(s)
        {

        }
    }
}
