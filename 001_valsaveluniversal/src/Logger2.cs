/*
 * Writes timestamped log lines to a file in the temp directory and can forward structured log
 * entries to a device controller's listener on a new thread. Logger2 keeps its switch, file path
 * and controller in static fields, so lines are written only after SetLoggingEnabled(true) and
 * entries are forwarded only after SetDeviceController. DeviceCommand builds hex TLV-style command
 * packets under the state lock and queues them through the terminal controller. MessageBase holds
 * the codes and buffers shared by message types and leaves the state checks to subclasses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Threading;
using Lorbetix.ValsaVel.ClassicDesktop;

internal sealed partial class Logger2
{
    /// <summary>
    /// Static, so all callers share one switch and one log file; it stays false until
    /// SetLoggingEnabled(true).
    /// </summary>
    static private Boolean SAVE_TO_LOG = false;
    static private String LOG_FILE = Path.GetTempPath() + "log.txt";
    static private ValsaVelController POSController = null;

    static internal void SetLoggingEnabled(Boolean enable)
    {
        SAVE_TO_LOG = enable;
    }

    static internal void SetDeviceController(ValsaVelController controller)
    {
        POSController = controller;
    }

    /// <summary>
    /// Appends one line made of a brace, the quoted timestamp and then the message; the FFF format
    /// drops trailing zero digits of the fraction. Any exception is swallowed, so a logging failure
    /// never reaches the caller.
    /// </summary>
    static internal void WriteLog(string message)
    {
        try
        {
            if (SAVE_TO_LOG && !LOG_FILE.Equals(string.Empty))
            {
                if (!File.Exists(LOG_FILE))
                {
                    File.Create(LOG_FILE).Dispose();
                }
                using (StreamWriter sw = File.AppendText(LOG_FILE))
                {
                    sw.WriteLine("{ \"" + DateTime.Now.ToString("d/M/yyyy HH:mm:ss.FFF", new CultureInfo("en-US")) + "\" : \"" + message);
                    sw.Flush();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Writes the same file line as WriteLog with TAG put before the message, and also forwards an
    /// entry to the controller's listener when one is set. The timestamp is taken once so both
    /// copies carry the same value.
    /// </summary>
    static internal void WriteLogEntry(String TAG, String message, MessageKind level)
    {
        String timestamp = DateTime.Now.ToString("d/M/yyyy HH:mm:ss.FFF", new System.Globalization.CultureInfo("en-US"));
        try
        {
            if (SAVE_TO_LOG && !LOG_FILE.Equals(string.Empty))
            {
                if (!File.Exists(LOG_FILE))
                {
                    File.Create(LOG_FILE).Dispose();
                }
                using (StreamWriter sw = File.AppendText(LOG_FILE))
                {
                    sw.WriteLine("{ \"" + timestamp + "\" : \"" + TAG + message);
                    sw.Flush();
                }
            }
        }
        catch (Exception)
        {
        }

        // The forwarded entry always holds the timestamp. FUNCTION and CALLBACK entries add the
        // level, a name cut from TAG and the trimmed message, under different name keys.
        // EXTRA_DEBUG_MESSAGE adds a cut-down message, and other levels send only the timestamp.
        if (POSController != null && POSController.listener != null)
        {
            var thread_data = new LogContext();
            thread_data.Fields = new Dictionary<string, object>();
            DictionaryHelper.Put(thread_data.Fields, UiText.LookupText205, timestamp);
            if (level == MessageKind.FUNCTION)
            {
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText206, level);
                // Passes Slice the position just after TAG's last '.' and the position of its last
                // double quote to take the name.
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText207, DictionaryHelper.Slice(TAG, TAG.LastIndexOf(".") + 1, TAG.LastIndexOf("\"")));
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText209, ConfigBuilder.MessageText(message).Trim());
            }
            else if (level == MessageKind.CALLBACK)
            {
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText206, level);
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText208, DictionaryHelper.Slice(TAG, TAG.LastIndexOf(".") + 1, TAG.LastIndexOf("\"")));
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText209, ConfigBuilder.MessageText(message).Trim());
            }
            else if (level == MessageKind.EXTRA_DEBUG_MESSAGE)
            {
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText206, level);
                string log = ConfigBuilder.MessageText(message).Trim();
                // Narrows the message in three cuts: from after the marker key, then up to the
                // first quote, then up to the first closing brace. Each cut tests IndexOf > 0, so
                // a match at position 0, or no match, leaves the text unchanged.
                if (log.IndexOf(UiText.LookupText209 + "\":\"") > 0)
                    log = DictionaryHelper.Slice(log, log.IndexOf(UiText.LookupText209 + "\":\"") + DictionaryHelper.GetLength(UiText.LookupText209) + 1);
                if (log.IndexOf("\"") > 0)
                    log = DictionaryHelper.Slice(log, 0, log.IndexOf("\""));
                if (log.IndexOf("}") > 0)
                    log = DictionaryHelper.Slice(log, 0, log.IndexOf("}"));
                DictionaryHelper.Put(thread_data.Fields, UiText.LookupText209, log);
            }
            // Starts the entry on its own new thread, so the caller does not wait on the listener.
            new Thread(thread_data.Run).Start();
        }
    }

    internal static void NoOperation(String log)
    { }

    private sealed partial class LogContext
    {
        public Dictionary<string, Object> Fields;
    }
}

/// <summary>
/// Sends enable or disable commands to the terminal; each request is built as hex text, converted
/// to bytes and queued.
/// </summary>
internal sealed class DeviceCommand : RequestHandlerBase
{
    internal DeviceCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Holds State.syncLock and returns silently if the state is not ready. The command is "00FE"
    /// when enabled and "00FF" otherwise, sent under tag dzz with its byte length, which is 2 for 4
    /// hex characters.
    /// </summary>
    internal void SendStatusCommand(bool enabled)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
                return;
            String data = string.Empty;
            String cmd;
            if (enabled)
                cmd = "00FE";
            else
                cmd = "00FF";

            data += TagTable.dzz + HexCodec.EncodeLength(cmd.Length / 2) + cmd;
            // Resets the retry count and records the packet as the pending request before queueing
            // it.
            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786932, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(data));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }

    /// <summary>
    /// Same command as SendStatusCommand, optionally followed by POS_SET_TAG under tag ecf. A
    /// non-hex tag string raises INPUT_INVALID_FORMAT, and a non-empty one that parses to no TLV
    /// nodes raises INVALID_TLV_FORMAT; either way nothing is queued.
    /// </summary>
    internal void SendCommandWithData(bool enabled, String POS_SET_TAG)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
                return;

            String data = string.Empty;
            String cmd;
            if (enabled == true)
                cmd = "00FE";
            else
                cmd = "00FF";

            data += TagTable.dzz + HexCodec.EncodeLength(cmd.Length / 2) + cmd;

            if (!HexCodec.IsHexString(POS_SET_TAG))
            {
                Session.RaiseError(ErrorCode4.INPUT_INVALID_FORMAT, "Invalid hex format");
                return;
            }

            if (POS_SET_TAG != null && !POS_SET_TAG.Equals(string.Empty))
            {
                if (TlvReader.ParseNodeTree(POS_SET_TAG).Count == 0)
                {
                    Session.RaiseTlvStatus(TlvStatus.INVALID_TLV_FORMAT);
                    return;
                }
                // The length is the tag's byte count, half its number of hex characters.
                data += TagTable.ecf + HexCodec.EncodeLength(POS_SET_TAG.Length / 2) + POS_SET_TAG;
            }

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786932, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(data));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
 
/// <summary>
/// Base class for messages that stores the command code, data length, request and response buffers
/// and signature, while subclasses define the open, close, ready, validity and processing
/// behaviour.
/// </summary>
internal abstract class MessageBase
{
    public bool Enabled;
    private int command_code;
    private int data_length;
    private byte[] request_buffer;
    private byte[] response_buffer;
    public byte[] Signature;
    public int Attempts;
    private int pending_count;

    abstract public bool IsOpen();

    abstract public void Close();

    abstract public bool IsReady();

    abstract public bool TryProcess(bool event_result, int error_code);

    abstract public bool IsValid(int input);

    abstract public void SetState(int onlineResult, int tlvFromHost);

    public bool IsEnabled()
    {
        return Enabled;
    }

    /// <summary>
    /// True only when pending_count is positive.
    /// </summary>
    public bool HasPendingData()
    {
        if (pending_count > 0)
            return true;
        return false;
    }

    public int GetCommandCode()
    {
        return command_code;
    }
    public void SetCommandCode(int code)
    {
        this.command_code = code;
    }
    public byte[] GetRequestBuffer()
    {
        return request_buffer;
    }
    public void SetRequestBuffer(byte[] buffer)
    {
        this.request_buffer = buffer;
    }
    public int GetDataLength()
    {
        return data_length;
    }
    public void SetDataLength(int length)
    {
        this.data_length = length;
    }
    public byte[] GetResponseBuffer()
    {
        return response_buffer;
    }
    public void SetResponseBuffer(byte[] buffer)
    {
        this.response_buffer = buffer;
    }
    public byte[] GetSignature()
    {
        return Signature;
    }
}
