/*
 * Drives the change-password form against a fake security service to check the calls a password
 * change makes. The fake Server, a remoting proxy for ISecurityService, logs each method name and
 * grants a session only for the old password. The test fills the form's private text boxes and
 * invokes its private OK handler through reflection, as a click would.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using TelveTro.Common.Security;
using TelveTro.Practice.Presentation.OpenFirm;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P076
{
    public class ChangePasswordTests
    {
        /// <summary>A security server that knows the password "old" and records the calls made to it.</summary>
        private sealed class Server : RealProxy
        {
            public readonly List<string> Calls = new List<string>();
            public Server() : base(typeof(ISecurityService)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Calls.Add(call.MethodName);
                // Login's fifth argument is taken as the password: "old" yields the token "AUTH"
                // and anything else null; ChangePassword and Logout answer true, and every other
                // call gets null.
                object result = call.MethodName == "Login" ? ((string)call.Args[4] == "old" ? "AUTH" : null)
                    : call.MethodName == "ChangePassword" || call.MethodName == "Logout" ? (object)true : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void TheNewPasswordIsSetInASessionOpenedWithTheOldOne()
        {
            var server = new Server();
            // Installing the proxy as the current security service routes the form's calls to it.
            ServiceManager.CurrentSecurityService = (ISecurityService)server.GetTransparentProxy();
            using (var form = new ChangePasswordForm(1, 2, "Firm", "ann", true))
            {
                void Type(string field, string text) =>
                    ((TextBox)typeof(ChangePasswordForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = text;
                Type("_oldPassword", "old");
                Type("_newPassword", "N3w-secret");
                Type("_confirmPassword", "N3w-secret");
                typeof(ChangePasswordForm).GetMethod("OkClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

                // The requirement check comes first, then a login with the old password; the
                // change is made inside that session, which is then closed.
                Assert.Equal(new[] { "MeetsPasswordRequirements", "Login", "ChangePassword", "Logout" }, server.Calls);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("N3w-secret", form.NewPassword);
            }
        }
    }
}
