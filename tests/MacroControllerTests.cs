/*
 * Tests MacroController with a fresh controller for each test, because xUnit creates a new class
 * instance for each fact. The constructor records every reported result name and error message
 * into lists that the assertions compare against.
 */
using System;
using System.Collections.Generic;

using Nit.Pelsario.Comm.Command;
using Nit.Pelsario.Comm.MacroManager;
using Nit.Pelsario.Comm.SessionManager;
using Xunit;

namespace Nit.Pelsario.Comm.Tests
{
    public class MacroControllerTests
    {
        private MacroController controller = new MacroController();
        private List<string> results = new List<string>();
        private List<string> errors = new List<string>();

        public MacroControllerTests()
        {
            controller.OnMacroResult += delegate(Session session) { results.Add(session.Name); };
            controller.OnMacroError += delegate(Core.Core.Error error) { errors.Add(error.Message); };
        }

        [Fact]
        public void SameMacroRunsTwiceReportingOneResultEachTime()
        {
            Macro macro = controller.CreateMacro("Login");

            Assert.True(controller.Execute(macro));
            Assert.True(controller.Execute(macro));

            Assert.Equal(new[] { "Login", "Login" }, results);
            Assert.Empty(errors);
        }

        [Fact]
        public void EmptyNameReportsErrorAndFreesController()
        {
            // An empty name fails and reports exactly one non-empty error. The Logout run that
            // follows shows the controller still accepts later macros.
            Assert.False(controller.Execute(controller.CreateMacro("")));
            Assert.Single(errors);
            Assert.False(string.IsNullOrEmpty(errors[0]));
            Assert.Empty(results);

            Assert.True(controller.Execute(controller.CreateMacro("Logout")));
            Assert.Equal(new[] { "Logout" }, results);
        }

        [Fact]
        public void ThrowingErrorSubscriberLeavesControllerFree()
        {
            // Afterwards errors holds one entry, which shows the recording handler ran even though
            // this handler made Execute throw.
            controller.OnMacroError += delegate(Core.Core.Error error) { throw new InvalidOperationException("subscriber failed"); };

            Assert.Throws<InvalidOperationException>(delegate() { controller.Execute(controller.CreateMacro("")); });

            Assert.True(controller.Execute(controller.CreateMacro("Logout")));
            Assert.Single(errors);
        }

        [Fact]
        public void ExecuteFromResultSubscriberIsRefused()
        {
            Exception refused = null;
            controller.OnMacroResult += delegate(Session session)
            {
                // The exception from the nested Execute is captured so it can be checked after the
                // outer call returns. Inner never reaches results.
                refused = Assert.Throws<Exception>(delegate() { controller.Execute(controller.CreateMacro("Inner")); });
            };

            Assert.True(controller.Execute(controller.CreateMacro("Outer")));

            Assert.Equal("Another macro is already running", refused.Message);
            Assert.Equal(new[] { "Outer" }, results);
        }

        [Fact]
        public void ThrowingResultSubscriberIsReportedAsError()
        {
            controller.OnMacroResult += delegate(Session session) { throw new InvalidOperationException("subscriber failed"); };

            // A throwing result subscriber makes the run fail, and it is reported as an error
            // carrying the subscriber's exception message.
            Assert.False(controller.Execute(controller.CreateMacro("Login")));
            Assert.Equal(new[] { "subscriber failed" }, errors);

            // The throwing subscriber stays attached, so every later run also fails and adds one
            // more error.
            Assert.False(controller.Execute(controller.CreateMacro("Logout")));
            Assert.Equal(2, errors.Count);
        }
    }
}
