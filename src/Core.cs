/*
 * Holds Error, which carries a message fixed at construction and is passed to error subscribers.
 */
namespace Nit.Pelsario.Comm.Core
{
    public class Core
    {
        public class Error
        {
            public Error(string message)
            {
                Message = message;
            }

            public string Message { get; private set; }
        }
    }
}
