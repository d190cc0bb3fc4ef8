using System.Diagnostics;

namespace FendaRex.Solmeza.Helpers
{
    /// <summary>
    /// Records errors caught in the pages
    /// </summary>
    public static class AppLogger
    {
        public static void RecordAppMethodError(string className, string methodName, string stackTrace, string message)
        {
            // Debug.WriteLine is dropped from builds without DEBUG defined, so release builds
            // record nothing.
            Debug.WriteLine("Error in " + className + "." + methodName + ": " + message + "\n" + stackTrace);
        }
    }
}
