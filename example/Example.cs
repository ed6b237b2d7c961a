/*
 * Runs each command-line argument as a named macro through a MacroController, printing what
 * Execute returns and any result or error the controller reports.
 */
#:project ../src/MacroManager.csproj

using System;

using Nit.Pelsario.Comm.MacroManager;
using Nit.Pelsario.Comm.SessionManager;

// The handlers are attached before the loop, so the first macro's events are already printed.
MacroController controller = new MacroController();
controller.OnMacroResult += new MacroController.OnMacroResultEventHandler(PrintResult);
controller.OnMacroError += new MacroController.OnMacroErrorEventHandler(PrintError);

foreach (string name in args)
{
    Console.WriteLine("Execute(\"" + name + "\") returned " + controller.Execute(controller.CreateMacro(name)));
}

void PrintResult(Session session)
{
    Console.WriteLine("result: " + session.Name);
}

void PrintError(Nit.Pelsario.Comm.Core.Core.Error error)
{
    Console.WriteLine("error: " + error.Message);
}
