using System;
using System.Globalization;
using System.IO;

/// <summary>
/// Optional append-only debug log in the temp folder; disabled until SetEnabled(true) is called.
/// </summary>
internal sealed class DebugLog
{
    private static bool isEnabled = false;
    private static string logFilePath = Path.GetTempPath() + @"sdklogfile.txt";

    //ctor
    public DebugLog()
    {}
    internal static void SetEnabled(bool enabled)
    {
        isEnabled = enabled;
    }
    internal static void WriteLog(string message)
    {
        try
        {
            if (isEnabled && !logFilePath.Equals(string.Empty))
            {
                // The file is created and its handle disposed at once so AppendText below opens a
                // closed file.
                if (!File.Exists(logFilePath))
                {
                    System.IO.File.Create(logFilePath).Dispose();
                } ////--IF END

                using (StreamWriter writer = File.AppendText(logFilePath))
                {
                    // A fixed en-US culture keeps the timestamp format the same whatever the
                    // machine's locale.
                    writer.WriteLine(@"Log entry : " + DateTime.Now.ToString(@"yyyy/MM/dd HH:mm:ss", new CultureInfo(@"en-US"))
                                + @" : " + message);
                    writer.Flush();
                } //--USING END
            } ////--IF END
        }
        catch (Exception)
        {
            //No need to log exception this API can be used for end users purpose too
        }
        //--TRY-CATCH END
    } //--~~~

    /// <summary>
    /// Intentionally does nothing; calls to it write no log entry.
    /// </summary>
    internal static void Mark (string message)
    {
    } //--~~~
} //--CLASS END
