/*
 * Exposes to COM a controller that runs one macro at a time and relays its internal result and
 * error notifications as COM events. Execute marks the controller busy, subscribes to the macro's
 * internal events, remembers the macro and starts it. When a result or error arrives, the matching
 * public event is raised, then the busy flag is cleared and the handlers are detached so another
 * macro can run.
 */
using System;
using System.Runtime.InteropServices;

using Nit.Pelsario.Comm.Core;
using Nit.Pelsario.Comm.Command;
using Nit.Pelsario.Comm.SessionManager;

namespace Nit.Pelsario.Comm.MacroManager
{
    /// <summary>
    /// COM clients receive OnMacroResult and OnMacroError through the IMacroControllerEvents
    /// dispatch interface named here.
    /// </summary>
    [ComSourceInterfaces(typeof(IMacroControllerEvents))]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5E375234-B514-4c69-AC14-BF81A31B3743")]
    public class MacroController
    {
        [Guid("06970F6B-092C-4814-A92B-D984323A1E70")]
        public delegate void OnMacroResultEventHandler(Session sessionResult);

        [Guid("650B058D-89B8-4b10-B5D0-2560A787D632")]
        public delegate void OnMacroErrorEventHandler(Core.Core.Error error);
		
        [DispId(5)]
        public event OnMacroResultEventHandler OnMacroResult;
        [DispId(6)]
        public event OnMacroErrorEventHandler OnMacroError;
		
		[ComVisible(false)]
		private bool macroInExecution = false;
        [ComVisible(false)]
		private Macro macroObjInExecution = null;
		
		public MacroController()
        {

        }

        [DispId(3)]
        public Macro CreateMacro(string name)
        {
            return new Macro(name);
        }

        [DispId(4)]
        public bool Execute(Macro macro)
        {
			if (!macroInExecution)
			{
				// Set before starting the macro so any Execute call made before completion is
				// rejected.
				macroInExecution = true;
				macro.OnInternalMacroResult += new Macro.OnInternalMacroResultEventHandler(macro_OnInternalMacroResult);
				macro.OnInternalMacroError += new Macro.OnInternalMacroErrorEventHandler(macro_OnInternalMacroError);
				macroObjInExecution = macro;

				// The return value is whatever the macro's own Execute reports; the final outcome
				// comes back through the two internal events.
				return macro.Execute();
			}
			else
			{
                throw new Exception("Another macro is already running");
			}
		}

        [ComVisible(false)]
        void macro_OnInternalMacroResult(Session sessionResult)
        {
			try 
			{
                if (OnMacroResult != null)
                    OnMacroResult(sessionResult);

                this.macroInExecution = false;
                
                if (macroObjInExecution != null)
                {
                    // A freshly created delegate still removes the earlier subscription, because
                    // delegates compare equal when target and method match.
                    macroObjInExecution.OnInternalMacroResult -= new Macro.OnInternalMacroResultEventHandler(macro_OnInternalMacroResult);
                    macroObjInExecution.OnInternalMacroError -= new Macro.OnInternalMacroErrorEventHandler(macro_OnInternalMacroError);
                    macroObjInExecution = null;
                }
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

        [ComVisible(false)]
        void macro_OnInternalMacroError(Core.Core.Error error)
        {
			try 
			{
                if (OnMacroError != null)
                    OnMacroError(error);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
                // Placed in finally so the controller is freed even when an OnMacroError
                // subscriber throws.
                this.macroInExecution = false;

                if (macroObjInExecution != null)
                {
                    macroObjInExecution.OnInternalMacroResult -= new Macro.OnInternalMacroResultEventHandler(macro_OnInternalMacroResult);
                    macroObjInExecution.OnInternalMacroError -= new Macro.OnInternalMacroErrorEventHandler(macro_OnInternalMacroError);
                    macroObjInExecution = null;
                }
			}
        }
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3769316F-0C8A-44FF-B33B-8673FF355EF4")]
    public interface IMacroControllerEvents
    {
		[DispId(1)]
        void OnMacroResult(Session sessionResult);
		
		[DispId(2)]
        void OnMacroError(Core.Core.Error error);
    }
}
