/*
 * Carries the name of an executed macro, fixed at construction.
 */
namespace Nit.Pelsario.Comm.SessionManager
{
    public class Session
    {
        public Session(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
