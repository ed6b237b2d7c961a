/*
 * Runs one named macro. A non-empty name produces a Session, which is raised through
 * OnInternalMacroResult, and Execute returns true. An empty name, or a result subscriber that
 * throws, sends the exception message through OnInternalMacroError, and Execute returns false.
 */
using System;

using Nit.Pelsario.Comm.SessionManager;

namespace Nit.Pelsario.Comm.Command
{
    public class Macro
    {
        public delegate void OnInternalMacroResultEventHandler(Session sessionResult);

        public delegate void OnInternalMacroErrorEventHandler(Core.Core.Error error);

        public event OnInternalMacroResultEventHandler OnInternalMacroResult;
        public event OnInternalMacroErrorEventHandler OnInternalMacroError;

        private string name;

        public Macro(string name)
        {
            this.name = name;
        }

        public bool Execute()
        {
            try
            {
                if (string.IsNullOrEmpty(name))
                    throw new Exception("The macro has no name");

                Session session = new Session(name);
                if (OnInternalMacroResult != null)
                    OnInternalMacroResult(session);
                return true;
            }
            catch (Exception ex)
            {
                // If an error subscriber throws, that exception is not caught here and propagates
                // out of Execute.
                if (OnInternalMacroError != null)
                    OnInternalMacroError(new Core.Core.Error(ex.Message));
                return false;
            }
        }
    }
}
