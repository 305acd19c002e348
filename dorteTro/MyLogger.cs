using System.Diagnostics;
using Microsoft.Practices.Prism.Logging;

namespace dorteTro
{
    /// <summary>
    /// The bootstrapper's logger: Prism's messages go to the debug output.
    /// </summary>
    public class MyLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Debug.WriteLine(category + " (" + priority + "): " + message);
        }
    }
}
