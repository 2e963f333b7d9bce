using System;
using DataAccess;

namespace E
{
    /// <summary>
    /// Reports a command's error on the console (the tool runs without windows for most commands):
    /// the message, or for a fatal error the full report with versions and stack traces, as
    /// Renlaza.FXWF.ErrorDialog.ShowFatalError shows them in a window. (Program calls it E.Eq.)
    /// </summary>
    public static class ErrorPrinter
    {
        public static void Print(Exception exception, bool fatal)
        {
            Console.Error.WriteLine(fatal ? ExceptionReport.BuildReport(exception) : exception.Message);
        }
    }
}
