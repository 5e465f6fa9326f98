using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using valsavel_universal;
using Lorbetix.ValsaVel.ClassicDesktop;
using LORBETIX_BLUETOOTH;
using VelleRex;


internal sealed partial class TerminalController
{
    /// <summary>
    /// controller and session are static and shared by every instance, while syncLock belongs to
    /// each instance. Constructing an instance replaces controller for all of them.
    /// </summary>
    private static DeviceController controller;
    private static DeviceSession session;
    internal readonly Object syncLock = new Object();
    /// <summary>
    /// The packet queued most recently. SendControlByte resends copies of it.
    /// </summary>
    internal static Packet pendingRequest;
    internal static Packet previousRequest;
    internal static Int32 retryCount;
    private static Int32[] pageKeys = null;
    private static String[] pageTypes = null;
    private static String[] pageLabels = null;
    private static String[] pageData = null;
    private static String[] extraPages = null;
    private static Int32 pageIndex = 0;
    private static Int32 extraPageIndex = 0;
    private static Dictionary<Int32, String> pageResults;
    private static Byte[] chunkData = null;
    /// <summary>
    /// Created by SendDictionaryPayload and filled by the certificate and USB device list replies.
    /// </summary>
    internal static List<String> CollectedValues = null;
    private static Object keyBlock;
    private static Object keyPartOne;
    private static Object keyPartTwo;
    private static Object keyPartThree;
    internal Int32 Revision;
    internal List<ParsedFields> ConfigItems;

    internal TerminalController(DeviceController owner)
    {
        controller = owner;
    }
    /// <summary>
    /// 101 ascending values, indexable 0 to 100.
    /// </summary>
    internal static double[] CalibrationTable = new double[]
{
3.397, 3.442, 3.475, 3.5, 3.518, 3.534, 3.546, 3.555, 3.565, 3.573,
3.579, 3.584, 3.588, 3.596, 3.601, 3.605, 3.609, 3.613, 3.618, 3.621,
3.626, 3.629, 3.634, 3.637, 3.641, 3.644, 3.648, 3.651, 3.654, 3.657,
3.661, 3.663, 3.665, 3.669, 3.672, 3.675, 3.678, 3.681, 3.684, 3.688,
3.692, 3.695, 3.698, 3.702, 3.706, 3.71, 3.714, 3.717, 3.721, 3.726,
3.73, 3.734, 3.738, 3.743, 3.748, 3.753, 3.758, 3.763, 3.768, 3.773,
3.778, 3.784, 3.787, 3.795, 3.801, 3.806, 3.812, 3.819, 3.823, 3.83,
3.837, 3.843, 3.85, 3.856, 3.862, 3.869, 3.877, 3.884, 3.889, 3.899,
3.907, 3.914, 3.922, 3.932, 3.94, 3.948, 3.955, 3.966, 3.975, 3.982,
3.993, 4.002, 4.011, 4.022, 4.033, 4.043, 4.054, 4.066, 4.077, 4.092, 4.11
};
    internal static readonly String ApplicationId = StringTable3.gfm(461791314);
    /// <summary>
    /// Resends allowed per request before SendControlByte reports an error.
    /// </summary>
    private static readonly Int32 MaxRetries = 2;
    internal static readonly Byte DefaultChannel = 0;
    /// <summary>
    /// Piece size in bytes for SendDataChunk.
    /// </summary>
    private static readonly Int32 PageSize = 512;
    internal static readonly Int32 DefaultLimit = 100;
    internal static String LastResponseText = String.Empty;
    internal static String LastErrorText = String.Empty;
    internal static String LastStatusText = String.Empty;
    internal static Int32 LastState = -1;
    internal static String LastDataText = String.Empty;
    internal static Boolean HasPendingPrompt = false;
    internal static Boolean IsCardInserted = false;
    internal static Boolean IsPoweredOn = false;
    internal static Boolean IsBusy = false;
    internal static Boolean IsCashbackEnabled = false;
    internal static String PendingCommandText = String.Empty;
    internal static Boolean IsSuspended = false;
    internal static Boolean IsAborted = false;
    internal static Boolean SkipNextResponse = false;
    /// <summary>
    /// Set only by SendEncryptedData; the key exchange senders clear it.
    /// </summary>
    internal static Boolean IsFirstPacket = false;
    private static Boolean isPageMode = false;
    private static String contextFirst = String.Empty;
    private static String contextSecond = String.Empty;
    private static String contextThird = String.Empty;
    private static ContextState contextState = ContextState.sc;

    private void Log(String message) { }

    internal void SetPendingContext(String first, String second, String third, ContextState state)
    {
        contextFirst = first;
        contextSecond = second;
        contextThird = third;
        contextState = state;
    }

    /// <summary>
    /// The session is created only once, and later calls are ignored until CloseSession clears it.
    /// Context from SetPendingContext is copied in at creation, so later context changes do not
    /// reach an existing session.
    /// </summary>
    internal void CreateSession(ConnectionKind kind, MemoryStream firstStream, MemoryStream secondStream, MemoryStream thirdStream, EmptyHandler handler, ChannelOptions options, ResponseCallback callback, Boolean flag, Object state, Dictionary<String, String> settings, BluetoothPort port, DeviceProfile profile)
    {
        lock (syncLock)
        {
            if (session == null)
            {
                session = new DeviceSession(controller, this, kind, firstStream, secondStream, thirdStream, handler, options, callback, flag, state, settings, contextFirst, contextSecond, contextThird, contextState, port, profile);
            }
        }
    }

    internal void StopSession()
    {
        lock (syncLock)
        {
            if (session != null)
            {
                session.Reset();
            }
        }
    }

    /// <summary>
    /// Closes only when kind matches the open session. A mismatch raises pz and leaves the session
    /// open. Always returns 0.
    /// </summary>
    internal Int32 CloseSession(ConnectionKind kind)
    {
        lock (syncLock)
        {
            if (session == null)
            {
                return 0;
            }
            if (kind == session.GetKind())
            {
                if (session != null)
                {
                    session.Disconnect();
                    Log(StringTable3.gfm(461791321));
                    session = null;
                }
            }
            else
            {
                controller.RaiseError(ErrorCode4.pz, String.Empty);
            }
            return 0;
        }
    }

    internal ConnectionKind GetSessionState()
    {
        if (session != null)
        {
            return session.GetKind();
        }
        // cr stands for no session here.
        return ConnectionKind.cr;
    }

    internal void ClearPendingRequest()
    {
        pendingRequest = null;
    }

    /// <summary>
    /// Frame layout: bytes 3 and 4 hold the payload length, high byte first, and one checksum byte
    /// follows the first length + 5 bytes. For a length of 0x0102 (258), the body is 263 bytes, the
    /// checksum is frame[263], and the frame needs at least 264 bytes. A frame of 5 bytes or fewer,
    /// a frame too short for its length, or a checksum mismatch each ask for a resend at Critical
    /// priority.
    /// </summary>
    internal void ProcessIncomingFrame(Byte[] frame, Boolean silent)
    {
        Log(StringTable3.gfm(461791346) + BitConverter.ToString(frame));
        if (frame.Length > 5)
        {
            Int32 length = (frame[3] & 0xFF) * 256 + (frame[4] & 0xFF);
            if (frame.Length >= length + 6)
            {
                Byte[] body = new Byte[length + 5];
                Array.Copy(frame, 0, body, 0, body.Length);
                if (Checksum.Compute(body) == frame[body.Length])
                {
                    Packet received = new Packet(frame);
                    // Any code other than Blob461786528 ends the outstanding request unless silent
                    // is set. Only its code is kept in previousRequest, with channel and priority
                    // 0 and no payload. Packets with that one code leave pendingRequest in place,
                    // so its handler in DispatchResponse can queue it again.
                    if (!ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461786528) && !silent)
                    {
                        if (pendingRequest != null)
                        {
                            previousRequest = new Packet(pendingRequest.GetCode(), 0, 0, null);
                        }
                        pendingRequest = null;
                    }
                    // Status decides how far the packet goes. Pending raises prompt we and marks
                    // the device powered. Done continues only for the seven codes listed; any
                    // other Done packet raises prompt wf and stops here. Every other status clears
                    // IsPoweredOn and goes on to the priority checks.
                    if (received.GetStatus() == StatusCodes.Pending)
                    {
                        controller.RaiseRequestPrompt(PromptKind.we);
                        IsPoweredOn = true;
                    }
                    else if (received.GetStatus() == StatusCodes.Done)
                    {
                        if (!ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461785979) && !ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461786528) && !ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461787888) && !ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461785816) && !ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461784415) && !ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461785829) && !ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461785741))
                        {
                            controller.RaiseRequestPrompt(PromptKind.wf);
                            return;
                        }
                    }
                    else
                    {
                        IsPoweredOn = false;
                    }
                    // The priority byte of a received packet selects the action. Normal is
                    // dispatched by code, and Critical queues a copy of pendingRequest at Normal
                    // priority. High, AboveNormal, Elevated and Minimal raise errors, and Low is
                    // ignored.
                    if (received.GetPriority() == PriorityLevels.Normal)
                    {
                        DispatchResponse(received, silent);
                    }
                    else if (received.GetPriority() == PriorityLevels.Critical)
                    {
                        SendControlByte(PriorityLevels.Normal);
                    }
                    else if (received.GetPriority() == PriorityLevels.High)
                    {
                        controller.RaiseError(ErrorCode4.qb, StringTable3.gfm(461792141) + HexCodec.BytesToHex(received.GetCode()));
                    }
                    else if (received.GetPriority() == PriorityLevels.AboveNormal)
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                    }
                    else if (received.GetPriority() == PriorityLevels.Elevated)
                    {
                        // Elevated packets build an error text. The command echoed under edc picks
                        // the message, and an edc value that matches none of them leaves only the
                        // common prefix.
                        String message = String.Empty;
                        Byte[] payload = received.GetPayload();
                        String commandText = String.Empty;
                        if (payload != null && payload.Length > 0)
                        {
                            commandText = TlvReader.FindNodeSorted(TlvReader.ReadNodes(payload), TagTable.edc).Value;
                            if (commandText != null)
                            {
                                Byte[] commandBytes = HexCodec.HexToBytes(commandText);
                                if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786567) || ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786572))
                                {
                                    message = StringTable3.gfm(461832178);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786386))
                                {
                                    message = StringTable3.gfm(461832112);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786306))
                                {
                                    message = StringTable3.gfm(461831997);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461785692))
                                {
                                    message = StringTable3.gfm(461823342);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461785767))
                                {
                                    message = StringTable3.gfm(461831291);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786156))
                                {
                                    message = StringTable3.gfm(461831236);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786200))
                                {
                                    message = StringTable3.gfm(461831321);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786852))
                                {
                                    message = StringTable3.gfm(461830479);
                                }
                                else if (DictionaryHelper2.AreEqual(commandText, StringTable3.gfm(461792234)))
                                {
                                    message = StringTable3.gfm(461792247);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786666))
                                {
                                    message = StringTable3.gfm(461792017);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786640))
                                {
                                    message = StringTable3.gfm(461792067);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787012))
                                {
                                    message = StringTable3.gfm(461792084);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461784208))
                                {
                                    message = UiText.LookupText39;
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787056) || ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787082))
                                {
                                    message = StringTable3.gfm(461792123);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786914))
                                {
                                    message = StringTable3.gfm(461791891);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.ByteLiteral242))
                                {
                                    message = UiText.LookupText44;
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786684))
                                {
                                    message = StringTable3.gfm(461791919);
                                }
                                message = StringTable3.gfm(461826736) + message;
                            }
                        }
                        // For the Blob461784873 code, the packet code and the command are appended
                        // to the message.
                        if (ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461784873))
                        {
                            message += StringTable3.gfm(461791753) + HexCodec.BytesToHex(received.GetCode()) + StringTable3.gfm(461791782) + commandText + StringTable3.gfm(461805609);
                        }
                        // For Blob461787844 packets, the command is appended only when the ekt
                        // value equals ApplicationId.
                        if (ByteArrayComparer2.CompareBytes(received.GetCode(), ConstantTable.Blob461787844) && payload != null && payload.Length > 0)
                        {
                            String appId = TlvReader.FindNodeSorted(TlvReader.ReadNodes(payload), TagTable.ekt).Value;
                            if (appId != null && DictionaryHelper2.AreEqual(appId, ApplicationId))
                            {
                                message += StringTable3.gfm(461791811) + commandText + StringTable3.gfm(461805609);
                            }
                        }
                        controller.RaiseError(ErrorCode4.sp, message);
                    }
                    else if (received.GetPriority() == PriorityLevels.Low)
                    {
                    }
                    else if (received.GetPriority() == PriorityLevels.Minimal)
                    {
                        controller.RaiseError(ErrorCode4.se, String.Empty);
                    }
                    EmptyByteSink.Consume(received.GetPayload());
                }
                else
                {
                    SendControlByte(PriorityLevels.Critical);
                }
            }
            else
            {
                SendControlByte(PriorityLevels.Critical);
            }
        }
        else
        {
            SendControlByte(PriorityLevels.Critical);
        }
    }

    /// <summary>
    /// Routes a Normal-priority packet by its code. Most handlers reply with a fixed
    /// acknowledgement code: Normal priority when the packet was accepted, AboveNormal on the
    /// rejection paths. With silent set, acknowledgements still go out but most controller events
    /// are withheld.
    /// </summary>
    internal void DispatchResponse(Packet packet, Boolean silent)
    {
        Log(StringTable3.gfm(461791856));
        List<TlvNode> nodes = TlvReader.ReadNodes(packet.GetPayload());
        // A payload with no TLV nodes is accepted only for the four key-injection codes, whose
        // payload is a single status byte checked further down. Any other code is refused at
        // AboveNormal.
        if (nodes == null && !ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786033) && !ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786059) && !ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786077) && !ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786103))
        {
            SendControlByte(PriorityLevels.AboveNormal);
        }
        else
        {
            // A debug text is forwarded as a power-save timer event, stamped in a fixed culture so
            // the format does not depend on the machine's culture.
            String debugText = TlvReader.FindNodeSorted(nodes, TagTable.enx).Value;
            if (debugText != null)
            {
                Dictionary<String, Object> debugInfo = new Dictionary<String, Object>();
                DictionaryHelper2.SetValue(debugInfo, UiText.LookupText205, (Object)DateTime.Now.ToString(StringTable3.gfm(461805460), new CultureInfo(StringTable3.gfm(461805499))));
                DictionaryHelper2.SetValue(debugInfo, UiText.LookupText206, (Object)MessageKind.EXTRA_DEBUG_MESSAGE);
                DictionaryHelper2.SetValue(debugInfo, UiText.LookupText209, (Object)debugText);
                controller.RaisePowerSaveTimer(debugInfo);
            }
            // An edy error text on one of the codes listed below is answered with that code's
            // acknowledgement, reported as an error, and processing stops there. For any other
            // code, acknowledged becomes false and the packet falls through to its usual handler;
            // some of those read edy themselves. These code pairs must match the acknowledgement
            // codes used in the handlers below.
            String errorText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
            if (errorText != null)
            {
                Boolean acknowledged = true;
                if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787901))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787658, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461820452))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787671, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787676))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787689, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787702))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787715, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786598))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786616))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786373, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786404))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786417, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786430))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786443, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786474))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786487, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786262))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786275, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786280))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786293, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786324))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786337, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786350))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786363, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786182))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786226))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786239, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787012))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787025, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784208))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784221, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787056))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787069, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787082))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787095, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786888))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786901, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786914))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786927, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral242))
                {
                    SendRawRequestWithoutData(ConstantTable.ByteLiteral243, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787002))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786759, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786764))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786777, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786878))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786640))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786653, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786666))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786679, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786684))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786697, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785456))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785469, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785244))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785257, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785288))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785301, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786002))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786015, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784172))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784185, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784966))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784979, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785935))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785940, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785953))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785966, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785979))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785728, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785829))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785842, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785741))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785754, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785785))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785798, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785617))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785630, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785643))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785648, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785718))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784066))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784079, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784084))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784097, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral258))
                {
                    SendRawRequestWithoutData(ConstantTable.ByteLiteral259, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784930))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784943, PriorityLevels.Normal);
                }
                else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784948))
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784705, PriorityLevels.Normal);
                }
                else
                {
                    acknowledged = false;
                }
                if (acknowledged)
                {
                    controller.RaiseError(HexCodec.MessageError(errorText), HexCodec.HexToText(errorText));
                    return;
                }
            }
            if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787844))
            {
                new StatusReportSender(controller, this, session).SendStatusReport(nodes, silent, packet);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787870))
            {
                new ec(controller, this, session).bfq(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787901))
            {
                new ResetOperation(controller, this, session).ResetAndNotify(silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461820452))
            {
                new TerminalMessageHandler(controller, this, session).ApplyUserInterfaceMessage(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787676) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787702))
            {
                // The acknowledgement code depends on connection state: cs with BASS_THREE_CHANNEL
                // uses Blob461787715, every other state Blob461787689. A missing or unparsable
                // level is refused at AboveNormal on Blob461787689 in every state.
                try
                {
                    Int32 level = IntParser.ParseInt(TlvReader.FindNodeSorted(nodes, TagTable.edx).Value, 16);
                    if (controller.GetCurrentStateKind() == ConnectionKind.cs && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461787715, PriorityLevels.Normal);
                    }
                    else
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461787689, PriorityLevels.Normal);
                    }
                    if (!silent)
                    {
                        controller.RaiseRequestSelectAccountType(level);
                    }
                }
                catch (Exception e)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787689, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787720))
            {
                try
                {
                    String levelText = TlvReader.FindNodeSorted(nodes, TagTable.ehr).Value;
                    // The leading part of ehr selects the level and the part after it the source.
                    // Both are hex.
                    Int32 levelCode = IntParser.ParseInt(DictionaryHelper2.Substring(levelText, 0, 2), 16);
                    Int32 sourceCode = IntParser.ParseInt(DictionaryHelper2.Substring(levelText, 2, 4), 16);
                    LevelSource2? level = null;
                    switch (levelCode)
                    {
                        case 1:
                            level = LevelSource2.ib;
                            break;
                        case 2:
                            level = LevelSource2.id;
                            break;
                        case 3:
                            level = LevelSource2.ie;
                            break;
                        case 4:
                            level = LevelSource2.ig;
                            break;
                        case 5:
                            level = LevelSource2.ih;
                            break;
                        case 6:
                            level = LevelSource2.ij;
                            break;
                        default:
                            // An unknown level or source ends handling. Only the
                            // cs/BASS_THREE_CHANNEL state sends a refusal; other states get no
                            // reply.
                            if (controller.GetCurrentStateKind() == ConnectionKind.cs && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL)
                            {
                                SendRawRequestWithoutData(ConstantTable.Blob461787733, PriorityLevels.AboveNormal);
                            }
                            return;
                    }
                    FlagSource? source = null;
                    switch (sourceCode)
                    {
                        case 1:
                            source = FlagSource.qd;
                            break;
                        case 2:
                            source = FlagSource.qf;
                            break;
                        default:
                            if (controller.GetCurrentStateKind() == ConnectionKind.cs && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL)
                            {
                                SendRawRequestWithoutData(ConstantTable.Blob461787733, PriorityLevels.AboveNormal);
                            }
                            return;
                    }
                    // Only the cs/BASS_THREE_CHANNEL state acknowledges this code at all.
                    if (controller.GetCurrentStateKind() == ConnectionKind.cs && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461787733, PriorityLevels.Normal);
                    }
                    if (!silent)
                    {
                        // level and source always hold values here, since every unmatched code
                        // returns above.
                        controller.RaiseUpdateFirmwareResult(level.Value);
                        controller.RaiseRequestUpdateFirmware(source.Value);
                    }
                }
                catch (Exception e)
                {
                    if (controller.GetCurrentStateKind() == ConnectionKind.cs && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461787733, PriorityLevels.AboveNormal);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461827547))
            {
                // An edy message takes precedence over an ecb result, which takes precedence over
                // an eas mode. Modes 0 and 8, and anything above 10, fall to the error path.
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                String modeText = TlvReader.FindNodeSorted(nodes, TagTable.eas).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (messageText != null)
                {
                    controller.RaiseError(ErrorCode4.tm, HexCodec.HexToText(messageText));
                }
                else if (resultText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        switch (code)
                        {
                            case 0:
                                controller.RaiseStartPairingResult(true);
                                break;
                            case 1:
                                controller.RaiseStartPairingResult(false);
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else if (modeText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(modeText, 16);
                        switch (code)
                        {
                            case 1:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.SWIPE);
                                break;
                            case 2:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.INSERT);
                                break;
                            case 3:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.SWIPE_OR_INSERT);
                                break;
                            case 4:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.TAP);
                                break;
                            case 5:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.SWIPE_OR_TAP);
                                break;
                            case 6:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.INSERT_OR_TAP);
                                break;
                            case 7:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP);
                                break;
                            case 9:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY);
                                break;
                            case 10:
                                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.QR_CODE);
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786585))
            {
                controller.RaiseRequestCheckCard(valsavel_universal.CheckCardMode.SWIPE);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786598))
            {
                new ResponseHandler(controller, this, session).ProcessRecords(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786616))
            {
                new wf(controller, this, session).ggu(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786640))
            {
                new CheckCardModeHandler(controller, this, session).HandleCheckCardMode(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786399))
            {
                // An ecb result takes precedence over a dzz status. Result 0 raises protocol data
                // nx with an empty map, and result 1 raises nothing.
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String typeText = TlvReader.FindNodeSorted(nodes, TagTable.eds).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (resultText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (success)
                        {
                            Dictionary<String, String> data = new Dictionary<String, String>();
                            controller.RaiseProtocolData(ProtocolMode.nx, data);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (!success)
                        {
                            if (messageText != null)
                            {
                                controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461790602) + HexCodec.HexToText(messageText) + StringTable3.gfm(461805609));
                            }
                            else
                            {
                                controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461790706));
                            }
                        }
                        else if (!silent)
                        {
                            // Type 0 maps to sn and type 2 to sp. Type 1, any other value and a
                            // missing type all give so. In the cs/BASS_THREE_CHANNEL state an sp
                            // result is not reported.
                            sl result = sl.so;
                            if (typeText != null)
                            {
                                Int32 type = Convert.ToInt32(typeText, 16);
                                if (type == 0)
                                {
                                    result = sl.sn;
                                }
                                else if (type == 1)
                                {
                                    result = sl.so;
                                }
                                else if (type == 2)
                                {
                                    result = sl.sp;
                                }
                                else
                                {
                                    result = sl.so;
                                }
                            }
                            if (controller.GetCurrentStateKind() != ConnectionKind.cs || DeviceController.GetDefaultMode() != AudioChannelMode.BASS_THREE_CHANNEL || result != sl.sp)
                            {
                                controller.RaiseLedStatus(result);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786404))
            {
                // The acknowledgement is queued before the event is raised. Mode 7 is acknowledged
                // as accepted but reported as tm, and unknown modes are refused.
                String modeText = TlvReader.FindNodeSorted(nodes, TagTable.ecv).Value;
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.dyz).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.eaj).Value;
                String thirdText = TlvReader.FindNodeSorted(nodes, TagTable.dyt).Value;
                String fourthText = TlvReader.FindNodeSorted(nodes, TagTable.edf).Value;
                if (modeText == null)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786417, PriorityLevels.AboveNormal);
                }
                else
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(modeText, 16);
                        ProtocolMode mode;
                        switch (code)
                        {
                            case 0:
                                mode = ProtocolMode.nv;
                                break;
                            case 1:
                                mode = ProtocolMode.nx;
                                break;
                            case 2:
                                mode = ProtocolMode.ny;
                                break;
                            case 3:
                                mode = ProtocolMode.@nz;
                                break;
                            case 4:
                                mode = ProtocolMode.nw;
                                break;
                            case 5:
                                mode = ProtocolMode.oa;
                                break;
                            case 6:
                                mode = ProtocolMode.ob;
                                break;
                            case 7:
                                SendRawRequestWithoutData(ConstantTable.Blob461786417, PriorityLevels.Normal);
                                controller.RaiseError(ErrorCode4.tm, String.Empty);
                                return;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461786417, PriorityLevels.AboveNormal);
                                return;
                        }
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        // Absent fields are passed as empty strings, never null.
                        data.Add(StringTable3.gfm(461795438), firstText == null ? String.Empty : firstText);
                        data.Add(StringTable3.gfm(461802716), secondText == null ? String.Empty : secondText);
                        data.Add(StringTable3.gfm(461825213), thirdText == null ? String.Empty : thirdText);
                        data.Add(StringTable3.gfm(461800437), fourthText == null ? String.Empty : fourthText);
                        SendRawRequestWithoutData(ConstantTable.Blob461786417, PriorityLevels.Normal);
                        if (!silent)
                        {
                            controller.RaiseProtocolData(mode, data);
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461786417, PriorityLevels.AboveNormal);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786430))
            {
                String modeText = TlvReader.FindNodeSorted(nodes, TagTable.ecv).Value;
                if (modeText == null)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786443, PriorityLevels.AboveNormal);
                }
                else
                {
                    try
                    {
                        Int32 code = IntParser.ParseInt(modeText, 16);
                        ProtocolMode mode;
                        switch (code)
                        {
                            case 0:
                                mode = ProtocolMode.nv;
                                break;
                            case 1:
                                mode = ProtocolMode.nx;
                                break;
                            case 2:
                                mode = ProtocolMode.ny;
                                break;
                            case 3:
                                mode = ProtocolMode.@nz;
                                break;
                            case 4:
                                mode = ProtocolMode.nw;
                                break;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461786443, PriorityLevels.AboveNormal);
                                return;
                        }
                        // This variant accepts modes 0–4 only and always passes four empty fields.
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461795438), String.Empty);
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461802716), String.Empty);
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461825213), String.Empty);
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461800437), String.Empty);
                        SendRawRequestWithoutData(ConstantTable.Blob461786443, PriorityLevels.Normal);
                        if (!silent)
                        {
                            // SkipNextResponse suppresses one event and is cleared after any
                            // non-silent reply, whether or not it suppressed anything. Silent
                            // replies leave it untouched.
                            if (!SkipNextResponse)
                            {
                                controller.RaiseProtocolData(mode, data);
                            }
                            SkipNextResponse = false;
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461786443, PriorityLevels.AboveNormal);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786002))
            {
                // Same decoding as the Blob461786404 handler, acknowledged under Blob461786015.
                String modeText = TlvReader.FindNodeSorted(nodes, TagTable.ecv).Value;
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.dyz).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.eaj).Value;
                String thirdText = TlvReader.FindNodeSorted(nodes, TagTable.dyt).Value;
                String fourthText = TlvReader.FindNodeSorted(nodes, TagTable.edf).Value;
                if (modeText == null)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786015, PriorityLevels.AboveNormal);
                }
                else
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(modeText, 16);
                        ProtocolMode mode;
                        switch (code)
                        {
                            case 0:
                                mode = ProtocolMode.nv;
                                break;
                            case 1:
                                mode = ProtocolMode.nx;
                                break;
                            case 2:
                                mode = ProtocolMode.ny;
                                break;
                            case 3:
                                mode = ProtocolMode.@nz;
                                break;
                            case 4:
                                mode = ProtocolMode.nw;
                                break;
                            case 5:
                                mode = ProtocolMode.oa;
                                break;
                            case 6:
                                mode = ProtocolMode.ob;
                                break;
                            case 7:
                                SendRawRequestWithoutData(ConstantTable.Blob461786015, PriorityLevels.Normal);
                                controller.RaiseError(ErrorCode4.tm, String.Empty);
                                return;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461786015, PriorityLevels.AboveNormal);
                                return;
                        }
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        data.Add(StringTable3.gfm(461795438), firstText == null ? String.Empty : firstText);
                        data.Add(StringTable3.gfm(461802716), secondText == null ? String.Empty : secondText);
                        data.Add(StringTable3.gfm(461825213), thirdText == null ? String.Empty : thirdText);
                        data.Add(StringTable3.gfm(461800437), fourthText == null ? String.Empty : fourthText);
                        SendRawRequestWithoutData(ConstantTable.Blob461786015, PriorityLevels.Normal);
                        if (!silent)
                        {
                            controller.RaiseProtocolData(mode, data);
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461786015, PriorityLevels.AboveNormal);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786319))
            {
                // A missing or unparsable status is dropped here without an error.
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.ebi).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.eak).Value;
                try
                {
                    Int32 code = Convert.ToInt32(statusText, 16);
                    switch (code)
                    {
                        case 0:
                            break;
                        case 1:
                            controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461790548));
                            break;
                        default:
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            break;
                    }
                }
                catch (Exception e)
                {
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786350))
            {
                new ConsentReporter(controller, this, session).ReportConsent(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786324))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461786337, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaisePrinterHot();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786125))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786151))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (!success)
                        {
                            String text = HexCodec.HexToText(messageText);
                            controller.RaiseError(HexCodec.MessageError(messageText), text);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786666))
            {
                // A command held in PendingCommandText is sent now as a Blob461786200 request and
                // then cleared, instead of prompting the user. Otherwise the controller is marked
                // suspended and asked for input. Type 2 requests cashback and type 3 tips; any
                // other type, or none, requests a final confirmation.
                String inputTypeText = TlvReader.FindNodeSorted(nodes, TagTable.ejx).Value;
                SendRawRequestWithoutData(ConstantTable.Blob461786679, PriorityLevels.Normal);
                if (!PendingCommandText.Equals(String.Empty))
                {
                    retryCount = 0;
                    pendingRequest = new Packet(ConstantTable.Blob461786200, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(PendingCommandText));
                    PendingCommandText = String.Empty;
                    lock (syncLock)
                    {
                        if (session != null)
                        {
                            session.Enqueue(pendingRequest);
                        }
                    }
                }
                else
                {
                    IsSuspended = true;
                    if (!silent)
                    {
                        if (inputTypeText == null)
                        {
                            controller.RaiseRequestFinalConfirm();
                        }
                        else
                        {
                            Int32 inputType = IntParser.ParseInt(inputTypeText, 16);
                            if (inputType == 2)
                            {
                                controller.RaiseRequestAmountInput(Lorbetix.ValsaVel.ClassicDesktop.AmountInputType.CASHBACK_ONLY);
                            }
                            else if (inputType == 3)
                            {
                                controller.RaiseRequestAmountInput(Lorbetix.ValsaVel.ClassicDesktop.AmountInputType.TIPS_ONLY);
                            }
                            else
                            {
                                controller.RaiseRequestFinalConfirm();
                            }
                        }
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786213))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (!success)
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787012))
            {
                new ReadStringListCommand(controller, this, session).ReadStringList(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787051))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784208))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461784221, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseFirmwareUpdateBatteryCheck();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784247))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787056) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787082))
            {
                String typeText = TlvReader.FindNodeSorted(nodes, TagTable.eds).Value;
                if (controller.GetCurrentStateKind() == ConnectionKind.cs && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787095, PriorityLevels.Normal);
                }
                else
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461787069, PriorityLevels.Normal);
                }
                if (!silent)
                {
                    sl result = sl.sn;
                    try
                    {
                        if (typeText != null)
                        {
                            Int32 type = IntParser.ParseInt(typeText, 16);
                            if (type == 0)
                            {
                                result = sl.sn;
                            }
                            else if (type == 1)
                            {
                                result = sl.so;
                            }
                            else if (type == 2)
                            {
                                result = sl.sp;
                            }
                            else
                            {
                                result = sl.so;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        result = sl.sp;
                    }
                    controller.RaiseLedStatus(result);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784570))
            {
                // Answered with an elf field holding 0.
                SendRawRequest(ConstantTable.Blob461784327, PriorityLevels.Normal, HexCodec.HexToBytes(HexCodec.EncodeField((Object)0, TagTable.elf)));
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784500))
            {
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.ekn).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.eko).Value;
                SendRawRequestWithoutData(ConstantTable.Blob461784513, PriorityLevels.Normal);
                // The whole packet, header included, is forwarded as hex.
                controller.RaiseDisplayTextResult(HexCodec.BytesToHex(packet.ToBytes()), true);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787113))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786684))
            {
                new ConnectionRequestHandler(controller, this, session).HandleRequest(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786883))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786888))
            {
                new ResponseCodeHandler(controller, this, session).HandleResponseCode(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786914))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461786927, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseRequestMerchantSignature();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786945))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral242))
            {
                new CardResponseCommand(controller, this, session).ProcessCardResponse(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral245))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784172))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461784185, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseRequestBypassAmountConfirmation();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784966))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                try
                {
                    Int32 code = Convert.ToInt32(statusText, 16);
                    Boolean success;
                    switch (code)
                    {
                        case 0:
                            success = true;
                            break;
                        case 1:
                            success = false;
                            break;
                        default:
                            SendRawRequestWithoutData(ConstantTable.Blob461784979, PriorityLevels.AboveNormal);
                            return;
                    }
                    SendRawRequestWithoutData(ConstantTable.Blob461784979, PriorityLevels.Normal);
                    if (!silent)
                    {
                        controller.RaiseContactlessResult(success);
                    }
                }
                catch (Exception e)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461784979, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786989))
            {
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                if (resultText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        switch (code)
                        {
                            case 0:
                                // For result 0, IsCashbackEnabled chooses which event reports the
                                // failure reason. StartSwipeRequest sets that flag.
                                if (IsCashbackEnabled)
                                {
                                    controller.RaiseTransactionFailedReason(false, String.Empty);
                                }
                                else
                                {
                                    controller.RaiseCheckCardReason(false, String.Empty);
                                }
                                break;
                            case 1:
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787002))
            {
                new ResultParser(controller, this, session).ParseResultField(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786764))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461786777, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseDisplayMessageResult(HexCodec.BytesToHex(packet.GetPayload()));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786971))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786847))
            {
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.eaj).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.eak).Value;
                String thirdText = TlvReader.FindNodeSorted(nodes, TagTable.eal).Value;
                String fourthText = TlvReader.FindNodeSorted(nodes, TagTable.dzr).Value;
                String fifthText = TlvReader.FindNodeSorted(nodes, TagTable.ebx).Value;
                if (firstText == null || secondText == null || thirdText == null || fourthText == null)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
                else
                {
                    fifthText = fifthText == null ? String.Empty : fifthText;
                    Dictionary<String, String> data = new Dictionary<String, String>();
                    DictionaryHelper2.SetValue(data, UiText.LookupText137, firstText);
                    DictionaryHelper2.SetValue(data, UiText.LookupText139, secondText);
                    DictionaryHelper2.SetValue(data, UiText.LookupText138, thirdText);
                    DictionaryHelper2.SetValue(data, UiText.LookupText141, fourthText);
                    DictionaryHelper2.SetValue(data, UiText.LookupText140, fifthText);
                    controller.RaiseSetTerminalSettingResult(data);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786723))
            {
                new DeviceStatusHandler(controller, this, session).ParseStatusResponse(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786741))
            {
                new HexFlagCommand(controller, this, session).ApplyHexFlag(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785487))
            {
                new dy(controller, this, session).bfm(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785593))
            {
                new ReadDataResponder(controller, this, session).RespondWithData(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785363))
            {
                new TagResponseHandler(controller, this, session).HandleTagResponse(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786821))
            {
                new eg(controller, this, session).bfs(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786523))
            {
                new SequenceCheckHandler(controller, this, session).VerifySequence(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786226))
            {
                new FlagSettingCommand(controller, this, session).ApplyHexFlag(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785705))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                try
                {
                    if (statusText != null)
                    {
                        Int32 code = IntParser.ParseInt(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (success)
                        {
                            // Display prompt option 0 or DISPLAY_ONLY_WITHOUT_TIMEOUT leads to an
                            // audio sync request. Any other option reports that the peripheral
                            // will sleep.
                            if (controller.displayPromptOption == 0 || controller.displayPromptOption == valsavel_universal.DisplayPromptOption.DISPLAY_ONLY_WITHOUT_TIMEOUT)
                            {
                                controller.RaiseRequestAudioSync();
                            }
                            else
                            {
                                controller.RaisePeripheralWillSleep();
                            }
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            return;
                        }
                    }
                    else
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral239))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = IntParser.ParseInt(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (success)
                        {
                            controller.RaiseEncryptDataResult(true, String.Empty);
                        }
                        else if (messageText != null)
                        {
                            controller.RaiseEncryptDataResult(false, HexCodec.HexToText(messageText));
                        }
                        else
                        {
                            controller.RaiseEncryptDataResult(false, String.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral241))
            {
                new ek(controller, this, session).bfu(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785772))
            {
                new ApprovalResponseHandler(controller, this, session).ParseApprovalResponse(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785718))
            {
                new ResponseCodeHandler2(controller, this, session).HandleResultCode(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784456))
            {
                new SetModeCommand(controller, this, session).SetMode(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785785))
            {
                new wb(controller, this, session).ggs(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786169))
            {
                // An ecb result reports a battery-level result, and a dzz status reports a PIN
                // verification result. If both are present, the result wins.
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                try
                {
                    if (resultText != null)
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseBatteryLevelResult(success);
                    }
                    else if (statusText != null)
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseVerifyPinResult(success);
                    }
                    else
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786182))
            {
                // Track data. Status 0 needs at least one track plus the format and offset fields.
                // If any is absent, the packet is refused at AboveNormal and nothing is raised.
                String firstTrack = TlvReader.FindNodeSorted(nodes, TagTable.dxz).Value;
                String thirdTrack = TlvReader.FindNodeSorted(nodes, TagTable.dyb).Value;
                String formatText = TlvReader.FindNodeSorted(nodes, TagTable.dxp).Value;
                String offsetText = TlvReader.FindNodeSorted(nodes, TagTable.dxt).Value;
                String unusedText = TlvReader.FindNodeSorted(nodes, TagTable.dxv).Value;
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.ecy).Value;
                String secondTrack = TlvReader.FindNodeSorted(nodes, TagTable.ejy).Value;
                if (statusText == null)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.AboveNormal);
                }
                else
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        switch (code)
                        {
                            case 0:
                                if (firstTrack != null || secondTrack != null || thirdTrack != null)
                                {
                                    if (formatText != null && offsetText != null)
                                    {
                                        Dictionary<String, String> data = new Dictionary<String, String>();
                                        DictionaryHelper2.SetValue(data, ResourceStrings.Text72, formatText);
                                        Int32 offset = IntParser.ParseInt(offsetText, 16);
                                        // A positive offset inserts the separator string offset
                                        // characters before the end of each track present. A
                                        // 20-character track with offset 4 becomes its first 16
                                        // characters, the separator, then its last 4.
                                        if (offset > 0)
                                        {
                                            if (firstTrack != null)
                                            {
                                                firstTrack = DictionaryHelper2.Substring(firstTrack, 0, DictionaryHelper2.Length(firstTrack) - offset) + StringTable3.gfm(461829596) + DictionaryHelper2.Tail(firstTrack, DictionaryHelper2.Length(firstTrack) - offset);
                                            }
                                            if (secondTrack != null)
                                            {
                                                secondTrack = DictionaryHelper2.Substring(secondTrack, 0, DictionaryHelper2.Length(secondTrack) - offset) + StringTable3.gfm(461829596) + DictionaryHelper2.Tail(secondTrack, DictionaryHelper2.Length(secondTrack) - offset);
                                            }
                                            if (thirdTrack != null)
                                            {
                                                thirdTrack = DictionaryHelper2.Substring(thirdTrack, 0, DictionaryHelper2.Length(thirdTrack) - offset) + StringTable3.gfm(461829596) + DictionaryHelper2.Tail(thirdTrack, DictionaryHelper2.Length(thirdTrack) - offset);
                                            }
                                        }
                                        if (firstTrack != null)
                                        {
                                            // While the track starts with the first string and not
                                            // with the second, its first character is dropped.
                                            // This runs after the insertion, so the offset counts
                                            // from the end of the unstripped track.
                                            while (DictionaryHelper2.StartsWith(firstTrack, StringTable3.gfm(461829354)) && !DictionaryHelper2.StartsWith(firstTrack, StringTable3.gfm(461795758)))
                                            {
                                                firstTrack = DictionaryHelper2.Tail(firstTrack, 1);
                                            }
                                            DictionaryHelper2.SetValue(data, ResourceStrings.Text73, firstTrack);
                                        }
                                        if (secondTrack != null)
                                        {
                                            while (DictionaryHelper2.StartsWith(secondTrack, StringTable3.gfm(461829354)) && !DictionaryHelper2.StartsWith(secondTrack, StringTable3.gfm(461795758)))
                                            {
                                                secondTrack = DictionaryHelper2.Tail(secondTrack, 1);
                                            }
                                            DictionaryHelper2.SetValue(data, ResourceStrings.Text74, secondTrack);
                                        }
                                        if (thirdTrack != null)
                                        {
                                            while (DictionaryHelper2.StartsWith(thirdTrack, StringTable3.gfm(461829354)) && !DictionaryHelper2.StartsWith(thirdTrack, StringTable3.gfm(461795758)))
                                            {
                                                thirdTrack = DictionaryHelper2.Tail(thirdTrack, 1);
                                            }
                                            DictionaryHelper2.SetValue(data, ResourceStrings.Text75, thirdTrack);
                                        }
                                        SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.Normal);
                                        if (!silent)
                                        {
                                            controller.RaiseEncryptedCardData(data);
                                        }
                                    }
                                    else
                                    {
                                        SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.AboveNormal);
                                        return;
                                    }
                                }
                                else
                                {
                                    SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.AboveNormal);
                                    return;
                                }
                                break;
                            // Status 1 and 2 both report a battery-level result of true. Status 7
                            // is acknowledged and raised as tm. Other values are refused.
                            case 1:
                                SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.Normal);
                                if (!silent)
                                {
                                    controller.RaiseBatteryLevelResult(true);
                                }
                                break;
                            case 2:
                                SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.Normal);
                                if (!silent)
                                {
                                    controller.RaiseBatteryLevelResult(true);
                                }
                                break;
                            case 7:
                                SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.Normal);
                                controller.RaiseError(ErrorCode4.tm, String.Empty);
                                break;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.AboveNormal);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461786195, PriorityLevels.AboveNormal);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786865))
            {
                new HexStatusHandler(controller, this, session).HandleHexStatus(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786878))
            {
                // An ecb result takes precedence over an edb kind. With neither, the packet is
                // refused.
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                String kindText = TlvReader.FindNodeSorted(nodes, TagTable.edb).Value;
                String dataText = TlvReader.FindNodeSorted(nodes, TagTable.ebu).Value;
                try
                {
                    if (resultText != null)
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        switch (code)
                        {
                            case 0:
                                SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.Normal);
                                if (!silent)
                                {
                                    controller.RaiseResult(qe.qh, String.Empty);
                                }
                                break;
                            case 1:
                                SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.Normal);
                                controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461795444));
                                break;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.AboveNormal);
                                return;
                        }
                    }
                    else if (kindText != null)
                    {
                        Int32 code = Convert.ToInt32(kindText, 16);
                        qe kind;
                        switch (code)
                        {
                            case 0:
                                if (dataText == null)
                                {
                                    SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.AboveNormal);
                                    return;
                                }
                                else
                                {
                                    // For kind 0 the ebu bytes are rewritten as their decimal
                                    // values joined with no separator, so bytes 01 0A FF become
                                    // "110255".
                                    Byte[] dataBytes = HexCodec.HexToBytes(dataText);
                                    dataText = String.Empty;
                                    for (Int32 index = 0; index < dataBytes.Length; index++)
                                    {
                                        dataText += dataBytes[index];
                                    }
                                }
                                kind = qe.qf;
                                break;
                            case 1:
                                kind = qe.qg;
                                break;
                            case 2:
                                kind = qe.qi;
                                break;
                            case 3:
                                kind = qe.qh;
                                break;
                            case 4:
                                kind = qe.qj;
                                break;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.AboveNormal);
                                return;
                        }
                        dataText = dataText == null ? String.Empty : dataText;
                        SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.Normal);
                        if (!silent)
                        {
                            controller.RaiseResult(kind, dataText);
                        }
                    }
                    else
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.AboveNormal);
                        return;
                    }
                }
                catch (Exception e)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786635, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785381) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785407))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String commandText = TlvReader.FindNodeSorted(nodes, TagTable.edc).Value;
                // The echoed command must be exactly four hex characters, a two-byte code. Status
                // 0 or 1 is then mapped to the event for that command, and commands not listed
                // raise tt.
                if (statusText == null || commandText == null || commandText.Length != 4)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
                else
                {
                    try
                    {
                        Byte[] commandBytes = HexCodec.HexToBytes(commandText);
                        Int32 code = Convert.ToInt32(statusText, 16);
                        switch (code)
                        {
                            case 0:
                                if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786567) || ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786572))
                                {
                                    controller.RaiseStartPairingResult(true);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786852))
                                {
                                    controller.RaiseResult(qe.qh, String.Empty);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787100))
                                {
                                    controller.RaiseProtocolData(ProtocolMode.nx, (Dictionary<String, String>)null);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787038) || ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461784234) || ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786200))
                                {
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786156))
                                {
                                    controller.RaiseBatteryLevelResult(true);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786386))
                                {
                                    controller.RaiseProtocolData(ProtocolMode.nx, (Dictionary<String, String>)null);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786976))
                                {
                                    controller.RaiseStartPairingResult(true);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461785767))
                                {
                                    controller.RaiseWaitingForCardResult(true);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461785692))
                                {
                                    controller.RaiseRequestPersistentConfig(OrderSource.rz);
                                }
                                else
                                {
                                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                                    return;
                                }
                                break;
                            case 1:
                                if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786567) || ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786572))
                                {
                                    controller.RaiseStartPairingResult(false);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786852))
                                {
                                    controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461795444));
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787100))
                                {
                                    controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461790404));
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461787038))
                                {
                                    controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461790257));
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461784234))
                                {
                                    controller.RaiseError(ErrorCode4.qc, ResourceStrings.Text05 + StringTable3.gfm(461825895) + UiText.LookupText13);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786200))
                                {
                                    controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461791135));
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786156))
                                {
                                    controller.RaiseBatteryLevelResult(false);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786386))
                                {
                                    controller.RaiseError(ErrorCode4.qc, StringTable3.gfm(461790706));
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461786976))
                                {
                                    controller.RaiseStartPairingResult(false);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461785767))
                                {
                                    controller.RaiseWaitingForCardResult(false);
                                }
                                else if (ByteArrayComparer2.CompareBytes(commandBytes, ConstantTable.Blob461785692))
                                {
                                    controller.RaiseRequestPersistentConfig(OrderSource.rz);
                                }
                                else
                                {
                                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                                    return;
                                }
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786803))
            {
                // Outside page mode the ebt text is only logged.
                String pageText = TlvReader.FindNodeSorted(nodes, TagTable.ebt).Value;
                String labelText = TlvReader.FindNodeSorted(nodes, TagTable.ebv).Value;
                if (pageText == null)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
                else if (!isPageMode)
                {
                    controller.RaiseLog(pageText);
                }
                else
                {
                    // Each reply is stored under the key of the page just answered. The next page
                    // is sent while any remain.
                    if (pageIndex < pageData.Length)
                    {
                        DictionaryHelper2.SetValue(pageResults, pageKeys[pageIndex], pageText);
                        pageIndex++;
                        if (pageIndex < pageData.Length)
                        {
                            SendNextPage();
                        }
                    }
                    // Once every page has been answered, a reply whose text ends with the marker
                    // string asks for the next extra page, and each such reply overwrites the
                    // value of the last key. A reply without the marker reports the collected
                    // results. SendNextPageChunk also reports them when no extra pages are left.
                    if (pageIndex >= pageData.Length)
                    {
                        DictionaryHelper2.SetValue(pageResults, pageKeys[pageIndex - 1], pageText);
                        if (!pageText.EndsWith(StringTable3.gfm(461791229)))
                        {
                            controller.RaiseIndexedData(pageResults);
                        }
                        else
                        {
                            SendNextPageChunk();
                        }
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785425))
            {
                String dataText = HexCodec.BytesToHex(packet.GetPayload());
                controller.ForwardDisplayResult(false, dataText);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral319) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral321) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral323) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral325) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral327) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral329) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral331) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral333) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral335))
            {
                // For ByteLiteral323 on a pd event sink, a configuration reply is built. Every
                // other code listed is re-wrapped as an emc TLV holding the packet code, followed
                // by the raw payload, and forwarded.
                if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral323) && controller.usbHost.GetEventSink().GetKind() == ErrorDetails.Kind.pd)
                {
                    new ConfigurationResponder(controller, this, session).SendConfiguration(nodes, silent, packet);
                }
                else
                {
                    String responseText = HexCodec.BytesToHex(packet.GetPayload());
                    // For a two-byte code this gives emc, the encoded length 2, the code's four
                    // hex characters, then the payload hex.
                    responseText = TagTable.emc + HexCodec.EncodeLength(packet.GetCode().Length) + HexCodec.BytesToHex(packet.GetCode()) + responseText;
                    controller.ForwardDisplayResult(false, responseText);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786461))
            {
                String stateText = TlvReader.FindNodeSorted(nodes, TagTable.ecx).Value;
                if (stateText != null)
                {
                    Int32 code = Convert.ToInt32(stateText, 16);
                    az state;
                    switch (code)
                    {
                        case 0:
                            state = az.ba;
                            break;
                        case 1:
                            state = az.be;
                            break;
                        case 2:
                            state = az.bf;
                            break;
                        case 3:
                            state = az.bg;
                            break;
                        case 4:
                            state = az.bh;
                            break;
                        default:
                            return;
                    }
                    // State 0 (ba) is not reported, and this code is never acknowledged.
                    if (!silent && state != az.ba)
                    {
                        controller.RaiseRequestSelection(state);
                        controller.RaiseRequestOnlineProcess();
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786474))
            {
                String flagText = TlvReader.FindNodeSorted(nodes, TagTable.ebd).Value;
                String countText = TlvReader.FindNodeSorted(nodes, TagTable.ebe).Value;
                String chunkText = TlvReader.FindNodeSorted(nodes, TagTable.edv).Value;
                // A nonzero edv value asks for that piece of chunkData. A value of 0, or no value,
                // means the transfer is done, and the ebd and ebe fields are read instead.
                if (chunkText != null)
                {
                    Int32 chunk = Convert.ToInt32(chunkText, 16);
                    if (chunk != 0)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461786487, PriorityLevels.Normal);
                        SendDataChunk(chunk);
                        return;
                    }
                }
                if (flagText == null || countText == null)
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786487, PriorityLevels.AboveNormal);
                }
                else
                {
                    // flag is true unless ebd equals the fixed string, ignoring case. The count is
                    // reported one lower than received, so 3 becomes 2.
                    Boolean flag = !flagText.Equals(StringTable3.gfm(461829231), StringComparison.OrdinalIgnoreCase);
                    Int32 count = Convert.ToInt32(countText, 16);
                    SendRawRequestWithoutData(ConstantTable.Blob461786487, PriorityLevels.Normal);
                    if (!silent)
                    {
                        controller.RaiseBypassAmountConfirmationResult(count - 1, flag);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786249))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786280))
            {
                String stateText = TlvReader.FindNodeSorted(nodes, TagTable.ecx).Value;
                if (stateText != null)
                {
                    Int32 code = Convert.ToInt32(stateText, 16);
                    az state;
                    switch (code)
                    {
                        case 0:
                            state = az.ba;
                            break;
                        case 1:
                            state = az.be;
                            break;
                        case 2:
                            state = az.bf;
                            break;
                        case 3:
                            state = az.bg;
                            break;
                        case 4:
                            state = az.bh;
                            break;
                        default:
                            SendRawRequestWithoutData(ConstantTable.Blob461786293, PriorityLevels.AboveNormal);
                            return;
                    }
                    SendRawRequestWithoutData(ConstantTable.Blob461786293, PriorityLevels.Normal);
                    if (!silent)
                    {
                        controller.RaiseRequestSelection(state);
                        controller.RaiseRequestOnlineProcess();
                    }
                }
                else
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786293, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786262))
            {
                String modeText = TlvReader.FindNodeSorted(nodes, TagTable.edt).Value;
                if (modeText != null)
                {
                    Boolean enabled = true;
                    // Code 0 is reported as track data cancelled and code 1 as a scan QR code
                    // result.
                    Int32 code = Convert.ToInt32(modeText, 16);
                    switch (code)
                    {
                        case 0:
                            enabled = true;
                            break;
                        case 1:
                            enabled = false;
                            break;
                        default:
                            SendRawRequestWithoutData(ConstantTable.Blob461786275, PriorityLevels.AboveNormal);
                            return;
                    }
                    SendRawRequestWithoutData(ConstantTable.Blob461786275, PriorityLevels.Normal);
                    if (!silent)
                    {
                        if (enabled)
                        {
                            controller.RaiseTrackDataCancelled();
                        }
                        else
                        {
                            controller.RaiseScanQrCodeResult();
                        }
                    }
                }
                else
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461786275, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785451))
            {
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                if (resultText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        switch (code)
                        {
                            case 0:
                                controller.RaiseStartEmvReason(false, String.Empty);
                                break;
                            case 1:
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785456))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String detailText = TlvReader.FindNodeSorted(nodes, TagTable.edq).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                SendRawRequestWithoutData(ConstantTable.Blob461785469, PriorityLevels.AboveNormal);
                                return;
                        }
                        SendRawRequestWithoutData(ConstantTable.Blob461785469, PriorityLevels.Normal);
                        detailText = detailText == null ? String.Empty : detailText;
                        if (!silent)
                        {
                            controller.RaiseStartEmvReason(success, detailText);
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461785469, PriorityLevels.AboveNormal);
                    }
                }
                else
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785469, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785239))
            {
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                if (resultText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        switch (code)
                        {
                            case 0:
                                controller.RaiseCertificateList((String[])null);
                                break;
                            case 1:
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785244))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String itemText = TlvReader.FindNodeSorted(nodes, TagTable.edr).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        // Status 0 and 1 are both accepted.
                        if (code != 0 && code != 1)
                        {
                            SendRawRequestWithoutData(ConstantTable.Blob461785257, PriorityLevels.AboveNormal);
                            return;
                        }
                        SendRawRequestWithoutData(ConstantTable.Blob461785257, PriorityLevels.Normal);
                        itemText = itemText == null ? String.Empty : itemText;
                        // Items build up in CollectedValues, one per reply. An empty item ends the
                        // list and reports a copy of it. CollectedValues is created by
                        // SendDictionaryPayload, and the USB device list handler below uses the
                        // same list.
                        if (itemText.Equals(String.Empty))
                        {
                            String[] items = new String[CollectedValues.Count];
                            for (Int32 index = 0; index < CollectedValues.Count; index++)
                            {
                                items[index] = CollectedValues[index];
                            }
                            if (!silent)
                            {
                                controller.RaiseCertificateList(items);
                            }
                        }
                        else
                        {
                            CollectedValues.Add(itemText);
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461785257, PriorityLevels.AboveNormal);
                    }
                }
                else
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785257, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785283))
            {
                String resultText = TlvReader.FindNodeSorted(nodes, TagTable.ecb).Value;
                if (resultText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(resultText, 16);
                        switch (code)
                        {
                            case 0:
                                controller.RaiseDetectedUsbDevices((String[])null);
                                break;
                            case 1:
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785288))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String itemText = TlvReader.FindNodeSorted(nodes, TagTable.edr).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        if (code != 0 && code != 1)
                        {
                            SendRawRequestWithoutData(ConstantTable.Blob461785301, PriorityLevels.AboveNormal);
                            return;
                        }
                        SendRawRequestWithoutData(ConstantTable.Blob461785301, PriorityLevels.Normal);
                        itemText = itemText == null ? String.Empty : itemText;
                        if (itemText.Equals(String.Empty))
                        {
                            String[] items = new String[CollectedValues.Count];
                            for (Int32 index = 0; index < CollectedValues.Count; index++)
                            {
                                items[index] = CollectedValues[index];
                            }
                            if (!silent)
                            {
                                controller.RaiseDetectedUsbDevices(items);
                            }
                        }
                        else
                        {
                            CollectedValues.Add(itemText);
                        }
                    }
                    catch (Exception e)
                    {
                        SendRawRequestWithoutData(ConstantTable.Blob461785301, PriorityLevels.AboveNormal);
                    }
                }
                else
                {
                    SendRawRequestWithoutData(ConstantTable.Blob461785301, PriorityLevels.AboveNormal);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785327))
            {
                new ListSyncHandler(controller, this, session).SyncList(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785089))
            {
                new SingleTagReadCommand(controller, this, session).Handle(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785115))
            {
                new FlagRequestHandler(controller, this, session).ParseFlagRequest(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785133))
            {
                new HexFlagErrorCommand(controller, this, session).ApplyHexFlagWithError(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785159))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (success)
                        {
                            controller.RaiseEmvTagData(HexCodec.ToTagMap(nodes));
                        }
                        else
                        {
                            controller.RaiseEmvTagData((Dictionary<String, String>)null);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785177))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (success)
                        {
                            String responseText = String.Empty;
                            for (Int32 index = 0; index < nodes.Count; index++)
                            {
                                TlvNode node = nodes[index];
                                if (!node.Id.Equals(TagTable.dzz, StringComparison.OrdinalIgnoreCase))
                                {
                                    responseText += node.Id + node.Name + node.Value;
                                }
                            }
                            controller.RaiseApiResult(responseText);
                        }
                        else
                        {
                            controller.RaiseApiResult(String.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786033))
            {
                // Key injection chain: StartKeyInjection sent the key block and kept three parts.
                // A single 0x00 byte accepts the step and queues part one. Any other payload ends
                // the chain with a failure result. The next two codes queue parts two and three,
                // and the Blob461786103 code reports success.
                if (packet.GetPayload().Length == 1 && packet.GetPayload()[0] == 0x00)
                {
                    String keyText = String.Empty;
                    // A part that cannot be encoded is sent with an empty payload.
                    keyText = HexCodec.EncodeField(keyPartOne, typeof(Byte[]));
                    if (keyText == null)
                    {
                        keyText = String.Empty;
                    }
                    retryCount = 0;
                    pendingRequest = new Packet(ConstantTable.Blob461786046, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(keyText));
                    lock (syncLock)
                    {
                        if (session != null)
                        {
                            session.Enqueue(pendingRequest);
                        }
                    }
                }
                else
                {
                    Dictionary<String, String> errorData = new Dictionary<String, String>();
                    DictionaryHelper2.SetValue(errorData, StringTable3.gfm(461811932), StringTable3.gfm(461790986));
                    controller.RaiseBatchData(false, errorData);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786059))
            {
                if (packet.GetPayload().Length == 1 && packet.GetPayload()[0] == 0x00)
                {
                    String keyText = String.Empty;
                    keyText = HexCodec.EncodeField(keyPartTwo, typeof(Byte[]));
                    if (keyText == null)
                    {
                        keyText = String.Empty;
                    }
                    retryCount = 0;
                    pendingRequest = new Packet(ConstantTable.Blob461786064, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(keyText));
                    lock (syncLock)
                    {
                        if (session != null)
                        {
                            session.Enqueue(pendingRequest);
                        }
                    }
                }
                else
                {
                    Dictionary<String, String> errorData = new Dictionary<String, String>();
                    DictionaryHelper2.SetValue(errorData, StringTable3.gfm(461811932), StringTable3.gfm(461791010));
                    controller.RaiseBatchData(false, errorData);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786077))
            {
                if (packet.GetPayload().Length == 1 && packet.GetPayload()[0] == 0x00)
                {
                    String keyText = String.Empty;
                    keyText = HexCodec.EncodeField(keyPartThree, typeof(Byte[]));
                    if (keyText == null)
                    {
                        keyText = String.Empty;
                    }
                    retryCount = 0;
                    pendingRequest = new Packet(ConstantTable.Blob461786090, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(keyText));
                    lock (syncLock)
                    {
                        if (session != null)
                        {
                            session.Enqueue(pendingRequest);
                        }
                    }
                }
                else
                {
                    Dictionary<String, String> errorData = new Dictionary<String, String>();
                    DictionaryHelper2.SetValue(errorData, StringTable3.gfm(461811932), StringTable3.gfm(461791033));
                    controller.RaiseBatchData(false, errorData);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786103))
            {
                if (packet.GetPayload().Length == 1 && packet.GetPayload()[0] == 0x00)
                {
                    controller.RaiseBatchData(true, (Dictionary<String, String>)null);
                }
                else
                {
                    Dictionary<String, String> errorData = new Dictionary<String, String>();
                    DictionaryHelper2.SetValue(errorData, StringTable3.gfm(461811932), StringTable3.gfm(461791033));
                    controller.RaiseBatchData(false, errorData);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785891))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.efs).Value;
                String errorValue = TlvReader.FindNodeSorted(nodes, TagTable.eft).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        valueText = valueText == null ? String.Empty : valueText;
                        // The eft error value arrives as hex and is converted to text before
                        // reporting.
                        errorValue = errorValue == null ? String.Empty : HexCodec.BytesToString(HexCodec.HexToBytes(errorValue));
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        if (success)
                        {
                            DictionaryHelper2.SetValue(data, StringTable3.gfm(461825025), valueText != null ? valueText : String.Empty);
                        }
                        else
                        {
                            DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), errorValue);
                        }
                        controller.RaiseBatchData(success, data);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785865))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.efs).Value;
                String errorValue = TlvReader.FindNodeSorted(nodes, TagTable.eft).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        valueText = valueText == null ? String.Empty : valueText;
                        errorValue = errorValue == null ? String.Empty : HexCodec.BytesToString(HexCodec.HexToBytes(errorValue));
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        if (success)
                        {
                            DictionaryHelper2.SetValue(data, StringTable3.gfm(461825025), valueText != null ? valueText : String.Empty);
                        }
                        else
                        {
                            DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), errorValue);
                        }
                        controller.RaiseSetMasterKeyResult(success, data);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784123))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String errorValue = TlvReader.FindNodeSorted(nodes, TagTable.eft).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        if (!success)
                        {
                            if (messageText != null)
                            {
                                DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), HexCodec.HexToText(messageText));
                            }
                            else
                            {
                                errorValue = errorValue == null ? String.Empty : HexCodec.BytesToString(HexCodec.HexToBytes(errorValue));
                                DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), errorValue);
                            }
                        }
                        controller.RaiseBatchData(success, data);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784141))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseReadStandardCardResult(success);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785922))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        controller.RaiseUpdateAidResult(success, data);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784167))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String errorValue = TlvReader.FindNodeSorted(nodes, TagTable.eft).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.efs).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        if (success)
                        {
                            valueText = valueText == null ? String.Empty : valueText;
                            DictionaryHelper2.SetValue(data, StringTable3.gfm(461825025), valueText != null ? valueText : String.Empty);
                        }
                        else
                        {
                            if (messageText != null)
                            {
                                DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), HexCodec.HexToText(messageText));
                            }
                            else
                            {
                                errorValue = errorValue == null ? String.Empty : HexCodec.BytesToString(HexCodec.HexToBytes(errorValue));
                                DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), errorValue);
                            }
                        }
                        controller.RaiseUpdateAidResult(success, data);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784997))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseLedsFirmwareUpdateCancelled(success);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786554))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseLedsPowerLow(success);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461786528))
            {
                // While an audio exchange runs, this code only stops it. Otherwise pendingRequest
                // is queued again, but only when the second byte of its code is even; with no such
                // request, the card guide style is requested. The fallback for unknown codes at
                // the end of this method forms its reply by setting the low bit of that same byte.
                if (ProtocolConstants.AudioExchangeRunning)
                {
                    ProtocolConstants.SetAudioExchange(false);
                }
                else if (pendingRequest != null && pendingRequest.GetCode()[1] % 2 == 0)
                {
                    lock (syncLock)
                    {
                        if (session != null)
                        {
                            session.Enqueue(pendingRequest);
                        }
                    }
                }
                else
                {
                    controller.RaiseRequestCardGuideStyle();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785023))
            {
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.dyt).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.egi).Value;
                try
                {
                    Dictionary<String, String> data = new Dictionary<String, String>();
                    DictionaryHelper2.SetValue(data, StringTable3.gfm(461825213), firstText == null ? String.Empty : firstText);
                    DictionaryHelper2.SetValue(data, StringTable3.gfm(461802716), secondText == null ? String.Empty : secondText);
                    controller.RaiseDeviceInfo(data);
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785041))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseReadDesfireResult(success);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785067))
            {
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.egj).Value;
                if (valueText != null)
                {
                    controller.RaiseNfcDataExchangeResult(valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785505))
            {
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (messageText != null)
                {
                    controller.RaiseError(ErrorCode4.tm, HexCodec.HexToText(messageText));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785531))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785549))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.egv).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                valueText = valueText == null ? String.Empty : valueText;
                try
                {
                    Int32 code = Convert.ToInt32(statusText, 16);
                    Boolean success;
                    switch (code)
                    {
                        case 0:
                            success = true;
                            break;
                        case 1:
                            success = false;
                            break;
                        default:
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            return;
                    }
                    if (!success)
                    {
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), HexCodec.HexToText(messageText));
                        controller.RaiseReadCardDataResult(success, data);
                    }
                    else
                    {
                        Dictionary<String, String> data = new Dictionary<String, String>();
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461791062), valueText != null ? valueText : String.Empty);
                        controller.RaiseReadCardDataResult(success, data);
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785562))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785575, PriorityLevels.Normal);
                String modeText = TlvReader.FindNodeSorted(nodes, TagTable.egs).Value;
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.egt).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.efu).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                modeText = modeText == null ? String.Empty : modeText;
                try
                {
                    Int32 code = Convert.ToInt32(modeText, 16);
                    // Modes 0 through 6 are accepted. Every case that does not return overwrites
                    // the starting value.
                    LegacyMode? mode = LegacyMode.go;
                    switch (code)
                    {
                        case 0:
                            mode = LegacyMode.go;
                            break;
                        case 1:
                            mode = LegacyMode.gq;
                            break;
                        case 2:
                            mode = LegacyMode.gr;
                            break;
                        case 3:
                            mode = LegacyMode.@gs;
                            break;
                        case 4:
                            mode = LegacyMode.gt;
                            break;
                        case 5:
                            mode = LegacyMode.gu;
                            break;
                        case 6:
                            mode = LegacyMode.gv;
                            break;
                        default:
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            return;
                    }
                    Dictionary<String, Object> data = new Dictionary<String, Object>();
                    // Only non-empty fields are added to the map.
                    if (firstText != null && !DictionaryHelper2.AreEqual(firstText, String.Empty))
                    {
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461791077), (Object)firstText);
                    }
                    if (secondText != null && !DictionaryHelper2.AreEqual(secondText, String.Empty))
                    {
                        DictionaryHelper2.SetValue(data, ResourceStrings.Text19, (Object)secondText);
                    }
                    if (messageText != null && !messageText.Equals(String.Empty))
                    {
                        DictionaryHelper2.SetValue(data, StringTable3.gfm(461811932), (Object)HexCodec.HexToText(messageText));
                    }
                    controller.RaiseLegacyModeData(mode.Value, data);
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785896))
            {
                // efn envelope: all but its last six characters are decrypted with a key built
                // from the pending input, giving a session value. A check value is a fixed string
                // encrypted under the session value, and its first six characters must match a
                // slice of the envelope starting at position 16. On a match, a keyword is stored
                // and the beep option is requested. The keyword is the session value XORed with a
                // fixed hex string, then encrypted under the pending-input key. On a mismatch,
                // envelope state qj is raised.
                String envelopeText = TlvReader.FindNodeSorted(nodes, TagTable.efn).Value;
                if (envelopeText != null)
                {
                    String sessionText = CryptoHelper.DecryptDesText(DictionaryHelper2.Substring(envelopeText, 0, envelopeText.Length - 6), CryptoHelper.BuildDefaultKeyText(controller.GetPendingInput()));
                    String checkText = CryptoHelper.EncryptDesText(StringTable3.gfm(461791092), CryptoHelper.BuildDefaultKeyText(sessionText));
                    String keywordText = CryptoHelper.EncryptDesText(HexCodec.XorHex(sessionText, StringTable3.gfm(461790861)), CryptoHelper.BuildDefaultKeyText(controller.GetPendingInput()));
                    if (DictionaryHelper2.Substring(checkText, 0, 6).Equals(DictionaryHelper2.Substring(envelopeText, 16, 22), StringComparison.OrdinalIgnoreCase))
                    {
                        controller.SetPendingKeyword(keywordText);
                        controller.RaiseRequestLedsBeepOption();
                    }
                    else
                    {
                        controller.RaiseLegacyEnvelope(LegacyEnvelopeState.qj, String.Empty);
                    }
                }
                else if (HexCodec.IsNotEmpty(controller.GetPendingInput()))
                {
                    controller.RaiseLegacyEnvelope(LegacyEnvelopeState.ql, StringTable3.gfm(461790886));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785661))
            {
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.ejp).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.ejq).Value;
                String thirdText = TlvReader.FindNodeSorted(nodes, TagTable.ejr).Value;
                // Null parts are concatenated as empty strings.
                String versionText = StringTable3.gfm(461791524) + firstText + StringTable3.gfm(461791551) + secondText + StringTable3.gfm(461791574) + thirdText;
                // The text is stored on the USB host and the processing flag set before the error
                // is raised.
                controller.usbHost.SetIsProcessing(true);
                controller.usbHost.SetErrorMessage(versionText);
                controller.RaiseError(ErrorCode4.to, versionText);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785674))
            {
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.ejp).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.ejq).Value;
                String thirdText = TlvReader.FindNodeSorted(nodes, TagTable.ejr).Value;
                String versionText = String.Empty;
                // Parts are joined with the separator string only between non-empty parts.
                if (firstText != null && !DictionaryHelper2.IsEmpty(firstText))
                {
                    versionText += StringTable3.gfm(461791524) + firstText;
                }
                if (secondText != null && !DictionaryHelper2.IsEmpty(secondText))
                {
                    if (!DictionaryHelper2.IsEmpty(versionText))
                    {
                        versionText += StringTable3.gfm(461799583);
                    }
                    versionText += StringTable3.gfm(461791384) + secondText;
                }
                if (thirdText != null && !DictionaryHelper2.IsEmpty(thirdText))
                {
                    if (!DictionaryHelper2.IsEmpty(versionText))
                    {
                        versionText += StringTable3.gfm(461799583);
                    }
                    versionText += StringTable3.gfm(461791409) + thirdText;
                }
                controller.usbHost.SetIsProcessing(true);
                controller.usbHost.SetErrorMessage(versionText);
                controller.RaiseError(ErrorCode4.to, versionText);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785935))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785940, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseFirmwareUpdateBegin();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785953))
            {
                new ResetHandler2(controller, this, session).HandleDeviceReset(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784066))
            {
                new StatusTagHandler(controller, this, session).Dispatch(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784084))
            {
                new PowerStatusCommand(controller, this, session).ReportPowerStatus(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785979))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785728, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseRequestCardGuideStyle();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785829))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785842, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseAudioTimeout();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461787888))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785816))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (!success && messageText != null)
                        {
                            controller.RaiseError(ErrorCode4.pz, HexCodec.HexToText(messageText));
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784415))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785741))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785754, PriorityLevels.Normal);
                controller.RaiseFirmwareUpdateEnd();
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785604))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (!success && messageText != null)
                        {
                            controller.RaiseHmacResult(success, HexCodec.HexToText(messageText));
                        }
                        else
                        {
                            controller.RaiseHmacResult(success, String.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785617))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785630, PriorityLevels.Normal);
                String levelText = TlvReader.FindNodeSorted(nodes, TagTable.ejm).Value;
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.ejk).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.ejl).Value;
                String thirdText = TlvReader.FindNodeSorted(nodes, TagTable.ejg).Value;
                levelText = levelText == null ? String.Empty : levelText;
                firstText = firstText == null ? String.Empty : firstText;
                secondText = secondText == null ? String.Empty : secondText;
                thirdText = thirdText == null ? String.Empty : thirdText;
                try
                {
                    LevelSource level;
                    switch (Convert.ToInt32(levelText, 16))
                    {
                        case 0:
                            level = LevelSource.qr;
                            break;
                        case 1:
                            level = LevelSource.qs;
                            break;
                        case 2:
                            level = LevelSource.qt;
                            break;
                        case 3:
                            level = LevelSource.qu;
                            break;
                        case 4:
                            level = LevelSource.qv;
                            break;
                        case 5:
                            level = LevelSource.qx;
                            break;
                        case 6:
                            level = LevelSource.qw;
                            break;
                        default:
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            return;
                    }
                    Dictionary<String, Object> data = new Dictionary<String, Object>();
                    DictionaryHelper2.SetValue(data, StringTable3.gfm(461790910), (Object)firstText);
                    DictionaryHelper2.SetValue(data, StringTable3.gfm(461790924), (Object)secondText);
                    DictionaryHelper2.SetValue(data, StringTable3.gfm(461790942), (Object)thirdText);
                    controller.RaiseRequestOnlineProcess(level, data);
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785643))
            {
                SendRawRequestWithoutData(ConstantTable.Blob461785648, PriorityLevels.Normal);
                if (!silent)
                {
                    controller.RaiseDeviceReady();
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785203))
            {
                // When an efd flag is present, the boolean form is raised (0 means true) and the
                // value is ignored. Otherwise the value form is raised, with an empty string for
                // an absent value.
                String optionText = TlvReader.FindNodeSorted(nodes, TagTable.efa).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.efb).Value;
                String flagText = TlvReader.FindNodeSorted(nodes, TagTable.efd).Value;
                if (optionText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(optionText, 16);
                        DataTag? option = DataTag.ej;
                        switch (code)
                        {
                            case 0:
                                option = DataTag.ej;
                                break;
                            case 1:
                                option = DataTag.ek;
                                break;
                            case 2:
                                option = DataTag.el;
                                break;
                            case 3:
                                option = DataTag.em;
                                break;
                            case 4:
                                option = DataTag.en;
                                break;
                            case 5:
                                option = DataTag.eo;
                                break;
                            case 6:
                                option = DataTag.ep;
                                break;
                            case 7:
                                option = DataTag.eq;
                                break;
                            case 8:
                                option = DataTag.er;
                                break;
                            case 9:
                                option = DataTag.es;
                                break;
                            case 10:
                                option = DataTag.et;
                                break;
                            case 11:
                                option = DataTag.eu;
                                break;
                            case 12:
                                option = DataTag.ev;
                                break;
                            case 13:
                                option = DataTag.ew;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (flagText != null)
                        {
                            try
                            {
                                if (Convert.ToInt32(flagText, 16) == 0)
                                {
                                    controller.RaiseRequestPrintData(option.Value, true);
                                }
                                else
                                {
                                    controller.RaiseRequestPrintData(option.Value, false);
                                }
                            }
                            catch (Exception e)
                            {
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                            }
                            return;
                        }
                        valueText = valueText == null ? String.Empty : valueText;
                        controller.RaiseRequestPrintData(option.Value, valueText);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785989))
            {
                String optionText = TlvReader.FindNodeSorted(nodes, TagTable.efa).Value;
                String stateText = TlvReader.FindNodeSorted(nodes, TagTable.efc).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.efb).Value;
                // Both option and state are needed; if either is absent, nothing happens. State
                // accepts only 0–5 here.
                if (optionText != null && stateText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(optionText, 16);
                        DataTag? option = DataTag.ej;
                        switch (code)
                        {
                            case 0:
                                option = DataTag.ej;
                                break;
                            case 1:
                                option = DataTag.ek;
                                break;
                            case 2:
                                option = DataTag.el;
                                break;
                            case 3:
                                option = DataTag.em;
                                break;
                            case 4:
                                option = DataTag.en;
                                break;
                            case 5:
                                option = DataTag.eo;
                                break;
                            case 6:
                                option = DataTag.ep;
                                break;
                            case 7:
                                option = DataTag.eq;
                                break;
                            case 8:
                                option = DataTag.er;
                                break;
                            case 9:
                                option = DataTag.es;
                                break;
                            case 10:
                                option = DataTag.et;
                                break;
                            case 11:
                                option = DataTag.eu;
                                break;
                            case 12:
                                option = DataTag.ev;
                                break;
                            case 13:
                                option = DataTag.ew;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        Int32 stateCode = Convert.ToInt32(stateText, 16);
                        LegacyMode? state = LegacyMode.go;
                        switch (stateCode)
                        {
                            case 0:
                                state = LegacyMode.go;
                                break;
                            case 1:
                                state = LegacyMode.gq;
                                break;
                            case 2:
                                state = LegacyMode.gr;
                                break;
                            case 3:
                                state = LegacyMode.@gs;
                                break;
                            case 4:
                                state = LegacyMode.gt;
                                break;
                            case 5:
                                state = LegacyMode.gu;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        SendRawRequestWithoutData(ConstantTable.Blob461785208, PriorityLevels.Normal);
                        valueText = valueText == null ? String.Empty : valueText;
                        if (!silent)
                        {
                            controller.RaiseRequestPrintData(option.Value, state.Value, valueText);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461785085))
            {
                String countText = TlvReader.FindNodeSorted(nodes, TagTable.eph).Value;
                if (countText != null)
                {
                    try
                    {
                        Int32 count = Convert.ToInt32(countText, 16);
                        controller.RaiseStartBeepResult(count);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784855))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = Convert.ToInt32(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        controller.RaiseReadPairingKeyResult(success);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784873))
            {
                controller.RaiseDisplayTextResult(HexCodec.BytesToHex(packet.ToBytes()), false);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784495))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784539) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784557))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                try
                {
                    Int32 code = IntParser.ParseInt(statusText, 16);
                    Boolean success;
                    switch (code)
                    {
                        case 0:
                            success = true;
                            break;
                        case 1:
                            success = false;
                            break;
                        default:
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            return;
                    }
                    if (!silent)
                    {
                        controller.RaiseStopAudioResult(success);
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784345) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784371))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                try
                {
                    Int32 code = IntParser.ParseInt(statusText, 16);
                    Boolean success;
                    switch (code)
                    {
                        case 0:
                            success = true;
                            break;
                        case 1:
                            success = false;
                            break;
                        default:
                            controller.RaiseError(ErrorCode4.tt, String.Empty);
                            return;
                    }
                    if (!silent)
                    {
                        controller.RaiseAudioAutoConfigCompleted(success);
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784389))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String messageText = TlvReader.FindNodeSorted(nodes, TagTable.edy).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = IntParser.ParseInt(statusText, 16);
                        Boolean success;
                        switch (code)
                        {
                            case 0:
                                success = true;
                                break;
                            case 1:
                                success = false;
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, String.Empty);
                                return;
                        }
                        if (!success && messageText != null)
                        {
                            controller.RaiseEmvCardDataResult(success, HexCodec.HexToText(messageText));
                        }
                        else
                        {
                            controller.RaiseEmvCardDataResult(success, String.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, String.Empty);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, String.Empty);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784291))
            {
                new EmvResponseHandler(controller, this, session).HandlePowerResponse(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral257) || ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral261))
            {
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral258))
            {
                new io(controller, this, session).cjy(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784433))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String countText = TlvReader.FindNodeSorted(nodes, TagTable.emh).Value;
                String firstText = TlvReader.FindNodeSorted(nodes, TagTable.emi).Value;
                String secondText = TlvReader.FindNodeSorted(nodes, TagTable.emg).Value;
                firstText = HexCodec.EmptyIfNull(firstText);
                secondText = HexCodec.EmptyIfNull(secondText);
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = IntParser.ParseInt(statusText, 16);
                        switch (code)
                        {
                            case 0:
                                // The count is parsed only for status 0. An unparsable count is
                                // reported with a different label than an unknown status.
                                controller.RaisePowerOnIccResult(true, firstText, secondText, IntParser.ParseInt(countText, 16));
                                break;
                            case 1:
                                controller.RaisePowerOnIccResult(false, String.Empty, String.Empty, 0);
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel04);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel05);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel06);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784203))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                if (statusText != null)
                {
                    try
                    {
                        Int32 code = IntParser.ParseInt(statusText, 16);
                        switch (code)
                        {
                            case 0:
                                controller.RaiseTransactionResult(true);
                                break;
                            case 1:
                                controller.RaiseTransactionResult(false);
                                break;
                            default:
                                controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel07);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel08);
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel09);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral247))
            {
                Byte[] payload = packet.GetPayload();
                if (payload == null)
                {
                    controller.RaiseError(ErrorCode4.tt, ServiceLabels.ServiceLabel21);
                }
                else
                {
                    controller.RaiseReadError(HexCodec.BytesToHex(payload));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral301))
            {
                String countText = TlvReader.FindNodeSorted(nodes, TagTable.eph).Value;
                if (countText != null)
                {
                    try
                    {
                        Int32 count = IntParser.ParseInt(countText, 16);
                        controller.RaiseStartBeepResult(count);
                    }
                    catch (Exception e)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790957));
                    }
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790957));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral303))
            {
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epi).Value;
                if (valueText != null)
                {
                    controller.RaiseRequestTrackData(valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790741));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral305))
            {
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epi).Value;
                if (valueText != null)
                {
                    controller.RaiseRequestTrackData(valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790773));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral307))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String nameText = TlvReader.FindNodeSorted(nodes, TagTable.epk).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epl).Value;
                nameText = nameText == null ? String.Empty : nameText;
                try
                {
                    // A nonzero or unparsable status reports the name. nameText defaults to empty
                    // above, so only an absent value reaches the final error.
                    if (IntParser.ParseInt(statusText, 16) != 0)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790805) + nameText + StringTable3.gfm(461805609));
                        return;
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790805) + nameText + StringTable3.gfm(461805609));
                    return;
                }
                if (nameText != null && valueText != null)
                {
                    controller.RaiseLcdDisplayModeResult(nameText, valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790805) + nameText + StringTable3.gfm(461805609));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral309))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String nameText = TlvReader.FindNodeSorted(nodes, TagTable.epk).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epl).Value;
                nameText = nameText == null ? String.Empty : nameText;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) != 0)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790841) + nameText + StringTable3.gfm(461805609));
                        return;
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790841) + nameText + StringTable3.gfm(461805609));
                    return;
                }
                if (nameText != null && valueText != null)
                {
                    controller.RaiseLcdDisplayModeResult(nameText, valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461790841) + nameText + StringTable3.gfm(461805609));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral311))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String nameText = TlvReader.FindNodeSorted(nodes, TagTable.epk).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epl).Value;
                nameText = nameText == null ? String.Empty : nameText;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) != 0)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789597) + nameText + StringTable3.gfm(461805609));
                        return;
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789597) + nameText + StringTable3.gfm(461805609));
                    return;
                }
                if (nameText != null && valueText != null)
                {
                    controller.RaiseLcdDisplayModeResult(nameText, valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789597) + nameText + StringTable3.gfm(461805609));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral313))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String nameText = TlvReader.FindNodeSorted(nodes, TagTable.epk).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epl).Value;
                nameText = nameText == null ? String.Empty : nameText;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) != 0)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789640) + nameText + StringTable3.gfm(461805609));
                        return;
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789640) + nameText + StringTable3.gfm(461805609));
                    return;
                }
                if (nameText != null && valueText != null)
                {
                    controller.RaiseLcdDisplayModeResult(nameText, valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789640) + nameText + StringTable3.gfm(461805609));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral315))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String nameText = TlvReader.FindNodeSorted(nodes, TagTable.epk).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epm).Value;
                nameText = nameText == null ? String.Empty : nameText;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) != 0)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789691) + nameText + StringTable3.gfm(461805609));
                        return;
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789691) + nameText + StringTable3.gfm(461805609));
                    return;
                }
                if (nameText != null && valueText != null)
                {
                    controller.RaiseKeyValue(nameText, valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789691) + nameText + StringTable3.gfm(461805609));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral317))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String nameText = TlvReader.FindNodeSorted(nodes, TagTable.epk).Value;
                String valueText = TlvReader.FindNodeSorted(nodes, TagTable.epm).Value;
                nameText = nameText == null ? String.Empty : nameText;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) != 0)
                    {
                        controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789461) + nameText + StringTable3.gfm(461805609));
                        return;
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789461) + nameText + StringTable3.gfm(461805609));
                    return;
                }
                if (nameText != null && valueText != null)
                {
                    controller.RaiseKeyValue(nameText, valueText);
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789461) + nameText + StringTable3.gfm(461805609));
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784917))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                // A missing or unparsable status is reported as a failed print.
                try
                {
                    if (IntParser.ParseInt(statusText, 16) == 0)
                    {
                        controller.RaisePrintResult(true);
                        return;
                    }
                    controller.RaisePrintResult(false);
                }
                catch (Exception e)
                {
                    controller.RaisePrintResult(false);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral285))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String detailText = TlvReader.FindNodeSorted(nodes, TagTable.epp).Value;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) == 0)
                    {
                        controller.RaiseBarcodeResult(true, detailText);
                        return;
                    }
                    controller.RaiseBarcodeResult(false, detailText);
                }
                catch (Exception e)
                {
                    controller.RaiseBarcodeResult(false, detailText);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral287))
            {
                String valueText = HexCodec.EmptyIfNull(TlvReader.FindNodeSorted(nodes, TagTable.epl).Value);
                String detailText = TlvReader.FindNodeSorted(nodes, TagTable.epp).Value;
                controller.RaiseTransferResult(true, valueText, detailText);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral289))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String detailText = TlvReader.FindNodeSorted(nodes, TagTable.epp).Value;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) == 0)
                    {
                        controller.RaiseExchangeResult(true, detailText);
                        return;
                    }
                    controller.RaiseExchangeResult(false, detailText);
                }
                catch (Exception e)
                {
                    controller.RaiseExchangeResult(false, detailText);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral291))
            {
                String statusText = TlvReader.FindNodeSorted(nodes, TagTable.dzz).Value;
                String detailText = TlvReader.FindNodeSorted(nodes, TagTable.epp).Value;
                try
                {
                    if (IntParser.ParseInt(statusText, 16) == 0)
                    {
                        controller.RaiseUpdateResult(true, detailText);
                        return;
                    }
                    controller.RaiseUpdateResult(false, detailText);
                }
                catch (Exception e)
                {
                    controller.RaiseUpdateResult(false, detailText);
                }
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.ByteLiteral293))
            {
                new ValidityHandler(controller, this, session).ReportValidity(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784930))
            {
                new RecordSubmitter(controller, this, session).SubmitRecordFields(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784948))
            {
                new ReloadHandler(controller, this, session).ForwardResult(nodes, silent);
            }
            else if (ByteArrayComparer2.CompareBytes(packet.GetCode(), ConstantTable.Blob461784731))
            {
                new ResetHandler3(controller, this, session).Reset(nodes, silent);
            }
            else
            {
                // For an unknown code an error is raised. If the top bit of the first code byte is
                // clear, a reply is sent with that bit set and the low bit of the second byte set,
                // so code 12 34 is answered with 92 35. Codes that already carry the top bit get
                // no reply.
                controller.RaiseError(ErrorCode4.tt, StringTable3.gfm(461789495));
                Byte[] command = packet.GetCode();
                if ((command[0] & 128) == 0)
                {
                    command[0] = (Byte)(command[0] | 128);
                    command[1] = (Byte)(command[1] | 1);
                    SendRawRequestWithoutData(command, PriorityLevels.Normal);
                }
                return;
            }
        }
    }

    internal void SendRawRequest(Byte[] command, Byte priority, Byte[] data)
    {
        Log(StringTable3.gfm(461789357));
        // Every outgoing packet replaces pendingRequest, acknowledgements included, so a later
        // retry through SendControlByte resends whatever was queued last. Unlike the command
        // senders, this path leaves retryCount unchanged.
        pendingRequest = new Packet(command, DefaultChannel, priority, data);
        lock (syncLock)
        {
            if (session != null)
            {
                session.Enqueue(pendingRequest);
            }
        }
    }

    internal void SendRawRequestWithoutData(Byte[] command, Byte priority)
    {
        Log(StringTable3.gfm(461789357));
        SendRawRequest(command, priority, null);
    }

    /// <summary>
    /// Resends a copy of pendingRequest with the given priority, at most MaxRetries (2) times since
    /// retryCount was last reset to 0. While retries remain and no request is held, nothing is
    /// sent. Once the limit is reached, every call raises a um error; Normal and Critical choose
    /// one label, other priorities the other.
    /// </summary>
    internal void SendControlByte(Byte priority)
    {
        Log(StringTable3.gfm(461789376));
        if (retryCount < MaxRetries)
        {
            if (pendingRequest != null)
            {
                ++retryCount;
                Packet retry = pendingRequest.Copy();
                retry.SetPriority(priority);
                lock (syncLock)
                {
                    if (session != null)
                    {
                        session.Enqueue(retry);
                    }
                }
            }
        }
        else
        {
            if (priority == PriorityLevels.Normal || priority == PriorityLevels.Critical)
            {
                controller.RaiseError(ErrorCode4.um, ServiceLabels.ServiceLabel20);
            }
            else
            {
                controller.RaiseError(ErrorCode4.um, ServiceLabels.ServiceLabel17);
            }
        }
    }

    /// <summary>
    /// Checks that a session exists, then that the controller is ready, raising uo or a display
    /// data result on failure.
    /// </summary>
    internal Boolean EnsureReady()
    {
        if (session == null)
        {
            controller.RaiseError(ErrorCode4.uo, String.Empty);
            return false;
        }
        if (!controller.IsReadyForCommand())
        {
            controller.RaiseDisplayDataResult();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Always true. The controller's own check, called through EnsureReady, is the one that can
    /// fail.
    /// </summary>
    internal Boolean IsReadyForCommand()
    {
        return true;
    }

    /// <summary>
    /// Key exchange request: an ecd field with the expected length for the session's kind, then an
    /// ecp field of the ten bytes 00 to 09. session must already exist, since it is used without a
    /// null check. Two specific firmware versions clear session.IsReady first.
    /// </summary>
    internal Boolean StartKeyExchange()
    {
        Log(StringTable3.gfm(461789393));
        if (!controller.IsReadyForCommand())
        {
            controller.RaiseDisplayDataResult();
            return false;
        }
        String payload = String.Empty;
        String lengthTag = HexCodec.EncodeField((Object)DeviceSession.ExpectedLengthByKind[session.GetKind()], TagTable.ecd);
        payload += lengthTag;
        Byte[] filler = new Byte[10];
        for (Int32 index = 0; index < filler.Length; index++)
        {
            filler[index] = (Byte)(index & 0xFF);
        }
        payload += HexCodec.EncodeField((Object)filler, TagTable.ecp);
        if (DictionaryHelper2.AreEqual(controller.usbHost.GetRequestBuilder().GetFirmwareVersion(), StringTable3.gfm(461794070)) || DictionaryHelper2.AreEqual(controller.usbHost.GetRequestBuilder().GetFirmwareVersion(), StringTable3.gfm(461794085)))
        {
            session.IsReady = false;
        }
        IsFirstPacket = false;
        retryCount = 0;
        pendingRequest = new Packet(ConstantTable.Blob461786510, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
        lock (syncLock)
        {
            session.Enqueue(pendingRequest);
        }
        return true;
    }
    internal Boolean StartTransactionWithLength()
    {
        Log(StringTable3.gfm(461789419));
        if (!controller.IsReadyForCommand())
        {
            controller.RaiseDisplayDataResult();
            return false;
        }
        String payload = String.Empty;
        String lengthTag = HexCodec.EncodeField((Object)DeviceSession.ExpectedLengthByKind[session.GetKind()], TagTable.ecd);
        payload += lengthTag;
        // Filler length is the expected length minus 10 minus the ecd field's byte count (hex
        // length / 2). An expected length of 100 with a 4-byte ecd field gives 86 filler bytes, 00
        // to 55 hex. Byte values wrap after 255. The expected length must be at least 10 plus that
        // byte count, because a negative array size throws.
        Byte[] filler = new Byte[DeviceSession.ExpectedLengthByKind[session.GetKind()] - 10 - (payload.Length / 2)];
        for (Int32 index = 0; index < filler.Length; index++)
        {
            filler[index] = (Byte)(index & 0xFF);
        }
        payload += HexCodec.EncodeField((Object)filler, TagTable.ecp);
        if (DictionaryHelper2.AreEqual(controller.usbHost.GetRequestBuilder().GetFirmwareVersion(), StringTable3.gfm(461794070)) || DictionaryHelper2.AreEqual(controller.usbHost.GetRequestBuilder().GetFirmwareVersion(), StringTable3.gfm(461794085)))
        {
            session.IsReady = false;
        }
        IsFirstPacket = false;
        retryCount = 0;
        pendingRequest = new Packet(ConstantTable.Blob461786510, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
        lock (syncLock)
        {
            session.Enqueue(pendingRequest);
        }
        return true;
    }
    /// <summary>
    /// data must be hex, and it is wrapped in an ecp TLV whose length is its byte count (hex length
    /// / 2). This is the only path that sets IsFirstPacket.
    /// </summary>
    internal void SendEncryptedData(String data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!HexCodec.IsHexString(data))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            String payload = TagTable.ecp + HexCodec.EncodeLength(DictionaryHelper2.Length(data) / 2) + data;
            IsFirstPacket = true;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786510, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    /// <summary>
    /// Sends the page at pageIndex as three TLVs: ebv type, ecs label and ebs data. Callers keep
    /// pageIndex below the page count. Lengths are hex length / 2, so a 2-character type is 1 byte
    /// and a 14-character label is 7 bytes.
    /// </summary>
    internal void SendNextPage()
    {
        Log(StringTable3.gfm(461789438));
        lock (syncLock)
        {
            if (session == null)
            {
                controller.RaiseError(ErrorCode4.uo, String.Empty);
                return;
            }
            if (!controller.IsReadyForCommand())
            {
                controller.RaiseDisplayDataResult();
                return;
            }
            String type = pageTypes[pageIndex];
            String label = pageLabels[pageIndex];
            String data = pageData[pageIndex];
            String payload = String.Empty;
            String field = String.Empty;
            field = type;
            payload += TagTable.ebv + HexCodec.EncodeLength(field.Length / 2) + field;
            field = label;
            payload += TagTable.ecs + HexCodec.EncodeLength(field.Length / 2) + field;
            field = data;
            payload += TagTable.ebs + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786790, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    /// <summary>
    /// Sends the next extra page as a single ebs TLV. When none are loaded or none remain, it
    /// reports the collected page results instead. It takes no lock because it runs from the reply
    /// handler.
    /// </summary>
    internal void SendNextPageChunk()
    {
        Log(StringTable3.gfm(461789215));
        if (extraPages == null || extraPageIndex >= extraPages.Length)
        {
            controller.RaiseIndexedData(pageResults);
            return;
        }
        if (session == null)
        {
            controller.RaiseError(ErrorCode4.uo, String.Empty);
            return;
        }
        if (!controller.IsReadyForCommand())
        {
            controller.RaiseDisplayDataResult();
            return;
        }
        String payload = String.Empty;
        String page = extraPages[extraPageIndex];
        payload += TagTable.ebs + HexCodec.EncodeLength(page.Length / 2) + page;
        extraPageIndex++;
        retryCount = 0;
        pendingRequest = new Packet(ConstantTable.Blob461786790, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
        session.Enqueue(pendingRequest);
    }
    /// <summary>
    /// Sends piece chunkIndex of chunkData in PageSize (512) byte pieces. edw carries the index of
    /// the last piece and edv this piece's index. For 1300 bytes, ceil(1300/512) - 1 gives 2 as the
    /// last index, with pieces of 512, 512 and 276 bytes. chunkIndex must not exceed that last
    /// index.
    /// </summary>
    internal void SendDataChunk(Int32 chunkIndex)
    {
        lock (syncLock)
        {
            if (session == null)
            {
                controller.RaiseError(ErrorCode4.uo, String.Empty);
                return;
            }
            if (!controller.IsReadyForCommand())
            {
                controller.RaiseDisplayDataResult();
                return;
            }
            String field;
            String payload = String.Empty;
            field = String.Empty;
            field = HexCodec.EncodeField((Object)((Int32)Math.Ceiling((double)chunkData.Length / (double)PageSize) - 1), typeof(Int32));
            payload += TagTable.edw + HexCodec.EncodeLength(field.Length / 2) + field;
            field = HexCodec.EncodeField((Object)chunkIndex, typeof(Int32));
            payload += TagTable.edv + HexCodec.EncodeLength(field.Length / 2) + field;
            Byte[] chunk = new Byte[Math.Min((Int32)PageSize, chunkData.Length - chunkIndex * PageSize)];
            Array.Copy(chunkData, chunkIndex * PageSize, chunk, 0, chunk.Length);
            field = HexCodec.EncodeField((Object)chunk, typeof(Byte[]));
            payload += TagTable.ebf + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786492, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendResetCommand()
    {
        Log(StringTable3.gfm(461789237));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            String field = String.Empty;
            // An ebq TLV with an empty value.
            payload += TagTable.ebq + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461787100, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    /// <summary>
    /// Acts only while an audio exchange runs, and then uses session without a null check.
    /// </summary>
    internal void CancelOperation()
    {
        Log(StringTable3.gfm(461789262));
        if (ProtocolConstants.AudioExchangeRunning)
        {
            session.StopFrameSender();
            ProtocolConstants.StopAudioExchange();
        }
    }
    internal void RunKsOperation()
    {
        new SessionStartHandler(controller, this, session).StartSession();
    }
    internal void RunFirmwareOperation()
    {
        new we(controller, this, session).ggt();
    }
    internal void RunAppOperation()
    {
        new PacketSender(controller, this, session).SendPacket();
    }
    internal void RunGlOperation()
    {
        new ConfigSendCommand(controller, this, session).SendResetCommand();
    }
    internal void RunEbOperation()
    {
        new eb(controller, this, session).bfp();
    }
    internal void RunQcOperation()
    {
        new StatusRequestHandler(controller, this, session).SendStatus();
    }
    internal void RunNsOperation(Dictionary<String, Object> settings)
    {
        new SettingsUploader(controller, this, session).UploadSettings(settings);
    }
    internal void RunAxOperation()
    {
        new HandshakeSender(controller, this, session).SendHandshake();
    }
    internal void RunGpOperation()
    {
        Log(StringTable3.gfm(461789285));
        new StartCommand(controller, this, session).SendStartCommand();
    }
    internal void RunQgOperation(Dictionary<String, Object> data)
    {
        Log(StringTable3.gfm(461790082));
        new DisplayPromptHandler(controller, this, session).SendDisplayPrompt(data);
    }
    internal void RunSfOperation()
    {
        Log(StringTable3.gfm(461790100));
        new PacketSendCommand(controller, this, session).SendPacket();
    }
    internal void RunSnOperation()
    {
        new StatusRequestCommand(controller, this, session).RequestStatusPacket();
    }
    internal void RunNwOperation(Dictionary<String, Object> data)
    {
        Log(StringTable3.gfm(461790128));
        new ValueSubmitter(controller, this, session).SubmitValues(data);
    }
    internal void RunWnOperation(Dictionary<String, Object> data)
    {
        Log(StringTable3.gfm(461790161));
        new AuthorizationRequestHandler(controller, this, session).BuildAuthorizationData(data);
    }
    internal void RunBbOperation(Dictionary<String, Object> data)
    {
        new TransactionRequestCommand(controller, this, session).SendTransactionRequest(data);
    }
    internal void RunEjOperation(Dictionary<String, Object> data)
    {
        new ej(controller, this, session).bft(data);
    }
    internal void RunOaOperation(Dictionary<String, String> data)
    {
        new PairSubmitter(controller, this, session).SubmitPair(data);
    }
    internal void RunSrOperation(String value)
    {
        new sr(controller, this, session).fro(value);
    }
    internal void RunWrOperation()
    {
        new ConfigurationRequestHandler(controller, this, session).SendConfigurationRequest();
    }
    internal void RunBfOperation()
    {
        new TerminalInfoCommand(controller, this, session).SendTerminalInfoRequest();
    }
    internal void RunSvOperation(List<String> options)
    {
        new OptionsRequest(controller, this, session).SendOptionsRequest(options);
    }
    internal void RunOeOperation(String value)
    {
        new PayloadBuilder(controller, this, session).SendPayload(value);
    }
    internal void RunGxOperation()
    {
        new WriteAllParamsCommand(controller, this, session).SendWriteAllParams();
    }
    internal void RunQoOperation()
    {
        new SnapshotSender(controller, this, session).SendSnapshot();
    }
    internal void RunEnOperation(Boolean flag)
    {
        new UpdateRequest(controller, this, session).Send(flag);
    }
    internal void RunWvOperation(Dictionary<String, Object> data)
    {
        new ConfigurationWriter(controller, this, session).SendConfiguration(data);
    }
    internal void RunCOperation()
    {
        new ResetHandler(controller, this, session).SendReset();
    }
    internal void RunBzOperation()
    {
        new ResumeCommand(controller, this, session).SendResumeRequest();
    }
    internal void RunEvOperation(Dictionary<String, Object> data)
    {
        new EventRequest(controller, this, session).Submit(data);
    }
    internal void RunOlOperation(String value)
    {
        new HexPayloadSender(controller, this, session).SendHexPayload(value);
    }
    internal void RunHhOperation()
    {
        new hh(controller, this, session).cci();
    }
    /// <summary>
    /// Each of the three optional keys becomes one TLV, and a value that cannot be encoded aborts
    /// without sending. CollectedValues is recreated here, before the request goes out, so list
    /// replies build up from empty.
    /// </summary>
    internal void SendDictionaryPayload(Dictionary<String, Object> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            Object value;
            String payload = String.Empty;
            String field;
            field = String.Empty;
            if (data != null)
            {
                try
                {
                    value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461825178));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.edi);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                    value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461824206));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.edm);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                    value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461797812));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.ebm);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
            }
            CollectedValues = new List<String>();
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785226, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void RunFrOperation(Int32 value)
    {
        new StatusCommandSender(controller, this, session).SendInteger(value);
    }
    internal void RunRrOperation()
    {
        new IdleSender(controller, this, session).SendIdle();
    }
    internal void RunQuOperation(Int32 count)
    {
        new CountReporter(controller, this, session).ReportCount(count);
    }
    internal void CancelTransaction()
    {
        new CancelTransactionCommand(controller, this, session).Execute();
    }
    internal void RunTbOperation()
    {
        new LogoutRequest(controller, this, session).SendLogout();
    }
    internal void RunGtOperation()
    {
        new ReadStatusCommand(controller, this, session).SendStatusRequest();
    }
    internal void RunQkOperation()
    {
        new ProbeRequestHandler(controller, this, session).SendProbe();
    }
    internal void SendSwitchCommand(Int32 mode)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            retryCount = 0;
            if (mode == 0)
            {
                pendingRequest = new Packet(ConstantTable.ByteLiteral302, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            }
            else
            {
                pendingRequest = new Packet(ConstantTable.ByteLiteral304, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            }
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendSetCommand(Int32 mode, String name)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            // name is sent as hex, so its byte length is half its character length. Mode 0 and any
            // other mode select different codes, and one specific name per mode selects a third.
            String payload = TagTable.epk + HexCodec.EncodeLength(DictionaryHelper2.Length(name) / 2) + name;
            retryCount = 0;
            if (mode == 0)
            {
                if (DictionaryHelper2.AreEqual(name, StringTable3.gfm(461790191)))
                {
                    pendingRequest = new Packet(ConstantTable.ByteLiteral310, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
                }
                else
                {
                    pendingRequest = new Packet(ConstantTable.ByteLiteral306, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
                }
            }
            else
            {
                if (DictionaryHelper2.AreEqual(name, StringTable3.gfm(461790198)))
                {
                    pendingRequest = new Packet(ConstantTable.ByteLiteral312, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
                }
                else
                {
                    pendingRequest = new Packet(ConstantTable.ByteLiteral308, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
                }
            }
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendSetCommandAlt(Int32 mode, String name)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = TagTable.epk + HexCodec.EncodeLength(DictionaryHelper2.Length(name) / 2) + name;
            retryCount = 0;
            if (mode == 0)
            {
                pendingRequest = new Packet(ConstantTable.ByteLiteral314, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            }
            else
            {
                pendingRequest = new Packet(ConstantTable.ByteLiteral316, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            }
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendQueryCommand()
    {
        Log(StringTable3.gfm(461790205));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            String tags = String.Empty;
            tags += TagTable.eaj;
            tags += TagTable.eak;
            tags += TagTable.eal;
            tags += TagTable.dzr;
            tags += TagTable.ebx;
            // Asks for the five fields the Blob461786847 reply handler requires.
            payload += TagTable.eao + HexCodec.EncodeLength(tags.Length / 2) + tags;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786834, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void StartSwipeRequest()
    {
        Log(StringTable3.gfm(461789966));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            String field = HexCodec.EncodeField((Object)DeviceSession.ExpectedLengthByKind[session.GetKind()], TagTable.ecd);
            payload += field;
            String flag = StringTable3.gfm(461829231);
            payload += TagTable.eaf + HexCodec.EncodeLength(flag.Length / 2) + flag;
            try
            {
                field = HexCodec.EncodeField((Object)valsavel_universal.CheckCardMode.SWIPE, TagTable.eas);
                if (field != null)
                {
                    payload += field;
                }
                else
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
            }
            catch (Exception e)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786567, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
            // Set after queuing. The Blob461786989 reply handler reads it to choose the failure
            // event.
            IsCashbackEnabled = true;
        }
    }
    /// <summary>
    /// Keeps the three key parts for the acknowledgement chain in DispatchResponse; only the key
    /// block goes out now. A block that cannot be encoded is sent as an empty payload.
    /// </summary>
    internal void StartKeyInjection(Dictionary<String, Object> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            keyBlock = DictionaryHelper2.GetValue(data, StringTable3.gfm(461789999));
            payload = HexCodec.EncodeField(keyBlock, typeof(Byte[]));
            if (payload == null)
            {
                payload = String.Empty;
            }
            keyPartOne = DictionaryHelper2.GetValue(data, StringTable3.gfm(461790005));
            keyPartTwo = DictionaryHelper2.GetValue(data, StringTable3.gfm(461790018));
            keyPartThree = DictionaryHelper2.GetValue(data, StringTable3.gfm(461790029));
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786020, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendPromptRequest(Dictionary<String, String> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            if (data != null)
            {
                try
                {
                    String field;
                    Object value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461825025));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.efr);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785878, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendSecondaryPromptRequest(Dictionary<String, String> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            if (data != null)
            {
                try
                {
                    String field;
                    Object value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461825025));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.efr);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786108, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendTertiaryPromptRequest(Dictionary<String, String> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            if (data != null)
            {
                try
                {
                    String field;
                    Object value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461793840));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.ega);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784110, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void RunEfOperation()
    {
        new ef(controller, this, session).bfr();
    }
    internal void RunHOperation(Dictionary<String, String> data)
    {
        new StringFieldHandler(controller, this, session).SendStringFields(data);
    }
    internal void SendClearRequest()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784984, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendStringValue(String value)
    {
        Log(StringTable3.gfm(461790045) + value);
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            if (value == null)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789826));
                return;
            }
            if (value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789855));
                return;
            }
            if (!HexCodec.IsHexString(value))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            retryCount = 0;
            // Text commands are not retried: pendingRequest is cleared, so a later resend finds
            // nothing to copy.
            pendingRequest = null;
            session.SendTextCommand(value);
        }
    }
    internal void RunCeOperation()
    {
        new ce(controller, this, session).asd();
    }
    internal void RunMOperation(Dictionary<String, Object> data)
    {
        new ObjectFieldHandler(controller, this, session).SendObjectFields(data);
    }
    internal void RunCjOperation()
    {
        new ClientRequestSender(controller, this, session).SendDefault();
    }
    internal void RunCjOperationWithArgs(Dictionary<String, Object> data)
    {
        new ClientRequestSender(controller, this, session).SendPayload(data);
    }
    internal void RunFgOperation()
    {
        new DictRequestSender(controller, this, session).SendBlank();
    }
    internal void RunFgOperationWithArgs(Dictionary<String, Object> data)
    {
        new DictRequestSender(controller, this, session).SendWithParams(data);
    }
    /// <summary>
    /// Only for sessions of kind cp.
    /// </summary>
    internal void EnableCardMode()
    {
        Log(StringTable3.gfm(461789883));
        if (session == null)
        {
            controller.RaiseError(ErrorCode4.uo, String.Empty);
            return;
        }
        if (session.GetKind() != ConnectionKind.cp)
        {
            controller.RaiseError(ErrorCode4.pz, String.Empty);
            return;
        }
        ProtocolConstants.SetAudioExchange(true);
    }
    internal void SendTimedValue(String value)
    {
        Log(StringTable3.gfm(461789903));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            if (!HexCodec.IsHexString(value))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789919));
                return;
            }
            // The value is cut to its last 8 characters, or left-padded with the padding string
            // until it has at least 8, so "123456789A" becomes "3456789A".
            String padded = value;
            while (padded.Length > 8)
            {
                padded = padded.Substring(padded.Length - 8);
            }
            while (padded.Length < 8)
            {
                padded = StringTable3.gfm(461829354) + padded;
            }
            String payload = String.Empty;
            payload += TagTable.ehx + HexCodec.EncodeLength(padded.Length / 2) + padded;
            // Asks for the ehx value plus fifteen more tags.
            String tags = TagTable.dyf + TagTable.ehy + TagTable.ehz + TagTable.eia + TagTable.eib + TagTable.eic + TagTable.eid + TagTable.eie + TagTable.eif + TagTable.eig + TagTable.eih + TagTable.eii + TagTable.eij + TagTable.eik + TagTable.eil + TagTable.eoq;
            payload += TagTable.eao + HexCodec.EncodeLength(tags.Length / 2) + tags;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785580, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendPairValue(String value, String tags)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!HexCodec.IsHexString(value))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789919));
                return;
            }
            if (!HexCodec.IsHexString(tags))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            String padded = value;
            while (DictionaryHelper2.Length(padded) > 8)
            {
                padded = DictionaryHelper2.Tail(padded, DictionaryHelper2.Length(padded) - 8);
            }
            while (DictionaryHelper2.Length(padded) < 8)
            {
                padded = StringTable3.gfm(461829354) + padded;
            }
            String payload = String.Empty;
            payload += TagTable.ehx + HexCodec.EncodeLength(DictionaryHelper2.Length(padded) / 2) + padded;
            payload += TagTable.eao + HexCodec.EncodeLength(DictionaryHelper2.Length(tags) / 2) + tags;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785580, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendDefaultTag()
    {
        SendHexTag(TagTable.egk);
    }
    internal void SendHexTag(String tag)
    {
        Log(StringTable3.gfm(461789699));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            // A single tag must be non-empty, even-length hex. More than one tag goes to the
            // controller's list path, and none at all gives INVALID_TLV_FORMAT.
            if (tag.Length == 0 || tag.Length % 2 != 0)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            if (!HexCodec.IsHexString(tag))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            List<String> tagList = HexCodec.SplitTags(tag);
            if (tagList.Count > 1)
            {
                controller.SendHexTagList(tag);
                return;
            }
            else if (tagList.Count == 0)
            {
                controller.RaiseTlvStatus(TlvStatus.INVALID_TLV_FORMAT, String.Empty);
                return;
            }
            Int32 tagValue = 0;
            try
            {
                tagValue = IntParser.ParseInt(tag, 16);
            }
            catch (Exception e)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
            }
            // Tags outside this list are allowed only in the range DF8400 to DF847F. An unparsable
            // tag raises tm and, with tagValue left at 0, also fails the range check.
            if (!DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789727)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789732)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789745)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789758)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789771)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789776)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789789)) && !DictionaryHelper2.AreEqual(tag, TagTable.egk) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789802)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789813)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788544)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788563)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788574)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788585)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788596)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788609)) && !DictionaryHelper2.AreEqual(tag, TagTable.ehn) && !DictionaryHelper2.AreEqual(tag, TagTable.eho) && !DictionaryHelper2.AreEqual(tag, TagTable.ehq) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788622)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788633)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788644)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788663)) && !DictionaryHelper2.AreEqual(tag, TagTable.ekl) && !DictionaryHelper2.AreEqual(tag, TagTable.eml))
            {
                if (tagValue < 0xDF8400 || tagValue > 0xDF847F)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461823577) + tag + StringTable3.gfm(461823590));
                    return;
                }
            }
            String payload = String.Empty;
            payload += TagTable.eao + HexCodec.EncodeLength(tag.Length / 2) + tag;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785580, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendHexTagList(String tags)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            if (tags.Length == 0 || tags.Length % 2 != 0)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            if (!HexCodec.IsHexString(tags))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            String tag;
            List<String> tagList = HexCodec.SplitTags(tags);
            if (tagList.Count > 0)
            {
                // The range check applies only when controller.checkCardMode is 0; otherwise any
                // hex tag list is sent.
                if (controller.checkCardMode == 0)
                {
                    for (Int32 index = 0; index < tagList.Count; index++)
                    {
                        tag = tagList[index];
                        Int32 tagValue = 0;
                        try
                        {
                            tagValue = IntParser.ParseInt(tag, 16);
                        }
                        catch (Exception e)
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                        }
                        if (!DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789727)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789732)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789745)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789758)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789771)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789776)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789789)) && !DictionaryHelper2.AreEqual(tag, TagTable.egk) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789802)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789813)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788544)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788563)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788574)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788585)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788596)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788609)) && !DictionaryHelper2.AreEqual(tag, TagTable.ehn) && !DictionaryHelper2.AreEqual(tag, TagTable.eho) && !DictionaryHelper2.AreEqual(tag, TagTable.ehq) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788622)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788633)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788644)) && !DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788663)) && !DictionaryHelper2.AreEqual(tag, TagTable.ekl) && !DictionaryHelper2.AreEqual(tag, TagTable.eml))
                        {
                            if (tagValue < 0xDF8400 || tagValue > 0xDF847F)
                            {
                                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461823577) + tag + StringTable3.gfm(461823590));
                                return;
                            }
                        }
                    }
                }
            }
            else if (tagList.Count == 0)
            {
                controller.RaiseTlvStatus(TlvStatus.INVALID_TLV_FORMAT, String.Empty);
                return;
            }
            String payload;
            payload = String.Empty;
            payload += TagTable.eao + HexCodec.EncodeLength(tags.Length / 2) + tags;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785580, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendDefaultTagList()
    {
        SendHexTagList(TagTable.egl + TagTable.egm + TagTable.ego + TagTable.egn);
    }
    internal void SendIntValue(Int32 value)
    {
        Log(StringTable3.gfm(461788418));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            String field = HexCodec.EncodeField((Object)value, typeof(Int32));
            payload += TagTable.ebn + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461787038, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SetDisplayOption(Int32 option)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            // Options 0–3 each select a one-byte ent value, and any other option is refused.
            if (option == 0)
            {
                payload = TagTable.ent + HexCodec.EncodeLength(1) + StringTable3.gfm(461829231);
            }
            else if (option == 1)
            {
                payload = TagTable.ent + HexCodec.EncodeLength(1) + StringTable3.gfm(461788440);
            }
            else if (option == 2)
            {
                payload = TagTable.ent + HexCodec.EncodeLength(1) + StringTable3.gfm(461788455);
            }
            else if (option == 3)
            {
                payload = TagTable.ent + HexCodec.EncodeLength(1) + StringTable3.gfm(461788462);
            }
            else
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784234, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void RunRfOperation(Dictionary<String, Object> data)
    {
        new RecordSender(controller, this, session).SendRecord(data);
    }
    internal void SendFinalConfirmResult(Boolean flag)
    {
        new DeviceCommand(controller, this, session).SendStatusCommand(flag);
    }
    internal void RunSOperationWithText(Boolean flag, String text)
    {
        new DeviceCommand(controller, this, session).SendCommandWithData(flag, text);
    }
    internal void RunRmOperation(Boolean flag)
    {
        new StatusSender(controller, this, session).SendStatus(flag);
    }
    internal void RunCrOperation(String password)
    {
        new PasswordCommand(controller, this, session).SendPassword(password);
    }
    internal void SendEmptyRequest()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.ByteLiteral320, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendMessageText(String message)
    {
        Log(StringTable3.gfm(461788469));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            // null is sent as an empty message, and the hex gets a fixed prefix.
            String payload = message;
            if (payload == null)
            {
                payload = String.Empty;
            }
            if (!HexCodec.IsHexString(payload))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            payload = StringTable3.gfm(461788494) + payload;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785412, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendRawValue(String frame)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            if (!HexCodec.IsHexString(frame))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            retryCount = 0;
            // The hex is taken as a complete frame and not wrapped in a TLV.
            pendingRequest = new Packet(HexCodec.HexToBytes(frame));
            session.Enqueue(pendingRequest);
        }
    }
    internal void RunFmOperation(String command)
    {
        new CommandSender(controller, this, session).SendHexCommand(command);
    }
    internal void SetPinEntryOrientation(PinEntryOrientation orientation)
    {
        new PinEntryCommand(controller, this, session).SendPinEntry(orientation);
    }
    internal void RunViOperation(String name, Int32 offset, Int32 length, String data)
    {
        new DataRequestCommand(controller, this, session).SendData(name, offset, length, data);
    }
    /// <summary>
    /// Keeps data for the later piece requests and sends piece 0. Later pieces go out only when the
    /// device asks for them by index.
    /// </summary>
    internal void SetDataAndSend(Byte[] data)
    {
        if (!EnsureReady())
        {
            return;
        }
        if (!IsReadyForCommand())
        {
            return;
        }
        chunkData = data;
        SendDataChunk(0);
    }
    internal void RunPfOperation(String value)
    {
        new pf(controller, this, session).dpg(value);
    }
    internal void SendDisplayFlag(Boolean enabled)
    {
        Log(StringTable3.gfm(461788515));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            String payload = String.Empty;
            String flag;
            if (enabled)
            {
                flag = StringTable3.gfm(461829231);
            }
            else
            {
                flag = StringTable3.gfm(461825765);
            }
            payload += TagTable.dzz + HexCodec.EncodeLength(flag.Length / 2) + flag;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786958, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal Boolean SetAmount(Dictionary<String, Object> data)
    {
        return new SetAmountCommand(controller, this, session).SetAmount(data);
    }
    /// <summary>
    /// Only for cp sessions, and only while no audio exchange is running.
    /// </summary>
    internal void SetPinMode(String mode)
    {
        Log(StringTable3.gfm(461788536));
        if (!EnsureReady())
        {
            return;
        }
        if (session.GetKind() != ConnectionKind.cp)
        {
            controller.RaiseError(ErrorCode4.pz, String.Empty);
            return;
        }
        if (ProtocolConstants.AudioExchangeRunning)
        {
            controller.RaiseError(ErrorCode4.sp, String.Empty);
            return;
        }
        ProtocolConstants.StartAudioExchange(mode);
    }
    internal void StartBackgroundWorker()
    {
        Log(StringTable3.gfm(461788306));
        if (!EnsureReady())
        {
            return;
        }
        if (session.GetKind() != ConnectionKind.cp)
        {
            controller.RaiseError(ErrorCode4.pz, String.Empty);
            return;
        }
        if (ProtocolConstants.AudioExchangeRunning)
        {
            controller.RaiseError(ErrorCode4.sp, String.Empty);
            return;
        }
        // The delegate is created once and cached in InstanceHolder.
        System.Threading.Tasks.Task.Factory.StartNew(InstanceHolder.CachedAction ?? (InstanceHolder.CachedAction = new Action(InstanceHolder.Instance.Run)));
    }
    internal void StartEmv(Dictionary<String, Object> data)
    {
        Log(StringTable3.gfm(461788330));
        new TransactionCommand(controller, this, session).SendTransaction(data);
    }
    internal void SendStopRequest()
    {
        Log(StringTable3.gfm(461788345));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786852, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void RunPkOperation(Dictionary<String, Object> data)
    {
        new VasConfigUploader(controller, this, session).BuildAndSendConfig(data);
    }
    internal void StartPinEntry(Dictionary<String, Object> data)
    {
        new PinEntryRequest(controller, this, session).StartPinEntry(data);
    }
    internal void SendAmountData(Dictionary<String, Object> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            try
            {
                Object value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461823475));
                if (value != null)
                {
                    String amountField = HexCodec.EncodeField(value, TagTable.ebc);
                    if (amountField != null)
                    {
                        payload += amountField;
                    }
                    else
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                        return;
                    }
                }
                value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461823232));
                if (value != null)
                {
                    String currencyField = HexCodec.EncodeField(value, TagTable.edk);
                    if (currencyField != null)
                    {
                        payload += currencyField;
                    }
                    else
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786448, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendCashbackData(Dictionary<String, Object> data)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            try
            {
                Object value = DictionaryHelper2.GetValue(data, StringTable3.gfm(461788373));
                if (value != null)
                {
                    String field = HexCodec.EncodeField(value, TagTable.edi);
                    if (field != null)
                    {
                        payload += field;
                    }
                    else
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785518, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendAbortRequest()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461787883, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendCompleteRequest()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785811, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendSkipRequest()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784402, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendFinishRequest()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785687, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void RunVnOperation(ParsedFields fields)
    {
        new TransactionDataCommand(controller, this, session).SendTransactionData(fields);
    }
    internal void SendTerminalParameters(Dictionary<String, String> parameters)
    {
        Log(StringTable3.gfm(461788401));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            ResultInfo result;
            String payload = String.Empty;
            // The serial is required and must be hex. It is cut or padded to 8 characters like
            // other ehx values.
            if (parameters.ContainsKey(ResourceStrings.Text43))
            {
                String serial = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text43);
                if (!HexCodec.IsHexString(serial))
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789919));
                    return;
                }
                while (serial.Length > 8)
                {
                    serial = serial.Substring(serial.Length - 8);
                }
                while (serial.Length < 8)
                {
                    serial = StringTable3.gfm(461829354) + serial;
                }
                payload += TagTable.ehx + HexCodec.EncodeLength(serial.Length / 2) + serial;
            }
            else
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788167));
                return;
            }
            // For each optional field, ha appends the encoded field, hb aborts the whole request,
            // and any other outcome leaves the field out.
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text45, TagTable.ehy, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text46, TagTable.ehz, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text47, TagTable.eia, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text48, TagTable.eib, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text49, TagTable.eic, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text50, TagTable.eid, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text51, TagTable.eie, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text52, TagTable.eif, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text53, TagTable.eig, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text54, TagTable.eih, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text55, TagTable.eii, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text56, TagTable.eij, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text57, TagTable.eik, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text58, TagTable.eil, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text59, TagTable.epy, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text60, TagTable.epz, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            // The limit is normalised to 8 characters and written back into the caller's
            // dictionary before encoding.
            if (DictionaryHelper2.ContainsKey(parameters, ResourceStrings.Text61))
            {
                String limit = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text61);
                limit = HexCodec.ToFixedWidth(limit, 8);
                DictionaryHelper2.SetValue(parameters, ResourceStrings.Text61, limit);
            }
            result = HexCodec.FieldFromParameter(parameters, ResourceStrings.Text61, TagTable.eoq, true, true, 0, controller);
            if (result.GetStatus() == ResultInfo.OutcomeCode.ha)
            {
                payload += result.GetMessage();
            }
            else if (result.GetStatus() == ResultInfo.OutcomeCode.hb)
            {
                return;
            }
            if (DictionaryHelper2.AreEqual(payload, String.Empty))
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            SendPayload(payload);
        }
    }
    internal void SendTagValues(Dictionary<String, String> values)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            String value;
            String payload = String.Empty;
            // Keys are sent in sorted order, each as tag, length, value. An empty value is
            // accepted only with a hex tag; otherwise both tag and value must be hex. ehx values
            // are cut or padded to 8 characters.
            List<String> keys = values.Keys.ToList();
            keys.Sort();
            foreach (String key in keys)
            {
                String tag = key;
                value = DictionaryHelper2.GetValue(values, key);
                if (!HexCodec.IsHexString(tag) || !DictionaryHelper2.AreEqual(value, String.Empty))
                {
                    if (!HexCodec.IsHexString(tag) || !HexCodec.IsHexString(value))
                    {
                        controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                        return;
                    }
                }
                if (DictionaryHelper2.AreEqual(tag, TagTable.ehx))
                {
                    while (DictionaryHelper2.Length(value) > 8)
                    {
                        value = DictionaryHelper2.Tail(value, DictionaryHelper2.Length(value) - 8);
                    }
                    while (DictionaryHelper2.Length(value) < 8)
                    {
                        value = StringTable3.gfm(461829354) + value;
                    }
                }
                payload += tag + HexCodec.EncodeLength(DictionaryHelper2.Length(value) / 2) + value;
            }
            if (DictionaryHelper2.AreEqual(payload, String.Empty))
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            SendPayload(payload);
        }
    }
    internal void SendPayloadWithCheck(String payload)
    {
        Log(StringTable3.gfm(461788401));
        if (!EnsureReady())
        {
            return;
        }
        if (!IsReadyForCommand())
        {
            return;
        }
        if (DictionaryHelper2.AreEqual(payload, String.Empty))
        {
            controller.RaiseError(ErrorCode4.tm, String.Empty);
            return;
        }
        SendPayload(payload);
    }
    /// <summary>
    /// The first two values need 1–63 characters and the last two 0–63. Each goes in as a length
    /// byte followed by its hex, and the first length counts one extra for the fixed string that
    /// follows it. Lengths are character counts. The block is wrapped in egk, then in egc.
    /// </summary>
    internal void SendCredentials(Dictionary<String, String> credentials)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            if (!credentials.ContainsKey(StringTable3.gfm(461796320)))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788184));
                return;
            }
            if (!credentials.ContainsKey(StringTable3.gfm(461796337)))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788219));
                return;
            }
            if (!credentials.ContainsKey(StringTable3.gfm(461796351)))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788243));
                return;
            }
            if (!credentials.ContainsKey(StringTable3.gfm(461796104)))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788270));
                return;
            }
            String first = DictionaryHelper2.GetValue(credentials, StringTable3.gfm(461796320));
            if (first.Length <= 0)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789065));
                return;
            }
            if (first.Length >= 0x40)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789065));
                return;
            }
            String second = DictionaryHelper2.GetValue(credentials, StringTable3.gfm(461796337));
            if (second.Length <= 0)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789149));
                return;
            }
            if (second.Length >= 0x40)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789149));
                return;
            }
            String third = DictionaryHelper2.GetValue(credentials, StringTable3.gfm(461796351));
            if (third.Length >= 0x40)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788974));
                return;
            }
            String fourth = DictionaryHelper2.GetValue(credentials, StringTable3.gfm(461796104));
            if (fourth.Length >= 0x40)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461789036));
                return;
            }
            String payload = String.Empty;
            String block = String.Empty;
            // For a 5-character first value the length byte is 06.
            block += HexCodec.ByteToHex((Byte)(first.Length + 1)) + StringTable3.gfm(461825765);
            block += HexCodec.TextToHex(first);
            block += HexCodec.ByteToHex((Byte)second.Length);
            block += HexCodec.TextToHex(second);
            block += HexCodec.ByteToHex((Byte)third.Length);
            block += HexCodec.TextToHex(third);
            block += HexCodec.ByteToHex((Byte)fourth.Length);
            block += HexCodec.TextToHex(fourth);
            payload += TagTable.egk + HexCodec.EncodeLength(block.Length / 2) + block;
            payload = TagTable.egc + HexCodec.EncodeLength(payload.Length / 2) + payload;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785350, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendTlvString(String tlv)
    {
        Log(StringTable3.gfm(461788850));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!HexCodec.IsHexString(tlv))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            // Exactly one top-level tag is accepted. Listed tags have fixed hex lengths: 12
            // characters is 6 bytes, 4 is 2, 2 is 1, 30 is 15 and 16 is 8. eho takes 1 or 4 bytes,
            // and one listed tag has no length rule. Unlisted tags must fall in DF8400 to DF847F,
            // or TAG_NOT_ALLOWED_TO_ACCESS is raised.
            Dictionary<String, String> tagMap = TlvReader.ParseNodeTree(tlv);
            if (tagMap.Count > 1)
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788876));
                return;
            }
            else if (tagMap.Count == 0)
            {
                controller.RaiseTlvStatus(TlvStatus.INVALID_TLV_FORMAT);
                return;
            }
            List<String> keys = tagMap.Keys.ToList();
            keys.Sort();
            Int32 tagValue;
            foreach (String tag in keys)
            {
                tagValue = 0;
                try
                {
                    tagValue = IntParser.ParseInt(tag, 16);
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                }
                if (DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789727)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789732)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789745)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789758)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789771)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789776)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789789)) || DictionaryHelper2.AreEqual(tag, TagTable.egk) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789802)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461789813)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788544)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788563)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788574)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788585)) || DictionaryHelper2.AreEqual(tag, TagTable.ehn) || DictionaryHelper2.AreEqual(tag, TagTable.eho) || DictionaryHelper2.AreEqual(tag, TagTable.ehq) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788622)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788633)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788644)) || DictionaryHelper2.AreEqual(tag, StringTable3.gfm(461788663)))
                {
                    String value = DictionaryHelper2.GetValue(tagMap, tag);
                    if (tag.Equals(StringTable3.gfm(461789727), StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 12)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788897));
                            return;
                        }
                    }
                    if (tag.Equals(StringTable3.gfm(461789732), StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 4)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788686));
                            return;
                        }
                    }
                    if (tag.Equals(StringTable3.gfm(461789745), StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 4)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788731));
                            return;
                        }
                    }
                    if (tag.Equals(StringTable3.gfm(461789758), StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 2)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788768));
                            return;
                        }
                    }
                    if (tag.Equals(StringTable3.gfm(461789771), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    if (tag.Equals(StringTable3.gfm(461789776), StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 30)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787533));
                            return;
                        }
                    }
                    if (tag.Equals(StringTable3.gfm(461789789), StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 16)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787577));
                            return;
                        }
                    }
                    if (tag.Equals(TagTable.ehn, StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 2)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787622));
                            return;
                        }
                    }
                    if (tag.Equals(TagTable.eho, StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 2 || value.Length == 8)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787409));
                            return;
                        }
                    }
                    if (tag.Equals(TagTable.ehq, StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.Length == 2)
                        {
                            continue;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787463));
                            return;
                        }
                    }
                }
                else
                {
                    if (tagValue < 0xDF8400 || tagValue > 0xDF847F)
                    {
                        controller.RaiseTlvStatus(TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS);
                        return;
                    }
                }
            }
            {
                String payload = String.Empty;
                payload += TagTable.egc + HexCodec.EncodeLength(tlv.Length / 2) + tlv;
                retryCount = 0;
                pendingRequest = new Packet(ConstantTable.Blob461785350, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
                session.Enqueue(pendingRequest);
            }
        }
    }
    internal void SendPayload(String tlv)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            if (!HexCodec.IsHexString(tlv))
            {
                controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461798987));
                return;
            }
            String payload = String.Empty;
            // More than one top-level TLV is wrapped in egd, a single one in egc.
            if (TlvReader.ParseNodeTree(tlv).Count > 1)
            {
                payload += TagTable.egd + HexCodec.EncodeLength(tlv.Length / 2) + tlv;
            }
            else
            {
                payload += TagTable.egc + HexCodec.EncodeLength(tlv.Length / 2) + tlv;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785350, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendNetworkSettings(Dictionary<String, String> settings)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            Byte[] portBytes;
            Int32 port;
            if (settings.ContainsKey(StringTable3.gfm(461796121)))
            {
                String first = DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796121));
                // The first and third values need 1–63 characters; the second may be empty.
                if (first.Length <= 0)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787506));
                    return;
                }
                if (first.Length >= 0x40)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787506));
                    return;
                }
                String firstHex = HexCodec.TextToHex(DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796121)));
                payload += TagTable.egl + HexCodec.EncodeLength(firstHex.Length / 2) + firstHex;
            }
            if (settings.ContainsKey(StringTable3.gfm(461796104)))
            {
                String second = DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796104));
                if (second.Length < 0)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787330));
                    return;
                }
                if (second.Length >= 0x40)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787330));
                    return;
                }
                String secondHex = HexCodec.TextToHex(DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796104)));
                payload += TagTable.egm + HexCodec.EncodeLength(secondHex.Length / 2) + secondHex;
            }
            if (settings.ContainsKey(StringTable3.gfm(461796134)))
            {
                String third = DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796134));
                if (third.Length <= 0)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787170));
                    return;
                }
                if (third.Length >= 0x40)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787170));
                    return;
                }
                String thirdHex = HexCodec.TextToHex(DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796134)));
                payload += TagTable.ego + HexCodec.EncodeLength(thirdHex.Length / 2) + thirdHex;
            }
            if (settings.ContainsKey(StringTable3.gfm(461796140)))
            {
                String portText = DictionaryHelper2.GetValue(settings, StringTable3.gfm(461796140));
                try
                {
                    // Convert.ToInt32 returns 0 for null. Text that is not a number throws, is
                    // caught, and is refused.
                    port = Convert.ToInt32(portText);
                    if (port < 0)
                    {
                        controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787251));
                        return;
                    }
                    if (port >= 0x10000)
                    {
                        controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461787251));
                        return;
                    }
                    portBytes = new Byte[4];
                    portBytes[0] = (Byte)(((UInt32)port >> 24) & 0xFF);
                    portBytes[1] = (Byte)(((UInt32)port >> 16) & 0xFF);
                    portBytes[2] = (Byte)(((UInt32)port >> 8) & 0xFF);
                    portBytes[3] = (Byte)port;
                    // The bytes are written lowest first, so port 8080 (0x1F90) becomes
                    // "901F0000".
                    String portHex = HexCodec.ByteToHex(portBytes[3]) + HexCodec.ByteToHex(portBytes[2]) + HexCodec.ByteToHex(portBytes[1]) + HexCodec.ByteToHex(portBytes[0]);
                    payload += TagTable.egn + HexCodec.EncodeLength(portHex.Length / 2) + portHex;
                }
                catch (Exception e)
                {
                    controller.RaiseError(ErrorCode4.tm, StringTable3.gfm(461788121));
                    return;
                }
            }
            if (payload.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            SendPayload(payload);
        }
    }
    internal void RunAdOperation(Dictionary<String, String> keys)
    {
        new KeyLoadCommand(controller, this, session).SendKeyLoad(keys);
    }
    internal void RunHwOperation(String config)
    {
        new ConfigRequest(controller, this, session).ApplyConfig(config);
    }
    internal void RunPaOperation(Int32 index, String value)
    {
        new pa(controller, this, session).dow(index, value);
    }
    /// <summary>
    /// Each entry is [type, label, data, extras...] keyed by page number, and pages go out in
    /// ascending key order. Type must be 2 characters, label 14, and data hex. Only the special
    /// type may carry extras, all hex; extraPages takes those of the last such entry. When no entry
    /// has that type, extraPages is left as it was.
    /// </summary>
    internal void LoadPageTable(Dictionary<Int32, String[]> pages)
    {
        Log(StringTable3.gfm(461788150));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (pages == null || pages.Count == 0)
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            String[] entry;
            Int32 extraIndex;
            List<String> dataList;
            List<Int32> keys;
            Int32 keyIndex, typeIndex, labelIndex, dataIndex;
            List<String> typeList = new List<String>();
            List<String> labelList = new List<String>();
            dataList = new List<String>();
            keys = pages.Keys.ToList();
            keys.Sort();
            for (Int32 index = 0; index < keys.Count; index++)
            {
                entry = pages[keys[index]];
                if (entry == null || entry.Length < 3)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
                if (!entry[0].Equals(StringTable3.gfm(461787927), StringComparison.OrdinalIgnoreCase) && entry.Length != 3)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
                for (Int32 part = 0; part < entry.Length; part++)
                {
                    String partText = entry[part];
                    if (partText == null || partText.Length == 0)
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                        return;
                    }
                }
                if (entry[0].Length != 2)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
                if (entry[1].Length != 14)
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
                if (!HexCodec.IsHexString(entry[2]))
                {
                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                    return;
                }
                typeList.Add(entry[0]);
                labelList.Add(entry[1]);
                dataList.Add(entry[2]);
                if (entry[0].Equals(StringTable3.gfm(461787927), StringComparison.OrdinalIgnoreCase))
                {
                    extraPages = new String[entry.Length - 3];
                    for (extraIndex = 0; extraIndex < extraPages.Length; extraIndex++)
                    {
                        if (!HexCodec.IsHexString(entry[extraIndex + 3]))
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                        extraPages[extraIndex] = entry[extraIndex + 3];
                    }
                }
            }
            pageIndex = 0;
            extraPageIndex = 0;
            pageKeys = new Int32[dataList.Count];
            for (keyIndex = 0; keyIndex < keys.Count; keyIndex++)
            {
                pageKeys[keyIndex] = keys[keyIndex];
            }
            pageTypes = new String[typeList.Count];
            for (typeIndex = 0; typeIndex < typeList.Count; typeIndex++)
            {
                pageTypes[typeIndex] = typeList[typeIndex];
            }
            pageLabels = new String[labelList.Count];
            for (labelIndex = 0; labelIndex < labelList.Count; labelIndex++)
            {
                pageLabels[labelIndex] = labelList[labelIndex];
            }
            pageData = new String[dataList.Count];
            for (dataIndex = 0; dataIndex < dataList.Count; dataIndex++)
            {
                pageData[dataIndex] = dataList[dataIndex];
            }
            pageResults = new Dictionary<Int32, String>();
            // The first page is queued before isPageMode is set, and only from then on are replies
            // routed to the page handler.
            SendNextPage();
            isPageMode = true;
        }
    }
    internal void StartPageWrite(String data)
    {
        Log(StringTable3.gfm(461787934));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!HexCodec.IsHexString(data))
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            // Clearing extraPages and page mode sends the reply to the controller's log instead of
            // the page handler.
            extraPages = null;
            String payload = String.Empty;
            String field = data;
            payload += TagTable.ebs + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461786790, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
            isPageMode = false;
        }
    }
    internal void SendPageRecords(Dictionary<String, Object> records)
    {
        Log(StringTable3.gfm(461787956));
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            String field = String.Empty;
            if (records != null)
            {
                try
                {
                    if (!records.ContainsKey(StringTable3.gfm(461787977)))
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                        return;
                    }
                    Object value = DictionaryHelper2.GetValue(records, StringTable3.gfm(461787977));
                    if (value != null)
                    {
                        field = HexCodec.EncodeField(value, TagTable.ejb);
                        if (field != null)
                        {
                            payload += field;
                        }
                        else
                        {
                            controller.RaiseError(ErrorCode4.tm, String.Empty);
                            return;
                        }
                    }
                    Int32 recordCount = 0;
                    List<String> keys = records.Keys.ToList();
                    keys.Sort();
                    foreach (String key in keys)
                    {
                        // Keys with the record prefix become records, in string order, so a suffix
                        // of 10 sorts before 2. The characters from position 8 on are parsed as a
                        // decimal index and sent one lower, so suffix 3 sends 2. Each record needs
                        // its required key; a record without it aborts the request.
                        if (key.StartsWith(StringTable3.gfm(461822654)))
                        {
                            recordCount++;
                            Dictionary<String, Object> record = (Dictionary<String, Object>)DictionaryHelper2.GetValue(records, key);
                            if (!record.ContainsKey(StringTable3.gfm(461822671)))
                            {
                                controller.RaiseError(ErrorCode4.tm, String.Empty);
                                return;
                            }
                            String recordPayload;
                            recordPayload = String.Empty;
                            field = String.Empty;
                            value = Convert.ToInt32(key.Substring(8)) - 1;
                            if (value != null)
                            {
                                field = HexCodec.EncodeField(value, TagTable.eiz);
                                if (field != null)
                                {
                                    recordPayload += field;
                                }
                                else
                                {
                                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                                    return;
                                }
                            }
                            value = DictionaryHelper2.GetValue(record, StringTable3.gfm(461822671));
                            if (value != null)
                            {
                                field = HexCodec.EncodeField(value, TagTable.eja);
                                if (field != null)
                                {
                                    recordPayload += field;
                                }
                                else
                                {
                                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                                    return;
                                }
                            }
                            value = DictionaryHelper2.GetValue(record, StringTable3.gfm(461787994));
                            if (value != null)
                            {
                                field = HexCodec.EncodeField(value, TagTable.ejc);
                                if (field != null)
                                {
                                    recordPayload += field;
                                }
                                else
                                {
                                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                                    return;
                                }
                            }
                            value = DictionaryHelper2.GetValue(record, StringTable3.gfm(461788012));
                            if (value != null)
                            {
                                field = HexCodec.EncodeField(value, TagTable.ejd);
                                if (field != null)
                                {
                                    recordPayload += field;
                                }
                                else
                                {
                                    controller.RaiseError(ErrorCode4.tm, String.Empty);
                                    return;
                                }
                            }
                            payload += TagTable.ejn + HexCodec.EncodeLength(recordPayload.Length / 2) + recordPayload;
                        }
                    }
                    if (recordCount == 0)
                    {
                        controller.RaiseError(ErrorCode4.tm, String.Empty);
                        return;
                    }
                }
                catch (Exception e)
                {
                }
            }
            // An exception inside the block above is swallowed, and the request is still sent with
            // whatever payload was built.
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785855, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendOnlineCheck()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784482, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendDisplayClear()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785010, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendEncodedValue(String value)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            String field = value;
            payload += TagTable.egj + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785028, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendDataString(String value)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            String field = value;
            payload += TagTable.dyt + HexCodec.EncodeLength(field.Length / 2) + field;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785054, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    private void SendRawHex(String frame)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(HexCodec.HexToBytes(frame));
            session.Enqueue(pendingRequest);
        }
    }
    /// <summary>
    /// An option not in the list keeps the default code. value must be hex, and its byte length is
    /// half its character length.
    /// </summary>
    internal void SendOptionWithValue(DataTag option, String value)
    {
        lock (syncLock)
        {
            if (session == null)
            {
                controller.RaiseError(ErrorCode4.uo, String.Empty);
                return;
            }
            if (!controller.IsReadyForCommand())
            {
                controller.RaiseDisplayDataResult();
                return;
            }
            String payload = String.Empty;
            String optionCode = StringTable3.gfm(461829231);
            if (option == DataTag.ek)
            {
                optionCode = StringTable3.gfm(461825765);
            }
            else if (option == DataTag.el)
            {
                optionCode = StringTable3.gfm(461799602);
            }
            else if (option == DataTag.em)
            {
                optionCode = StringTable3.gfm(461820445);
            }
            else if (option == DataTag.en)
            {
                optionCode = StringTable3.gfm(461799609);
            }
            else if (option == DataTag.eo)
            {
                optionCode = StringTable3.gfm(461799616);
            }
            else if (option == DataTag.ep)
            {
                optionCode = StringTable3.gfm(461799631);
            }
            else if (option == DataTag.eq)
            {
                optionCode = StringTable3.gfm(461799638);
            }
            else if (option == DataTag.er)
            {
                optionCode = StringTable3.gfm(461787781);
            }
            else if (option == DataTag.es)
            {
                optionCode = StringTable3.gfm(461787788);
            }
            else if (option == DataTag.et)
            {
                optionCode = StringTable3.gfm(461787803);
            }
            else if (option == DataTag.eu)
            {
                optionCode = StringTable3.gfm(461787810);
            }
            else if (option == DataTag.ev)
            {
                optionCode = StringTable3.gfm(461787817);
            }
            else if (option == DataTag.ew)
            {
                optionCode = StringTable3.gfm(461787824);
            }
            payload += TagTable.efa + HexCodec.EncodeLength(optionCode.Length / 2) + optionCode;
            payload += TagTable.efb + HexCodec.EncodeLength(value.Length / 2) + value;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785190, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendOptionOnly(DataTag option)
    {
        lock (syncLock)
        {
            if (session == null)
            {
                controller.RaiseError(ErrorCode4.uo, String.Empty);
                return;
            }
            if (!controller.IsReadyForCommand())
            {
                controller.RaiseDisplayDataResult();
                return;
            }
            String optionCode;
            String payload = String.Empty;
            optionCode = StringTable3.gfm(461829231);
            if (option == DataTag.ek)
            {
                optionCode = StringTable3.gfm(461825765);
            }
            else if (option == DataTag.el)
            {
                optionCode = StringTable3.gfm(461799602);
            }
            else if (option == DataTag.em)
            {
                optionCode = StringTable3.gfm(461820445);
            }
            else if (option == DataTag.en)
            {
                optionCode = StringTable3.gfm(461799609);
            }
            else if (option == DataTag.eo)
            {
                optionCode = StringTable3.gfm(461799616);
            }
            else if (option == DataTag.ep)
            {
                optionCode = StringTable3.gfm(461799631);
            }
            else if (option == DataTag.eq)
            {
                optionCode = StringTable3.gfm(461799638);
            }
            else if (option == DataTag.er)
            {
                optionCode = StringTable3.gfm(461787781);
            }
            else if (option == DataTag.es)
            {
                optionCode = StringTable3.gfm(461787788);
            }
            else if (option == DataTag.et)
            {
                optionCode = StringTable3.gfm(461787803);
            }
            else if (option == DataTag.eu)
            {
                optionCode = StringTable3.gfm(461787810);
            }
            else if (option == DataTag.ev)
            {
                optionCode = StringTable3.gfm(461787817);
            }
            else if (option == DataTag.ew)
            {
                optionCode = StringTable3.gfm(461787824);
            }
            payload += TagTable.efa + HexCodec.EncodeLength(optionCode.Length / 2) + optionCode;
            String flag = StringTable3.gfm(461829231);
            payload += TagTable.efd + HexCodec.EncodeLength(flag.Length / 2) + flag;
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785190, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendNumericValue(Int32 value)
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            String payload = String.Empty;
            String field = String.Empty;
            field = HexCodec.EncodeField((Object)value, TagTable.eph);
            if (field != null)
            {
                payload += field;
            }
            else
            {
                controller.RaiseError(ErrorCode4.tm, String.Empty);
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461785072, DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendFlagRequestOne()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784842, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }
    internal void SendFlagRequestTwo()
    {
        lock (syncLock)
        {
            if (!EnsureReady())
            {
                return;
            }
            if (!IsReadyForCommand())
            {
                return;
            }
            retryCount = 0;
            pendingRequest = new Packet(ConstantTable.Blob461784904, DefaultChannel, PriorityLevels.Normal, null);
            session.Enqueue(pendingRequest);
        }
    }

    internal void RunOvOperation(String first, String second)
    {
        new ov(controller, this, session).dmc(first, second);
    }
    internal void RunFbOperation(String text)
    {
        new TextRequestSender(controller, this, session).SendText(text);
    }

    internal void RunQzOperation(String first, String second, String third)
    {
        new FieldSender(controller, this, session).SendFields(first, second, third);
    }

    internal void RunHqOperation(String first, String second)
    {
        new hq(controller, this, session).cdw(first, second);
    }

    internal void RunTgOperation(String first, String second)
    {
        new PairCommand(controller, this, session).SendPair(first, second);
    }

    /// <summary>
    /// Bytes go straight to the session and pendingRequest is left as it was, so these bytes are
    /// never part of a retry.
    /// </summary>
    internal void SendHexString(String data)
    {
        session.SendBytes(HexCodec.HexToBytes(data));
    }
    internal void RunTlOperation(String value)
    {
        new SingleValueCommand(controller, this, session).SendValidated(value);
    }
    internal void RunSjOperation(String command)
    {
        new MessageSender(controller, this, session).SendCommand(command);
    }

    [Serializable]
    private sealed partial class InstanceHolder
    {
        public static Action CachedAction;
        public static readonly InstanceHolder Instance = new InstanceHolder();
        public InstanceHolder()
        {
        }
    }
}
