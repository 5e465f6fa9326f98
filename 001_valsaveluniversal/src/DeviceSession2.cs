/*
 * Keeps one process-wide session with a card reader and turns host requests into CommandMessage
 * frames sent over the transport that linkMode selects, Bluetooth serial or USB HID. Most requests
 * follow the same order: check the host sink, validate input, call
 * commandHandler.ResetLastCommand, build a payload that usually starts with commandPrefix, and
 * pass it to SendMessage, reporting DEVICE_BUSY when that returns false. Replies come back through
 * HandleResponse and QueueFrame, which release the link's pending slot and start follow-up work.
 * Results and errors reach the host as callbacks, each run on a new thread through a small task
 * object whose Owner is this session. Several uploads are chunked, and their cursors live in
 * shared fields between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class DeviceSession2
{
    /// <summary>
    /// Main host sink. EnsureCallbacks throws when it is null, and every worker and task reaches
    /// the host through GetCallbacks, so it must be set before requests are made.
    /// </summary>
    private IWisepadCallbacks callbacks;
    /// <summary>
    /// Secondary sink. SendDeviceInfo(Dictionary&lt;string,string&gt;) uses it while Cancelled is
    /// set, and AuxCompleteTask and DictionaryOnlyTask use it. When it is null, AuxCompleteTask
    /// falls back to an UNKNOWN event on the main sink, while DictionaryOnlyTask sends nothing.
    /// </summary>
    private IStatusCallbacks auxCallbacks;
    /// <summary>
    /// Receives inbound frames from QueueFrame and holds the last command. QueueFrame compares that
    /// last command with each frame's Command to decide whether to drop the pending outbound
    /// message, and senders call ResetLastCommand before queuing.
    /// </summary>
    private CommandHandler commandHandler;

    /// <summary>
    /// Bluetooth transport. SendMessage, HandleResponse and QueueFrame use it only while linkMode
    /// is Bluetooth.
    /// </summary>
    private SerialProtocolClient serialClient;
    /// <summary>
    /// USB HID transport. It is used only while linkMode is Usb.
    /// </summary>
    private UsbHidSession usbSession;

    /// <summary>
    /// Maps a code text to its number of decimal places: 0, 2 or 3. The static constructor fills it
    /// once. SendTransaction and SendTransactionRequest reject codes that are missing from it,
    /// while SendAmountData falls back to 2 for such codes.
    /// </summary>
    internal static readonly Dictionary<string, int> TagLengths = new Dictionary<string, int>();

    /// <summary>
    /// gfm ids whose texts are entered in TagLengths with 0 decimals.
    /// </summary>
    private static readonly int[] NoDecimalCodeIds = new int[] {
        461777361, 461777374, 461777387, 461777405, 461777162, 461777175, 461777180, 461777193, 461777206, 461777219,
        461777224, 461777237, 461777250, 461777263, 461777268, 461777025, 461777038, 461777051, 461777056
    };

    /// <summary>
    /// gfm ids whose texts are entered in TagLengths with 2 decimals.
    /// </summary>
    private static readonly int[] TwoDecimalCodeIds = new int[] {
        461820452, 461777069, 461777082, 461777095, 461777100, 461777113, 461784997, 461777126, 461777139, 461777144,
        461776901, 461776914, 461776927, 461776932, 461776945, 461776958, 461776971, 461776976, 461785785, 461785718,
        461776989, 461777002, 461777015, 461777020, 461777801, 461777814, 461786169, 461786226, 461777827, 461777832,
        461787002, 461786764, 461777845, 461777858, 461777871, 461777876, 461777889, 461777902, 461777915, 461777664,
        461777677, 461777690, 461777703, 461777708, 461777721, 461777734, 461777747, 461777752, 461777765, 461777778,
        461777791, 461777540, 461777553, 461777566, 461777579, 461777584, 461777597, 461777610, 461777623, 461777628,
        461777641, 461777654, 461777411, 461777416, 461777429, 461777442, 461777455, 461777460, 461777473, 461777486,
        461777499, 461777504, 461777517, 461777530, 461776263, 461776268, 461776281, 461776294, 461776307, 461776312,
        461776325, 461776338, 461776351, 461776356, 461776369, 461776382, 461776139, 461776144, 461776157, 461776170,
        461776183, 461776188, 461776201, 461776214, 461776227, 461776232, 461776245, 461776002, 461776015, 461776020,
        461776033, 461776046, 461776059, 461776064, 461776077, 461776090, 461776103, 461776108, 461776121, 461775878,
        461775891, 461775896, 461775909, 461775922, 461775935, 461775940, 461775953, 461775966, 461775979, 461775984,
        461775997, 461776778, 461776791, 461776796, 461776809, 461776822, 461776835, 461776840, 461776853, 461776866,
        461776879, 461776884, 461776641, 461776654, 461776667, 461776672, 461776685, 461776698, 461776711, 461776716,
        461776729, 461776742, 461776755, 461776760
    };

    /// <summary>
    /// gfm ids whose texts are entered in TagLengths with 3 decimals.
    /// </summary>
    private static readonly int[] ThreeDecimalCodeIds = new int[] {
        461776517, 461776530, 461776543, 461776548, 461776561, 461776574, 461776587
    };

    /// <summary>
    /// Lazily created singleton. GetInstance assigns it under instanceLock.
    /// </summary>
    private static DeviceSession2 instance = null;
    /// <summary>
    /// Lock that makes the null test and the construction in GetInstance one step, so two threads
    /// making their first call cannot each build a session.
    /// </summary>
    private static readonly object instanceLock = new Object();

    /// <summary>
    /// First byte of most command payloads, initialised to 0x00. ResetTransaction, the 0x0a key
    /// commands, command 6, command 12, command 18, command 28, command 36, command 68 and command
    /// 0x80 do not use it.
    /// </summary>
    private static byte commandPrefix = (byte)0x00;

    /// <summary>
    /// Reader configuration bytes. CompareBytes checks them against fixed encoded thresholds to
    /// decide whether SendStartRequest adds its field block and whether SendTransactionRequest adds
    /// its PIN byte. A null value compares as lower than any threshold, so those extras are left
    /// out until it is filled.
    /// </summary>
    internal static byte[] ConfigBytes = null;

    /// <summary>
    /// Amount text staged by SendTransaction for SendAmountData. ResetAmounts and ResetTransaction
    /// return it to the gfm(461829354) text.
    /// </summary>
    private string amount = StringTable3.gfm(461829354);
    /// <summary>
    /// Cashback text staged alongside amount. It is padded and encoded the same way and with the
    /// same decimals.
    /// </summary>
    private string cashbackAmount = StringTable3.gfm(461829354);

    /// <summary>
    /// Code staged by SendTransaction. StartTransactionTask treats a non-empty value as an amount
    /// that is ready and sends it at once instead of asking the host.
    /// </summary>
    private string currencyCode = string.Empty;

    /// <summary>
    /// Selects the type byte that SendAmountData writes after the code. INQUIRY also replaces both
    /// amounts with zero blocks.
    /// </summary>
    private TransactionType transactionType;

    internal EventHub Events;

    /// <summary>
    /// Set by TransactionWorker once the host has been asked for an amount. While it is set,
    /// SendTransaction sends the amount data directly instead of command 0x7c. SendAmountData and
    /// ResetTransaction clear it.
    /// </summary>
    private bool amountRequested;

    /// <summary>
    /// Number of choices accepted by SendSelectIndex. At its start value of -1 every index fails
    /// the range check.
    /// </summary>
    private int selectionCount = -1;

    /// <summary>
    /// Zero-based number of the next 250-byte Payload chunk. StartPayloadSend sets it to 0, and
    /// each SendPayloadChunkAsync call advances it by one.
    /// </summary>
    internal int PayloadChunkIndex = -1;

    /// <summary>
    /// Total number of 250-byte Payload chunks, ceil(length / 250). It is -1 until StartPayloadSend
    /// sets it.
    /// </summary>
    internal int PayloadChunkCount = -1;

    /// <summary>
    /// One to three tag codes staged by SendTransaction. When IncludeTags is set, SendAmountData
    /// appends their ApduTemplates.cjd bytes.
    /// </summary>
    private TagCode[] tagCodes;

    /// <summary>
    /// Enables the tag section in SendAmountData. It is false by default, so staged tags are not
    /// sent unless it is turned on.
    /// </summary>
    internal bool IncludeTags = false;

    /// <summary>
    /// Bytes being uploaded in 250-byte chunks by SendPayloadChunkAsync. A null value makes that
    /// method report UNKNOWN.
    /// </summary>
    internal byte[] Payload;

    /// <summary>
    /// Set by SendTransactionRequest and cleared by SendCancelTransaction. When HandleResponse
    /// handles a reply to command 0x5c, it starts the LED task if this is set and the beep task
    /// otherwise.
    /// </summary>
    internal bool Encrypted;

    /// <summary>
    /// Bytes of the block upload started by SendDataBlock and sent 240 bytes at a time by
    /// SendPayloadChunk.
    /// </summary>
    private byte[] blockData;

    /// <summary>
    /// Zero-based chunk cursor shared by SendPayloadChunk and SendReceiptChunk. SendDataBlock and
    /// SendReceiptRequest both reset it to 0, so starting one upload restarts the position of the
    /// other.
    /// </summary>
    private int blockIndex;

    /// <summary>
    /// Set true by SendPaymentRequest after either of its frames is queued.
    /// </summary>
    internal bool Pending;

    /// <summary>
    /// Set by SetDebugOn and cleared by SetDebugOff. StartTrackTask uses it to choose RunWithTrack
    /// over RunPlain.
    /// </summary>
    internal static bool UseAltFlow;

    /// <summary>
    /// Set by SuspendDevice and cleared by ResumeDevice. While it is set,
    /// SendDeviceInfo(Dictionary&lt;string,string&gt;) answers through the aux sink on the caller's
    /// thread instead of starting a thread.
    /// </summary>
    internal static bool Cancelled = false;

    /// <summary>
    /// Records how the last 0x78 frame got its number. SendCodeAmount clears it, SendCodeText sets
    /// it, and SendAmountRequest sets it only when the number key is absent.
    /// </summary>
    internal static bool ExtendedNumber = false;

    /// <summary>
    /// Encoded receipt built by SendReceiptRequest and sent 240 bytes at a time by
    /// SendReceiptChunk.
    /// </summary>
    private static byte[] receiptData;

    /// <summary>
    /// Text stored by SendSignatureRequest. ClearStatusText empties it, and every reset, power-off,
    /// reboot and shutdown start calls ClearStatusText.
    /// </summary>
    private string statusText = string.Empty;

    /// <summary>
    /// Hex id whose bytes SetDeviceId places in CommandMessage.Key. An empty value goes together
    /// with CommandMessage.Encrypted being false.
    /// </summary>
    private string deviceId = string.Empty;

    /// <summary>
    /// Card mode chosen by the mode-dictionary overload of SendDeviceInfo. It defaults to INSERT.
    /// </summary>
    internal wisepad_pcwd_ver1.CheckCardMode CardMode = wisepad_pcwd_ver1.CheckCardMode.INSERT;

    /// <summary>
    /// Active transport. SendMessage, HandleResponse and QueueFrame branch on it. Only the
    /// Start…Link methods move it away from None, and StopBluetoothLink, StopLink, PowerOffWorker
    /// and ShutdownWorker set it back to None.
    /// </summary>
    private ConnectionState linkMode = ConnectionState.None;

    /// <summary>
    /// Runs once before the type is first used. It fills TagLengths from the three id tables in
    /// order: 0 decimals, then 2, then 3.
    /// </summary>
    static DeviceSession2()
    {
        foreach (int id in NoDecimalCodeIds)
        {
            TextDictionaryExtensions.Put(TagLengths, StringTable3.gfm(id), 0);
        }
        foreach (int id in TwoDecimalCodeIds)
        {
            TextDictionaryExtensions.Put(TagLengths, StringTable3.gfm(id), 2);
        }
        foreach (int id in ThreeDecimalCodeIds)
        {
            TextDictionaryExtensions.Put(TagLengths, StringTable3.gfm(id), 3);
        }
    }

    /// <summary>
    /// Private, so instances come only from GetInstance.
    /// </summary>
    private DeviceSession2()
    {
        // callbacks is still null at this point, so this leaves it unset. The host must call
        // SetCallbacks before any request passes EnsureCallbacks.
        SetCallbacks(GetCallbacks());
        // Both transports get this session, so their replies can be routed back to HandleResponse
        // and QueueFrame.
        serialClient = new SerialProtocolClient(this);
        usbSession = new UsbHidSession(this);
        // Starts with empty status text and device id, which also clears the static encryption
        // state on CommandMessage.
        ClearStatusText();
        commandHandler = new CommandHandler(this);
        linkMode = ConnectionState.None;
        Events = new EventHub();
    }

    /// <summary>
    /// Returns the one shared session. The lock makes concurrent first calls see the same object,
    /// and later calls return it unchanged.
    /// </summary>
    internal static DeviceSession2 GetInstance()
    {
        lock (instanceLock)
        {
            if (instance == null)
            {
                instance = new DeviceSession2();
            }

            return instance;
        }
    }

    internal SerialProtocolClient GetBtLink()
    {
        return serialClient;
    }

    internal IWisepadCallbacks GetCallbacks()
    {
        return callbacks;
    }

    internal void SetCallbacks(IWisepadCallbacks value)
    {
        callbacks = value;
    }

    internal IStatusCallbacks GetAuxCallbacks()
    {
        return auxCallbacks;
    }

    internal void SetAuxCallbacks(IStatusCallbacks value)
    {
        auxCallbacks = value;
    }

    /// <summary>
    /// Changes only the field and opens or closes no transport. PowerOffWorker and ShutdownWorker
    /// use it to drop to None without a transport call.
    /// </summary>
    internal void SetLinkMode(ConnectionState mode)
    {
        linkMode = mode;
    }

    /// <summary>
    /// Guard used at the start of most requests. When checkCallbacks is true and callbacks is null
    /// it throws NullReferenceException with a gfm message; in every other case it returns true. A
    /// missing sink therefore reaches the caller as an exception, not as a false result.
    /// </summary>
    private bool EnsureCallbacks(bool checkCallbacks, bool reserved1, bool reserved2)
    {
        if (checkCallbacks && callbacks == null)
        {
            throw new System.NullReferenceException(StringTable3.gfm(461829548));
        }
        return true;
    }

    /// <summary>
    /// Routes a message to the active transport and returns that transport's enqueue result.
    /// Callers treat false as DEVICE_BUSY. With no link it reports COMM_LINK_UNINITIALIZED on a
    /// thread and returns true, so callers do not add a DEVICE_BUSY report.
    /// </summary>
    internal bool SendMessage(BaseMessage message)
    {
        if (linkMode == ConnectionState.Bluetooth)
        {
            return serialClient.Enqueue(message);
        }
        else if (linkMode == ConnectionState.Usb)
        {
            return usbSession.EnqueueMessage(message);
        }
        StartErrorCodeTask(ErrorCode.COMM_LINK_UNINITIALIZED, string.Empty);
        return true;
    }

    /// <summary>
    /// Wraps a bare code in a ResponseMessage whose second byte is 0x00 and sends it like any
    /// command.
    /// </summary>
    internal void SendCommandCode(byte code)
    {
        SendMessage(new ResponseMessage(code, 0x00));
    }

    /// <summary>
    /// Same as SendCommandCode, but the second byte is 0xf2.
    /// </summary>
    internal void SendCommandCodeWithPrefix(byte code)
    {
        SendMessage(new ResponseMessage(code, (byte)0xf2));
    }

    /// <summary>
    /// Dispatches a reader reply by its Status byte, with Command naming the command it answers.
    /// Each branch also releases the link's pending slot so that the next queued message can go
    /// out.
    /// </summary>
    internal void HandleResponse(ResponseMessage response)
    {
        // A status of 0xf0 or 0xf2 is handled as a timeout, unless Command is 0xff, which is ignored.
        if (response.Status == (byte)0xf0 || response.Status == 0xf2)
        {
            // Command 0xff with a timeout status returns without touching either transport.
            if (response.Command == (byte)0xff)
            {
                return;
            }
            // The timeout handlers are called with null sender and arguments, as if their own
            // timer had fired.
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnTimeout(null, null);
            }
            else if (linkMode == ConnectionState.Usb)
            {
                usbSession.OnResponseTimeout(null, null);
            }

            return;
        }
        else if (response.Status == (byte)0xf1)
        {
            // On Bluetooth, status 0xf1 acts only when the reply names the command the link is
            // waiting for. Any other reply is dropped and the pending slot is left as it is.
            if (linkMode == ConnectionState.Bluetooth)
            {
                if (serialClient.GetPendingId() == response.Command)
                {
                    // Rejected 0x7e replies give StartAuthTask(false), rejected 0x5c replies give
                    // the LED or beep task with false, 0x50 starts a reset, and any other command
                    // reports CMD_NOT_AVAILABLE.
                    if (response.Command == (byte)0x7e)
                    {
                        StartAuthTask(false);
                    }
                    else if (response.Command == (byte)0x5c)
                    {
                        if (Encrypted)
                        {
                            StartLedTask(false);
                        }
                        else
                        {
                            StartBeepTask(false);
                        }
                    }
                    else if (response.Command == (byte)0x50)
                    {
                        // 0x50 is the command SendSignatureRequest sends. StartResetTask clears
                        // statusText and the device id before notifying the host.
                        StartResetTask();
                    }
                    else
                    {
                        StartErrorCodeTask(ErrorCode.CMD_NOT_AVAILABLE, string.Empty);
                    }
                    // The ack goes to the transport after the task starts, so the link can release
                    // its slot and send its next message.
                    serialClient.OnAckReceived(response);
                }
                return;
            }
            else if (linkMode == ConnectionState.Usb)
            {
                // The USB path matches the Bluetooth one, but has no 0x50 case, so a rejected 0x50
                // on USB reports CMD_NOT_AVAILABLE.
                if (usbSession.GetActiveCommandId() == response.Command)
                {
                    if (response.Command == (byte)0x7e)
                    {
                        StartAuthTask(false);
                    }
                    else if (response.Command == (byte)0x5c)
                    {
                        if (Encrypted)
                        {
                            StartLedTask(false);
                        }
                        else
                        {
                            StartBeepTask(false);
                        }
                    }
                    else
                    {
                        StartErrorCodeTask(ErrorCode.CMD_NOT_AVAILABLE, string.Empty);
                    }

                    usbSession.ClearPendingIfMatch(response);
                }
                return;
            }
        }
        else if (response.Status == (byte)0xf3)
        {
            // Status 0xf3 reports COMM_ERROR with ClientLabel27, then frees the pending slot on
            // either link.
            StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel27);
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnAckReceived(response);
            }
            else if (linkMode == ConnectionState.Usb)
            {
                usbSession.ClearPendingIfMatch(response);
            }
            return;
        }
        else if (response.Status == 0xf4)
        {
            // Status 0xf4 returns at once and leaves the pending slot unchanged.
            return;
        }
        else if (response.Status == 0xf5)
        {
            // Status 0xf5 starts the success form of the 0x7e or 0x5c task, then raises
            // SessionFlag.START for every command.
            if (response.Command == (byte)0x7e)
            {
                StartAuthTask(true);
            }
            else if (response.Command == (byte)0x5c)
            {
                if (Encrypted)
                {
                    StartLedTask(true);
                }
                else
                {
                    StartBeepTask(true);
                }
            }
            else if (response.Command == (byte)0x68)
            {
                // Each accepted 0x68 chunk pulls the next one. After the last chunk,
                // SendReceiptChunk finds no bytes left and returns without sending.
                SendReceiptChunk();
            }
            StartSessionTask(SessionFlag.START);
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnAckReceived(response);
            }
            else if (linkMode == ConnectionState.Usb)
            {
                usbSession.ClearPendingIfMatch(response);
            }
            return;
        }
        else if (response.Status == 0xf6)
        {
            // Status 0xf6 raises SessionFlag.PROCESSING and frees the slot.
            StartSessionTask(SessionFlag.PROCESSING);
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnAckReceived(response);
            }
            else if (linkMode == ConnectionState.Usb)
            {
                usbSession.ClearPendingIfMatch(response);
            }
            return;
        }
        else if (response.GetStatus() == 0xf8)
        {
            // Statuses 0xf8 and 0xf9 both report SUCCESS_CHIP with empty text. The ack is passed
            // on only for Bluetooth; on USB the pending slot is not cleared here.
            StartMessageTask(MessageSeverity.SUCCESS_CHIP, string.Empty);
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnAckReceived(response);
            }
            return;
        }
        else if (response.GetStatus() == 0xf9)
        {
            StartMessageTask(MessageSeverity.SUCCESS_CHIP, string.Empty);
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnAckReceived(response);
            }
            return;
        }
        else
        {
            // Any other status frees the slot first, then starts the same success tasks as 0xf5,
            // without the session event.
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.OnAckReceived(response);
            }
            else if (linkMode == ConnectionState.Usb)
            {
                usbSession.ClearPendingIfMatch(response);
            }
            if (response.Command == (byte)0x7e)
            {
                StartAuthTask(true);
            }
            else if (response.Command == 0x5c)
            {
                if (Encrypted)
                {
                    StartLedTask(true);
                }
                else
                {
                    StartBeepTask(true);
                }
            }
            else
            {
                // 104 is 0x68, the receipt chunk command, so this continues a receipt upload the
                // same way the 0xf5 branch does.
                if (response.GetCommand() == 104)
                {
                    SendReceiptChunk();
                }
            }
        }
        return;
    }

    /// <summary>
    /// Drops the pending outbound message when a frame answers a different command than the last
    /// one sent, or when its Status is 0. The frame itself is always passed to the command handler.
    /// </summary>
    internal void QueueFrame(CommandMessage frame)
    {
        // Clearing happens before HandleCommand runs, so any message the handler sends can take
        // the freed slot.
        if (commandHandler.GetLastCommand() != frame.Command || frame.Flags == 0)
        {
            if (linkMode == ConnectionState.Bluetooth)
            {
                serialClient.ClearPending();
            }
            else if (linkMode == ConnectionState.Usb)
            {
                usbSession.ClearPending();
            }
        }
        commandHandler.HandleCommand(frame);
    }

    /// <summary>
    /// Compares two byte strings over the length of left and returns 1 or -1 at the first differing
    /// byte, or 0 when none differ. A null left gives -1, so a missing ConfigBytes ranks below
    /// every threshold. Example: {0x01, 0x80} against {0x01, 0x7F} returns 1 at index 1. right must
    /// be at least as long as left, and extra bytes in right are not looked at.
    /// </summary>
    internal static int CompareBytes(byte[] left, byte[] right)
    {
        if (left == null)
        {
            return -1;
        }
        for (int i = 0; i < left.Length; i++)
        {
            if ((int)(left[i] & 0xFF) > (right[i] & 0xFF))
            {
                return 1;
            }
            else if ((int)(left[i] & 0xFF) < (right[i] & 0xFF))
            {
                return -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Restores the staged amount, cashback and code to their start values. The empty code makes
    /// the next StartTransactionTask ask the host again.
    /// </summary>
    private void ResetAmounts()
    {
        amount = StringTable3.gfm(461829354);
        cashbackAmount = StringTable3.gfm(461829354);
        currencyCode = string.Empty;
    }

    /// <summary>
    /// Builds the command 4 payload from the staged transaction: padded amount, padded cashback,
    /// encoded code, a type byte, and an optional tag section. After a valid code it clears
    /// amountRequested and the staged values, so each staged transaction is sent once.
    /// </summary>
    private void SendAmountData()
    {
        string amountText = amount;
        string cashbackText = cashbackAmount;
        string code = currencyCode;
        TransactionType type = transactionType;
        int decimals;

        // Falls back to 2 decimals when the code is missing. SendTransaction rejects such codes,
        // but StartTransactionTask can reach here with whatever was staged.
        decimals = 2;
        if (TagLengths.ContainsKey(code))
        {
            decimals = TagLengths[code];
        }
        // Splits at the first occurrence of the gfm(461829596) text. When that text is absent, the
        // whole text is the integer part and the fraction is built from empty by padding.
        int dotIndex = amountText.IndexOf(StringTable3.gfm(461829596));
        string integerPart = string.Empty;
        string fractionPart = string.Empty;
        if (dotIndex != -1)
        {
            integerPart = amountText.Substring(0, dotIndex);
            fractionPart = amountText.Substring(dotIndex + 1);
        }
        else
        {
            integerPart = amountText;
        }
        // Left-pads the integer part to at least 12 - decimals characters and right-pads the
        // fraction to at least decimals characters, both with the gfm(461829354) text. Example
        // with a one-character pad and decimals 2: an integer part of length 3 grows to 10, a
        // fraction of length 1 grows to 2, and the joined text is 12 long. Longer parts are not
        // cut.
        while (integerPart.Length < 12 - decimals)
        {
            integerPart = StringTable3.gfm(461829354) + integerPart;
        }
        for (; fractionPart.Length < decimals; fractionPart += StringTable3.gfm(461829354))
        { }
        amountText = integerPart + fractionPart;
        byte[] amountBytes = PacketEncoder.EncodeText(amountText);

        // Cashback is padded with the same decimals as the amount, so both fields have the same
        // layout.
        dotIndex = cashbackText.IndexOf(StringTable3.gfm(461829596));
        integerPart = string.Empty;
        fractionPart = string.Empty;
        if (dotIndex != -1)
        {
            integerPart = cashbackText.Substring(0, dotIndex);
            fractionPart = cashbackText.Substring(dotIndex + 1);
        }
        else
        {
            integerPart = cashbackText;
        }
        while (integerPart.Length < 12 - decimals)
        {
            integerPart = StringTable3.gfm(461829354) + integerPart;
        }
        for (; fractionPart.Length < decimals; fractionPart += StringTable3.gfm(461829354))
        { }
        cashbackText = integerPart + fractionPart;
        byte[] cashbackBytes = PacketEncoder.EncodeText(cashbackText);

        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        // The code is checked only after both amounts are encoded. A non-hex code reports
        // INPUT_INVALID and returns with amountRequested and the staged values left in place.
        if (!DataCodec.IsHexString(code))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        byte[] codeBytes = PacketEncoder.EncodeText(code);
        // Every type except INQUIRY writes amount, cashback and code followed by its own type
        // byte: GOODS 0x04, SERVICES 0x08, CASHBACK 0x02, TRANSFER 0x10, PAYMENT 0x12, REFUND
        // 0x14, CASH 0x17, VOID 0x5A, REVERSAL 0x5B. A type not listed writes none of these parts.
        if (type == TransactionType.GOODS)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x04);
        }
        else if (type == TransactionType.SERVICES)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x08);
        }
        else if (type == TransactionType.CASHBACK)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x02);
        }
        else if (type == TransactionType.INQUIRY)
        {
            // INQUIRY writes two 6-byte zero blocks in place of the amounts, so any staged amounts
            // are not sent. It uses type byte 0x06.
            stream.Write(new byte[6], 0, 6);
            stream.Write(new byte[6], 0, 6);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x06);
        }
        else if (type == TransactionType.TRANSFER)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x10);
        }
        else if (type == TransactionType.PAYMENT)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x12);
        }
        else if (type == TransactionType.REFUND)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x14);
        }
        else if (type == TransactionType.CASH)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x17);
        }
        else if (type == TransactionType.VOID)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x5A);
        }
        else if (type == TransactionType.REVERSAL)
        {
            stream.Write(amountBytes, 0, amountBytes.Length);
            stream.Write(cashbackBytes, 0, cashbackBytes.Length);
            stream.Write(codeBytes, 0, codeBytes.Length);
            stream.WriteByte(0x5B);
        }
        // The tag section is a decimals byte, a count byte, and each tag's template bytes from
        // ApduTemplates.cjd. Example: two tags with 2 decimals start with 0x02, 0x02, followed by
        // both templates.
        if (IncludeTags && tagCodes != null)
        {
            stream.WriteByte(Convert.ToByte(decimals));
            stream.WriteByte((byte)(tagCodes.Length));
            for (int i = 0; i < tagCodes.Length; i++)
            {
                byte[] tagBytes = ApduTemplates.cjd[tagCodes[i]];
                stream.Write(tagBytes, 0, tagBytes.Length);
            }
        }
        commandHandler.ResetLastCommand();
        // ResetTransaction sends the same command 4, with 0xf4 as its only payload byte.
        SendMessage(new CommandMessage(4, stream.ToArray()));
        // The SendMessage result is not checked here, and the staged state is cleared in both
        // cases.
        amountRequested = false;
        ResetAmounts();
    }

    /// <summary>
    /// Sends the next slice of blockData as command 66. The frame holds the prefix, the total chunk
    /// count, the 1-based chunk number, and up to 240 data bytes. Example: 500 bytes give chunks of
    /// 240, 240 and 20 with total 3. A fourth call computes -220 bytes and returns without sending.
    /// </summary>
    internal void SendPayloadChunk()
    {
        int chunkLength;
        // When a full slice would run past the end, the length is the remainder. That remainder is
        // zero or negative once every chunk has been sent, which stops the upload.
        if (blockIndex * 240 + 240 > blockData.Length)
        {
            chunkLength = blockData.Length - blockIndex * 240;
        }
        else
        {
            chunkLength = 240;
        }
        if (chunkLength <= 0)
            return;

        byte[] chunk = new byte[chunkLength];
        Array.Copy(blockData, blockIndex * 240, chunk, 0, chunkLength);
        commandHandler.ResetLastCommand();
        MemoryStream stream = new System.IO.MemoryStream();
        stream.WriteByte(commandPrefix);
        // The total is ceil(length / 240) narrowed to a byte, so it wraps for more than 255
        // chunks, that is, above 61,200 bytes.
        stream.WriteByte((System.Byte)Math.Ceiling(((float)(blockData.Length / 240f))));
        // Pre-increment writes the 1-based number and leaves blockIndex pointing at the next slice
        // for the next call.
        stream.WriteByte((byte)(++blockIndex));
        stream.Write(chunk, 0, chunk.Length);
        if (SendMessage(new CommandMessage((byte)66, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Same slicing as SendPayloadChunk, but over receiptData and sent as command 104 (0x68). Each
    /// 0x68 reply that HandleResponse accepts calls this again, so the receipt goes out one
    /// acknowledgement at a time.
    /// </summary>
    internal void SendReceiptChunk()
    {
        int chunkLength;
        if (blockIndex * 240 + 240 > receiptData.Length)
        {
            chunkLength = receiptData.Length - blockIndex * 240;
        }
        else
        {
            chunkLength = 240;
        }
        if (chunkLength <= 0)
            return;

        byte[] chunk = new byte[chunkLength];
        Array.Copy(receiptData, blockIndex * 240, chunk, 0, chunkLength);
        MemoryStream stream = new System.IO.MemoryStream();
        stream.WriteByte(commandPrefix);
        // Total chunk count, with the same byte wrap above 255 chunks as SendPayloadChunk.
        stream.WriteByte((byte)(Math.Ceiling(((float)(receiptData.Length / 240f)))));
        stream.WriteByte((byte)(++blockIndex));
        stream.Write(chunk, 0, chunkLength);
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)104, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Builds the next 250-byte chunk of Payload, with prefix, total count and 1-based number, then
    /// hands it to a PayloadSender thread that queues it as command 94 after 100 ms. Each call
    /// sends one chunk. It reports UNKNOWN when Payload is null or every chunk has already been
    /// built.
    /// </summary>
    internal void SendPayloadChunkAsync()
    {
        PayloadSender sender = new PayloadSender();
        sender.Owner = this;
        if (Payload == null)
        {
            StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
            return;
        }
        // Once the index reaches the count every chunk is done. A further call reports UNKNOWN
        // instead of building an empty chunk.
        if (PayloadChunkIndex >= PayloadChunkCount)
        {
            StartErrorCodeTask(ErrorCode.UNKNOWN, string.Empty);
            return;
        }
        // Math.Min takes the remainder for the last chunk. Example: 600 bytes give count 3 and
        // chunks of 250, 250 and 100.
        int chunkLength = Math.Min(250, Payload.Length - PayloadChunkIndex * 250);
        byte[] chunk = new byte[chunkLength];
        Array.Copy(Payload, PayloadChunkIndex * 250, chunk, 0, chunkLength);
        // The index is advanced before it is written, so the header carries the 1-based number and
        // the field already points at the next chunk.
        PayloadChunkIndex++;
        sender.Stream = new System.IO.MemoryStream();
        sender.Stream.WriteByte(commandPrefix);
        // The count byte wraps above 255 chunks, that is, above 63,750 bytes.
        sender.Stream.WriteByte((byte)(PayloadChunkCount));
        sender.Stream.WriteByte((byte)(PayloadChunkIndex));
        sender.Stream.Write(chunk, 0, chunk.Length);
        // ResetLastCommand runs here on the caller's thread, about 100 ms before the sender thread
        // queues the frame.
        commandHandler.ResetLastCommand();

        new System.Threading.Thread(new ThreadStart(sender.Run)).Start();
    }

    /// <summary>
    /// Sends hex text after the prefix as command 144 (0x90), the same code as the key form of
    /// SendPaymentRequest. Null or empty input reports INPUT_INVALID with empty text; non-hex input
    /// reports it with a gfm message.
    /// </summary>
    internal void SendPanData(string data)
    {
        if (data == null || data.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        if (!DataCodec.IsHexString(data))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        MemoryStream stream = new System.IO.MemoryStream();
        stream.WriteByte(commandPrefix);
        byte[] dataBytes = PacketEncoder.EncodeText(data);
        stream.Write(dataBytes, 0, dataBytes.Length);
        if (SendMessage(new CommandMessage((byte)144, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Sets the static Cancelled flag, then sends command 8 with only the prefix. ResumeDevice
    /// sends the identical frame and clears the flag, so the two differ only in local state.
    /// </summary>
    internal void SuspendDevice()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        Cancelled = true;
        if (SendMessage(new CommandMessage((byte)8, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Clears status text and device id, and with them the CommandMessage key, on the caller's
    /// thread, then notifies the host from ResetWorker on a new thread.
    /// </summary>
    internal void StartResetTask()
    {
        ClearStatusText();
        new System.Threading.Thread(new ThreadStart(ResetWorker)).Start();
    }

    /// <summary>
    /// Clears status on the caller's thread. PowerOffWorker then drops the link mode to None and
    /// clears the staged amounts before notifying the host.
    /// </summary>
    internal void StartPowerOffTask()
    {
        ClearStatusText();
        new System.Threading.Thread(new ThreadStart(PowerOffWorker)).Start();
    }

    /// <summary>
    /// Clears status now. RebootWorker waits 300 ms on its own thread before notifying the host.
    /// </summary>
    internal void StartRebootTask()
    {
        ClearStatusText();
        new System.Threading.Thread(new ThreadStart(RebootWorker)).Start();
    }

    internal void ReservedHookA()
    {
    }

    internal void ReservedHookB()
    {
    }

    internal void ReservedHookC()
    {
    }

    internal void ReservedHookD(string value)
    {
    }

    /// <summary>
    /// Clears status now. ShutdownWorker then sets the mode to None and clears the staged amounts,
    /// like PowerOffWorker but with a different host callback.
    /// </summary>
    internal void StartShutdownTask()
    {
        ClearStatusText();
        new System.Threading.Thread(new ThreadStart(ShutdownWorker)).Start();
    }

    /// <summary>
    /// ReportTask does not call the host itself. It starts a second thread through
    /// StartReportWithTask with null values, so the host receives the two-argument form.
    /// </summary>
    internal void StartReportTask(CallbackKind request)
    {
        new System.Threading.Thread(new ThreadStart(new ReportTask() { Owner = this, Request = request }.Run)).Start();
    }

    internal void StartReportWithTask(CallbackKind request, Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new ReportDictTask() { Owner = this, Request = request, Values = values }.Run)).Start();
    }

    /// <summary>
    /// HandleResponse passes false for rejected 0x7e replies and true for accepted ones.
    /// </summary>
    internal void StartAuthTask(bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new FlagWorkTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    internal void StartAuthWithTask(bool flag, Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new FlagDictionaryTask() { Owner = this, Flag = flag, Values = values }.Run)).Start();
    }

    /// <summary>
    /// DisplayTask hops again through StartDisplayWithTask with empty text, so the host receives
    /// the two-argument OnEvent on a second thread.
    /// </summary>
    internal void StartDisplayTask(DisplayRequest request)
    {
        new System.Threading.Thread(new ThreadStart(new DisplayTask() { Owner = this, Request = request }.Run)).Start();
    }

    internal void StartDisplayWithTask(DisplayRequest request, string text)
    {
        new System.Threading.Thread(new ThreadStart(new RequestTextTask() { Owner = this, Request = request, Text = text }.Run)).Start();
    }

    /// <summary>
    /// While Cancelled is set, it writes false.ToString() under a gfm key into the caller's
    /// dictionary and calls the aux sink on the caller's thread. Any exception there, including one
    /// from a null aux sink, becomes an UNKNOWN event on the main sink. Otherwise the main sink
    /// receives the dictionary on a new thread.
    /// </summary>
    internal void SendDeviceInfo(Dictionary<string, string> values)
    {
        DictionaryWorkTask task = new DictionaryWorkTask();
        task.Owner = this;
        task.Values = values;
        if (Cancelled)
        {
            try
            {
                TextDictionaryExtensions.Put(task.Values, StringTable3.gfm(461813463), false.ToString() ?? string.Empty);
                GetAuxCallbacks().OnNotify(task.Values);
            }
            catch (System.Exception)
            {
                GetCallbacks().OnEvent(ErrorCode.UNKNOWN, string.Empty);
            }
        }
        else
        {
            new System.Threading.Thread(new ThreadStart(task.Run)).Start();
        }
    }

    internal void StartRecordTask(CardDataType record, Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new RecordTask() { Owner = this, Record = record, Values = values }.Run)).Start();
    }

    internal void StartSetTextTask(string text)
    {
        new System.Threading.Thread(new ThreadStart(new TextWorkTask() { Owner = this, Text = text }.Run)).Start();
    }

    internal void StartClearTextTask(string text)
    {
        new System.Threading.Thread(new ThreadStart(new TextOnlyTask() { Owner = this, Text = text }.Run)).Start();
    }

    internal void StartReadTextTask(string text)
    {
        new System.Threading.Thread(new ThreadStart(new StringTask() { Owner = this, Text = text }.Run)).Start();
    }

    /// <summary>
    /// BoolTask delivers the flag through the host's OnPrompt(bool).
    /// </summary>
    internal void StartSwitchTask(bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new BoolTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    internal void StartReceiptTask(ReadResult kind, Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new ReceiptDictTask() { Owner = this, Kind = kind, Values = values }.Run)).Start();
    }

    internal void StartConfigTask(bool flag, Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new FlagValuesTask() { Owner = this, Flag = flag, Values = values }.Run)).Start();
    }

    internal void StartPacketTask(AuthResult packet)
    {
        new System.Threading.Thread(new ThreadStart(new PacketTask() { Owner = this, Packet = packet }.Run)).Start();
    }

    internal void SendAmountRequest(Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new DictWorkTask() { Owner = this, Values = values }.Run)).Start();
    }

    internal void StartErrorTask(SlotState error)
    {
        new System.Threading.Thread(new ThreadStart(new ErrorTask() { Owner = this, Error = error }.Run)).Start();
    }

    internal void StartErrorTextTask(SlotState error, string message)
    {
        new System.Threading.Thread(new ThreadStart(new ErrorTextTask() { Owner = this, Error = error, Message = message }.Run)).Start();
    }

    /// <summary>
    /// HandleResponse uses this for 0x5c replies while Encrypted is set. FlagTask calls the host's
    /// OnStatus(bool).
    /// </summary>
    internal void StartLedTask(bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new FlagTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    /// <summary>
    /// HandleResponse uses this for 0x5c replies while Encrypted is clear. ConfigFlagTask calls the
    /// host's OnMessage(bool).
    /// </summary>
    internal void StartBeepTask(bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new ConfigFlagTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    /// <summary>
    /// This overload takes SlotBag receipts. The List&lt;string&gt; overload uses ListTask instead.
    /// </summary>
    internal void StartReceiptListTask(List<SlotBag> receipts)
    {
        new System.Threading.Thread(new ThreadStart(new ReceiptListTask() { Owner = this, Receipts = receipts }.Run)).Start();
    }

    internal void StartReceiptItemTask(SlotBag receipt)
    {
        new System.Threading.Thread(new ThreadStart(new ReceiptItemTask() { Owner = this, Receipt = receipt }.Run)).Start();
    }

    internal void StartSpecialTask(string name)
    {
        new System.Threading.Thread(new ThreadStart(new NameWorkTask() { Owner = this, Name = name }.Run)).Start();
    }

    internal void StartHeadTask(bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new ToggleTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    internal void SendStartRequest(Dictionary<string, string> values)
    {
        new System.Threading.Thread(new ThreadStart(new DictionaryTask() { Owner = this, Values = values }.Run)).Start();
    }

    internal void StartNameTask(string name)
    {
        new System.Threading.Thread(new ThreadStart(new NameTask() { Owner = this, Name = name }.Run)).Start();
    }

    internal void StartCardTask(CardReadStatus card, string text)
    {
        new System.Threading.Thread(new ThreadStart(new CardTask() { Owner = this, Card = card, Text = text }.Run)).Start();
    }

    /// <summary>
    /// UseAltFlow picks the worker. RunPlain passes flag and text straight to OnEvent, while
    /// RunWithTrack extracts and masks one value from the TLV text and reports it through OnPrompt.
    /// </summary>
    internal void StartTrackTask(bool flag, string text)
    {
        TrackWorkTask task = new TrackWorkTask();
        task.Owner = this;
        task.Flag = flag;
        task.Text = text;
        if (!UseAltFlow)
        {
            new System.Threading.Thread(new ThreadStart(task.RunPlain)).Start();
            return;
        }
        new System.Threading.Thread(new ThreadStart(task.RunWithTrack)).Start();
    }

    internal void StartLabelTask(bool flag, string text)
    {
        new System.Threading.Thread(new ThreadStart(new TrackTask() { Owner = this, Flag = flag, Text = text }.Run)).Start();
    }

    internal void StartAmountTask(bool flag, string text, string amountText, int length)
    {
        new System.Threading.Thread(new ThreadStart(new AmountTask() { Owner = this, Flag = flag, Text = text, Amount = amountText, Length = length }.Run)).Start();
    }

    internal void StartToggleTask(bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new ToggleFlagTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    internal void StartAuthWithTask(bool flag, Dictionary<string, object> values)
    {
        new System.Threading.Thread(new ThreadStart(new ObjectTask() { Owner = this, Flag = flag, Values = values }.Run)).Start();
    }

    internal void StartReceiptListTask(List<string> items)
    {
        new System.Threading.Thread(new ThreadStart(new ListTask() { Owner = this, Items = items }.Run)).Start();
    }

    /// <summary>
    /// If SendTransaction has already staged a code, the amount goes out at once on the caller's
    /// thread. Otherwise a thread sets amountRequested and calls the host's OnError, after which
    /// the next SendTransaction sends the amount directly.
    /// </summary>
    internal void StartTransactionTask()
    {
        if (currencyCode != string.Empty)
        {
            SendAmountData();
            return;
        }
        new System.Threading.Thread(new ThreadStart(TransactionWorker)).Start();
    }

    internal void StartTaskDataTask(ReaderEvent data)
    {
        new System.Threading.Thread(new ThreadStart(new TaskDataHolder() { Owner = this, Data = data }.Run)).Start();
    }

    internal void StartCancelTask()
    {
        new System.Threading.Thread(new ThreadStart(CancelWorker)).Start();
    }

    internal void StartKeyTask(string key)
    {
        new System.Threading.Thread(new ThreadStart(new KeyTask() { Owner = this, Key = key }.Run)).Start();
    }

    internal void StartOpenTask()
    {
        new System.Threading.Thread(new ThreadStart(OpenWorker)).Start();
    }

    internal void StartStatusTask(ConfigItem data)
    {
        new System.Threading.Thread(new ThreadStart(new TaskDataWorkTask() { Owner = this, Data = data }.Run)).Start();
    }

    internal void StartCloseTask()
    {
        new System.Threading.Thread(new ThreadStart(CloseWorker)).Start();
    }

    internal void StartReadCardTask(string text)
    {
        new System.Threading.Thread(new ThreadStart(new TextTask() { Owner = this, Text = text }.Run)).Start();
    }

    internal void StartWriteCardTask(string text)
    {
        new System.Threading.Thread(new ThreadStart(new SingleTextTask() { Owner = this, Text = text }.Run)).Start();
    }

    internal void StartWaitTask()
    {
        new System.Threading.Thread(new ThreadStart(WaitWorker)).Start();
    }

    internal void StartPrintTask(string label)
    {
        new System.Threading.Thread(new ThreadStart(new LabelTask() { Owner = this, Label = label }.Run)).Start();
    }

    internal void StartIndexTask(int index, bool flag)
    {
        new System.Threading.Thread(new ThreadStart(new IndexTask() { Owner = this, Index = index, Flag = flag }.Run)).Start();
    }

    internal void StartResetAllTask()
    {
        new System.Threading.Thread(new ThreadStart(ResetAllWorker)).Start();
    }

    internal void StartCardModeTask(wisepad_pcwd_ver1.CheckCardMode mode)
    {
        new System.Threading.Thread(new ThreadStart(new ModeTask() { Owner = this, Mode = mode }.Run)).Start();
    }

    internal void StartDisplayClearTask()
    {
        new System.Threading.Thread(new ThreadStart(DisplayClearWorker)).Start();
    }

    /// <summary>
    /// HandleResponse raises START for 0xf5 replies and PROCESSING for 0xf6 replies through this.
    /// </summary>
    internal void StartSessionTask(SessionFlag flag)
    {
        new System.Threading.Thread(new ThreadStart(new SessionTask() { Owner = this, Flag = flag }.Run)).Start();
    }

    internal void StartVersionTask()
    {
        new System.Threading.Thread(new ThreadStart(VersionWorker)).Start();
    }

    internal void StartMessageTask(MessageSeverity severity, string text)
    {
        new System.Threading.Thread(new ThreadStart(new MessageTask() { Owner = this, Severity = severity, Text = text }.Run)).Start();
    }

    /// <summary>
    /// Most failure paths report through this. Because it runs on a new thread, the host can
    /// receive the error after the failing method has already returned.
    /// </summary>
    internal void StartErrorCodeTask(ErrorCode code, string message)
    {
        new System.Threading.Thread(new ThreadStart(new ErrorCodeTask() { Owner = this, Code = code, Message = message }.Run)).Start();
    }

    /// <summary>
    /// Runs on the thread pool through a Task instead of a dedicated thread, unlike most other
    /// Start methods.
    /// </summary>
    internal void StartAsyncBoolText(bool flag, string text)
    {
        new Task(new Action(new AuxCompleteTask() { Owner = this, Flag = flag, Text = text }.Run)).Start();
    }

    /// <summary>
    /// Also a thread-pool Task. When no aux sink is set, nothing is delivered.
    /// </summary>
    internal void SendTransactionRequest(Dictionary<string, string> values)
    {
        new Task(new Action(new DictionaryOnlyTask() { Owner = this, Values = values }.Run)).Start();
    }

    /// <summary>
    /// Clears Cancelled, so SendDeviceInfo(Dictionary&lt;string,string&gt;) goes back to its
    /// threaded host call, then sends the same command 8 frame as SuspendDevice.
    /// </summary>
    internal void ResumeDevice()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        Cancelled = false;
        if (SendMessage(new CommandMessage((byte)8, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Validates and stages a transaction for SendAmountData. Empty amounts become the
    /// gfm(461829354) text, commas become dots, the code is left-padded to four characters and must
    /// be in TagLengths, tags must number 1 to 3, and both amounts must match a pattern built from
    /// the code's decimals. Returns false after reporting the first failed check. Otherwise it
    /// returns true, even when queuing then reports DEVICE_BUSY.
    /// </summary>
    internal bool SendTransaction(string amountText, string cashbackText, string code, TransactionType type, TagCode[] tags)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return false;
        }
        if (amountText == null || amountText == string.Empty)
        {
            amountText = StringTable3.gfm(461829354);
        }
        if (cashbackText == null || cashbackText == string.Empty)
        {
            cashbackText = StringTable3.gfm(461829354);
        }
        // Commas become dots so that both the pattern and the invariant-culture parse below see
        // one decimal separator.
        amountText = amountText.Replace(',', '.');
        cashbackText = cashbackText.Replace(',', '.');
        // code must not be null. Text longer than four characters fails the next check, and
        // shorter text is padded up to it.
        while (code.Length < 4)
        {
            code = StringTable3.gfm(461829354) + code;
        }
        if (code.Length != 4)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return false;
        }
        int decimals;
        // Unlike SendAmountData, an unknown code is rejected here instead of getting 2 decimals.
        if (TagLengths.ContainsKey(code))
        {
            decimals = TagLengths[code];
        }
        else
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return false;
        }
        if (tags != null)
        {
            // A null tag array is allowed and means no tags. An empty array, or one with more than
            // three entries, is rejected.
            if (tags.Length < 1 || tags.Length > 3)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return false;
            }
        }
        string pattern = string.Empty;
        // The pattern joins gfm pieces around the numbers 12 - decimals and decimals; for example,
        // decimals 2 inserts 10 and 2. Codes with 0 decimals use a fixed gfm pattern.
        if (decimals > 0)
        {
            pattern = string.Concat(new object[] { StringTable3.gfm(461776392), 12 - decimals, StringTable3.gfm(461776626), decimals, StringTable3.gfm(461776411) });
        }
        else
        {
            pattern = StringTable3.gfm(461776416);
        }
        Regex regex = new Regex(pattern);
        if (!regex.IsMatch(amountText))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID_FORMAT, string.Empty);
            return false;
        }
        // Parsed with InvariantCulture, whose decimal separator is the dot that replaced commas
        // above. Parsing runs only after the pattern matched.
        double amountValue = System.Double.Parse(amountText, System.Globalization.CultureInfo.InvariantCulture);
        if (!regex.IsMatch(cashbackText))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID_FORMAT, string.Empty);
            return false;
        }
        double cashbackValue = System.Double.Parse(cashbackText, System.Globalization.CultureInfo.InvariantCulture);
        // Purchase-like types need a positive amount and zero cashback, otherwise
        // CASHBACK_NOT_SUPPORTED. CASHBACK needs both amounts positive. INQUIRY, VOID and REVERSAL
        // skip these value checks.
        if (type == TransactionType.GOODS || type == TransactionType.SERVICES || type == TransactionType.TRANSFER || type == TransactionType.PAYMENT || type == TransactionType.REFUND || type == TransactionType.CASH)
        {
            if (amountValue <= 0)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return false;
            }
            else
            {
                if (cashbackValue > 0)
                {
                    StartErrorCodeTask(ErrorCode.CASHBACK_NOT_SUPPORTED, string.Empty);
                    return false;
                }
            }
        }
        else if (type == TransactionType.CASHBACK)
        {
            if (amountValue <= 0 || cashbackValue <= 0)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return false;
            }
        }
        // A zero value is stored as the gfm(461829354) text instead of the caller's spelling.
        amount = amountValue == 0 ? StringTable3.gfm(461829354) : amountText;
        cashbackAmount = cashbackValue == 0 ? StringTable3.gfm(461829354) : cashbackText;
        currencyCode = code;
        transactionType = type;
        tagCodes = tags;
        // If the host was already asked for an amount, the data is sent now. Otherwise command
        // 0x7c goes out with the values kept staged, and a later StartTransactionTask finds
        // currencyCode set and calls SendAmountData.
        if (amountRequested)
        {
            SendAmountData();
        }
        else
        {
            commandHandler.ResetLastCommand();
            if (SendMessage(new CommandMessage((byte)0x7c, new byte[] { commandPrefix })))
            { }
            else
            {
                StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
            }
        }
        return true;
    }

    /// <summary>
    /// Clears amountRequested, amount, cashback and code; tagCodes and transactionType keep their
    /// values. Then it sends command 4 with 0xf4 as the only payload byte, with no prefix.
    /// </summary>
    internal void ResetTransaction()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        commandHandler.ResetLastCommand();
        amountRequested = false;
        amount = StringTable3.gfm(461829354);
        cashbackAmount = StringTable3.gfm(461829354);
        currencyCode = string.Empty;
        if (SendMessage(new CommandMessage((byte)4, new byte[] { (byte)0xf4 })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x7a with only the prefix. The card-mode overload of SendDeviceInfo sends the same
    /// command with a mode byte.
    /// </summary>
    internal void SendStatusRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x7a, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Reads the mode under a gfm key. A missing key makes the indexer throw, which is reported as
    /// INPUT_INVALID. SWIPE_OR_INSERT sends just the prefix, SWIPE adds 0x02 and INSERT adds 0x01,
    /// as command 0x7a.
    /// </summary>
    internal void SendDeviceInfo(Dictionary<string, wisepad_pcwd_ver1.CheckCardMode> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        wisepad_pcwd_ver1.CheckCardMode mode;
        try
        {
            mode = values[StringTable3.gfm(461825158)];
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }

        // CardMode is set before the switch, so an invalid mode leaves it at SWIPE_OR_INSERT even
        // though nothing is sent.
        CardMode = wisepad_pcwd_ver1.CheckCardMode.SWIPE_OR_INSERT;
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        switch (mode)
        {
            case wisepad_pcwd_ver1.CheckCardMode.SWIPE_OR_INSERT:
                CardMode = wisepad_pcwd_ver1.CheckCardMode.SWIPE_OR_INSERT;
                break;
            case wisepad_pcwd_ver1.CheckCardMode.SWIPE:
                CardMode = wisepad_pcwd_ver1.CheckCardMode.SWIPE;
                stream.WriteByte((byte)(0x02));
                break;
            case wisepad_pcwd_ver1.CheckCardMode.INSERT:
                CardMode = wisepad_pcwd_ver1.CheckCardMode.INSERT;
                stream.WriteByte((byte)(0x01));
                break;
            default:
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
        }

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x7a, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0xfa with only the prefix.
    /// </summary>
    internal void SendEnableRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0xfa, new byte[] { (byte)commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x7e with a null payload. HandleResponse turns a 0xf1 reply into
    /// StartAuthTask(false) and an accepted reply into StartAuthTask(true).
    /// </summary>
    internal void SendClearRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        GetLinkMode();

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x7e, null)))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x70 with only the prefix. The object-dictionary overload of SendDeviceInfo can add
    /// a field to the same command.
    /// </summary>
    internal void SendInfoRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x70, new byte[] { (byte)commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Sends command 0x70. When a gfm key is present, its value is formatted by FormatField with
    /// tag ResourceText036, and the decoded hex follows the prefix. A present key with a null value
    /// leaves data empty, and that empty text is decoded and sent after the prefix.
    /// </summary>
    internal void SendDeviceInfo(Dictionary<string, object> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();

        bool sent;
        if (values.ContainsKey(StringTable3.gfm(461799494)))
        {
            string data = string.Empty;
            try
            {
                object value = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461799494));
                if (value != null)
                {
                    string field = DataCodec.FormatField(value, StringTable2.ResourceText036);
                    if (field != null)
                    {
                        data += field;
                    }
                    else
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                        return;
                    }
                }
            }
            catch (System.Exception)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }

            byte[] encoded = DataCodec.HexToBytes(data);
            // The packet is one byte longer than the decoded field, so the prefix can go at index
            // 0 with the field copied from index 1.
            byte[] packet = new byte[1 + encoded.Length];
            System.Array.Copy(encoded, 0, packet, 1, encoded.Length);
            packet[0] = commandPrefix;
            sent = SendMessage(new CommandMessage((byte)0x70, packet));
        }
        else
        {
            sent = SendMessage(new CommandMessage((byte)0x70, new byte[] { (byte)commandPrefix }));
        }

        if (sent)
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x0a with 0xfe and no prefix. SendKeyOff sends 0xff instead.
    /// </summary>
    internal void SendKeyOn()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x0a, new byte[] { (byte)0xfe })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    internal void SendKeyOff()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x0a, new byte[] { (byte)0xff })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x72 with only the prefix.
    /// </summary>
    internal void SendPollRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x72, new byte[] { (byte)commandPrefix })))
        {

        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Refused on USB with CMD_NOT_AVAILABLE and a gfm message. On Bluetooth it is sent as 0x74,
    /// and with no link SendMessage reports an uninitialised link.
    /// </summary>
    internal void SendAbortRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        if (GetLinkMode() == ConnectionState.Usb)
        {
            StartErrorCodeTask(ErrorCode.CMD_NOT_AVAILABLE, StringTable3.gfm(461770478));
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x74, new byte[] { (byte)commandPrefix })))
        {
        }

        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// data must not be null, and its length must be a multiple of 16 characters: 32 passes, 30
    /// reports INPUT_INVALID. The encoded bytes replace blockData, and the upload restarts from
    /// chunk 0 with the first SendPayloadChunk.
    /// </summary>
    internal void SendDataBlock(string data)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (data.Length % 16 != 0)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        blockData = PacketEncoder.EncodeText(data);
        blockIndex = 0;
        SendPayloadChunk();
    }

    /// <summary>
    /// Command 0x26 with only the prefix.
    /// </summary>
    internal void SendCancelRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x26, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x28 with only the prefix.
    /// </summary>
    internal void SendResetRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x28, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Sends command 0x78 with a two-byte big-endian number followed by the encoded hex code. The
    /// code key must hold a string. The optional number key may hold a numeric string or an int,
    /// and any other type is INPUT_INVALID. Example: number 300 becomes bytes 0x01, 0x2C.
    /// </summary>
    internal void SendAmountRequest(Dictionary<string, object> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        string code = string.Empty;
        int number = 0;
        if (values.ContainsKey(StringTable3.gfm(461824286)) && TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461824286)) is string)
        {
            code = (string)TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461824286));
            if (values.ContainsKey(StringTable3.gfm(461824299)))
            {
                object rawNumber = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461824299));
                if (rawNumber is string)
                {
                    try
                    {
                        // Convert.ToInt32 throws on non-numeric text, and the catch reports that
                        // as INPUT_INVALID.
                        number = Convert.ToInt32((string)rawNumber);
                    }
                    catch (System.Exception)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                        return;
                    }
                }
                else if (rawNumber is int)
                {
                    number = (int)rawNumber;
                }
                else
                {
                    StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                    return;
                }
            }
        }
        else
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        if (code.Length == 0 || !DataCodec.IsHexString(code))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        // ExtendedNumber records only whether the number key was present, not the number's value.
        if (values.ContainsKey(StringTable3.gfm(461824299)))
        {
            ExtendedNumber = false;
        }
        else
        {
            ExtendedNumber = true;
        }
        commandHandler.ResetLastCommand();
        if (!DataCodec.IsHexString(code))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        MemoryStream stream = new MemoryStream();
        // Only the low 16 bits are sent, so 70000 goes out as 0x11, 0x70, which is 4464.
        stream.WriteByte((byte)(number >> 8 & 0xFF));
        stream.WriteByte((byte)(number & 0xFF));
        byte[] codeBytes = PacketEncoder.EncodeText(code);
        stream.Write(codeBytes, 0, codeBytes.Length);
        if (SendMessage(new CommandMessage((byte)0x78, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Builds the same 0x78 frame as SendAmountRequest without validating code, and clears
    /// ExtendedNumber.
    /// </summary>
    internal void SendCodeAmount(string code, int number)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        ExtendedNumber = false;
        commandHandler.ResetLastCommand();
        MemoryStream stream = new MemoryStream();
        stream.WriteByte((byte)(number >> 8 & 0xFF));
        stream.WriteByte((byte)(number & 0xFF));
        byte[] codeBytes = PacketEncoder.EncodeText(code);
        stream.Write(codeBytes, 0, codeBytes.Length);
        if (SendMessage(new CommandMessage((byte)0x78, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// The number is fixed at 0, so the frame starts 0x00, 0x00 before the encoded code. It sets
    /// ExtendedNumber.
    /// </summary>
    internal void SendCodeText(string code)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        ExtendedNumber = true;
        commandHandler.ResetLastCommand();
        int number = 0;
        MemoryStream stream = new MemoryStream();
        stream.WriteByte((byte)(number >> 8 & 0xFF));
        stream.WriteByte((byte)(number & 0xFF));
        byte[] codeBytes = PacketEncoder.EncodeText(code);
        stream.Write(codeBytes, 0, codeBytes.Length);
        if (SendMessage(new CommandMessage((byte)0x78, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Has two forms. If the first gfm key holds non-empty text, that value is formatted with
    /// ResourceText160 and sent after the prefix as command 0xa2. Otherwise three keys must be
    /// present: an index from 0 to 4, a key that encodes to 16 bytes, and a check value that
    /// encodes to 3 bytes; these go out as command 0x90. Pending is set only after a frame is
    /// queued.
    /// </summary>
    internal void SendPaymentRequest(Dictionary<string, string> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        string encodedData = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461825025));
        string indexText = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461798975));
        string keyText = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461797861));
        string checkText = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461797873));
        if (encodedData != null && !encodedData.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
        {
            commandHandler.ResetLastCommand();
            string data = string.Empty;
            string field = string.Empty;
            // The same key is read again as an object for FormatField. A null result or non-hex
            // output is rejected.
            object rawValue = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461825025));
            if (rawValue != null)
            {
                field = DataCodec.FormatField(rawValue, StringTable2.ResourceText160);
                if (field != null)
                {
                    data += field;
                }
                else
                {
                    StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                    return;
                }
            }
            if (!DataCodec.IsHexString(data))
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
                return;
            }
            MemoryStream dataStream = new MemoryStream();
            byte[] dataBytes = PacketEncoder.EncodeText(data);
            dataStream.WriteByte(commandPrefix);
            dataStream.Write(dataBytes, 0, dataBytes.Length);
            if (SendMessage(new CommandMessage((byte)0xa2, dataStream.ToArray())))
            {
            }
            else
            {
                StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
                return;
            }
            Pending = true;
            return;
        }
        if (indexText == null || keyText == null || checkText == null || indexText.Equals(string.Empty) || keyText.Equals(string.Empty) || checkText.Equals(string.Empty))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        int keyIndex = 0;
        try
        {
            // Non-numeric text throws inside the try and ends in the same INPUT_INVALID report as
            // an index outside 0 to 4.
            keyIndex = Convert.ToInt32(indexText);
            if (keyIndex < 0 || keyIndex > 4)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        byte[] keyBytes;
        try
        {
            keyBytes = PacketEncoder.EncodeText(keyText);
            if (keyBytes.Length != 16)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        byte[] checkBytes;
        try
        {
            checkBytes = PacketEncoder.EncodeText(checkText);
            if (checkBytes.Length != 3)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        commandHandler.ResetLastCommand();
        MemoryStream stream = new MemoryStream();
        // The header is the gfm(461770297) text followed by EncodeByte(20), since 1 + 16 + 3 = 20,
        // encoded together. The frame is prefix, header, index byte, 16 key bytes and 3 check
        // bytes.
        byte[] header = PacketEncoder.EncodeText(StringTable3.gfm(461770297) + PacketEncoder.EncodeByte((byte)(1 + keyBytes.Length + checkBytes.Length)));
        stream.WriteByte(commandPrefix);
        stream.Write(header, 0, header.Length);
        stream.WriteByte((byte)(keyIndex & 0xFF));
        stream.Write(keyBytes, 0, keyBytes.Length);
        stream.Write(checkBytes, 0, checkBytes.Length);
        if (SendMessage(new CommandMessage((byte)0x90, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
            return;
        }
        Pending = true;
    }

    /// <summary>
    /// Command 0x86 with the prefix and a mode byte: 0 for START, 1 for any other mode.
    /// </summary>
    internal void SetStartMode(StartMode mode)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        bool sent;
        if (mode == StartMode.START)
        {
            sent = SendMessage(new CommandMessage((byte)0x86, new byte[] { commandPrefix, 0 }));
        }
        else
        {
            sent = SendMessage(new CommandMessage((byte)0x86, new byte[] { commandPrefix, 1 }));
        }
        if (sent)
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Appends one formatted field to data for SendStartRequest. A null value is skipped and counts
    /// as success; a null from FormatField, or a wrong text length, counts as failure.
    /// requiredLength 0 accepts any length. For any other length the value must be a string,
    /// because the cast throws InvalidCastException otherwise, and SendStartRequest catches that as
    /// INPUT_INVALID.
    /// </summary>
    private static bool TryAppendField(Dictionary<string, object> values, string key, string tag, int requiredLength, ref string data)
    {
        object value = TextDictionaryExtensions.GetOrDefault(values, key);
        if (value == null)
        {
            return true;
        }
        string field = DataCodec.FormatField(value, tag);
        if (field == null)
        {
            return false;
        }
        if (requiredLength > 0 && ((string)value).Length != requiredLength)
        {
            return false;
        }
        data += field;
        return true;
    }

    /// <summary>
    /// Sends command 0x86 with the prefix and a mode byte: 0 for START, 1 for
    /// START_WITH_FORCE_ONLINE. When ConfigBytes compares at least equal to a fixed encoded
    /// threshold, a block of fields read from values follows. Otherwise those values are ignored,
    /// and only the two bytes are sent.
    /// </summary>
    internal void SendStartRequest(Dictionary<string, object> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        StartMode mode;
        // The mode may be absent, which means START; a StartMode; or a string compared
        // case-insensitively with empty or two gfm texts. Anything else is INPUT_INVALID.
        object modeValue = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461824356));
        if (modeValue == null)
        {
            mode = StartMode.START;
        }
        else if (modeValue is StartMode)
        {
            mode = (StartMode)modeValue;
        }
        else if (modeValue is string)
        {
            string modeText = (string)modeValue;
            if (modeText.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) || modeText.Equals(StringTable3.gfm(461824372), StringComparison.OrdinalIgnoreCase))
            {
                mode = StartMode.START;
            }
            else if (modeText.Equals(StringTable3.gfm(461824128), StringComparison.OrdinalIgnoreCase))
            {
                mode = StartMode.START_WITH_FORCE_ONLINE;
            }
            else
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        else
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }

        bool sent;
        if (CompareBytes(ConfigBytes, PacketEncoder.EncodeText(StringTable3.gfm(461770314))) >= 0)
        {
            string data = string.Empty;
            // The block always starts with one fixed field, the value 100 formatted with tag
            // ResourceText078.
            data += DataCodec.FormatField((object)100, StringTable2.ResourceText078);
            try
            {
                // || stops at the first failing field, and this order is also the order of fields
                // in the packet. Three fields need exact text lengths: 24, 4 and 12 characters.
                if (!TryAppendField(values, StringTable3.gfm(461825178), StringTable2.ResourceText105, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824180), StringTable2.ResourceText106, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824206), StringTable2.ResourceText109, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824239), StringTable2.ResourceText110, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824000), StringTable2.ResourceText111, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824029), StringTable2.ResourceText112, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824096), StringTable2.ResourceText154, 24, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824112), StringTable2.ResourceText155, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824900), StringTable2.ResourceText156, 4, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824926), StringTable2.ResourceText158, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824943), StringTable2.ResourceText159, 12, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461825158), StringTable2.ResourceText045, 0, ref data))
                {
                    StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                    return;
                }
                // A request part is built only when at least one of two keys is present.
                // BuildTransactionRequest also takes two optional values, and its null result is
                // treated as invalid input.
                object firstValue = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461825445));
                object secondValue = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461825456));
                if (firstValue != null || secondValue != null)
                {
                    object keyCode = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461825483));
                    object extra = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461826619));
                    string request = DataCodec.BuildTransactionRequest(firstValue, secondValue, keyCode, extra);
                    if (request == null)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                        return;
                    }
                    data += request;
                }
                if (!TryAppendField(values, StringTable3.gfm(461826671), StringTable2.ResourceText074, 0, ref data)
                    || !TryAppendField(values, StringTable3.gfm(461824807), StringTable2.ResourceText168, 0, ref data))
                {
                    StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                    return;
                }
            }
            catch (System.Exception)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
            byte[] encoded = DataCodec.HexToBytes(data);
            // Two header bytes, prefix then mode, come before the decoded fields, which are copied
            // from index 2.
            byte[] packet = new byte[2 + encoded.Length];
            System.Array.Copy(encoded, 0, packet, 2, encoded.Length);
            packet[0] = commandPrefix;
            if (mode == StartMode.START)
            {
                packet[1] = 0;
                sent = SendMessage(new CommandMessage((byte)0x86, packet));
            }
            else if (mode == StartMode.START_WITH_FORCE_ONLINE)
            {
                packet[1] = 1;
                sent = SendMessage(new CommandMessage((byte)0x86, packet));
            }
            else
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        else if (mode == StartMode.START)
        {
            sent = SendMessage(new CommandMessage((byte)0x86, new byte[] { commandPrefix, 0 }));
        }
        else if (mode == StartMode.START_WITH_FORCE_ONLINE)
        {
            sent = SendMessage(new CommandMessage((byte)0x86, new byte[] { commandPrefix, 1 }));
        }
        else
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        if (sent)
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Takes a 0-based index and sends it 1-based as command 6, so index 0 goes out as 1. An index
    /// outside 0 to selectionCount - 1 reports INPUT_OUT_OF_RANGE and then sends the reset frame,
    /// whose single 0 byte is never produced by a valid index.
    /// </summary>
    internal void SendSelectIndex(int index)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        if (index < 0 || index >= selectionCount)
        {
            StartErrorCodeTask(ErrorCode.INPUT_OUT_OF_RANGE, string.Empty);
            SendIndexReset();
            return;
        }
        commandHandler.ResetLastCommand();
        byte[] payload = new byte[1];
        payload[0] = (byte)(index + 1);
        if (SendMessage(new CommandMessage((byte)6, payload)))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 6 with a single zero byte.
    /// </summary>
    internal void SendIndexReset()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)6, new byte[1])))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 12 with no prefix: enabled sends 0, disabled sends 1. CancelWorker calls it with
    /// true.
    /// </summary>
    internal void SendToggle(bool enabled)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        byte value = 0;
        if (enabled)
        {
            value = 0;
        }
        else
        {
            value = 1;
        }
        if (SendMessage(new CommandMessage((byte)12, new byte[] { value })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 18 with the encoded hex name and no prefix. A null name sends a null payload, while
    /// a non-null non-hex name is rejected.
    /// </summary>
    internal void SendNameRequest(string name)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        bool sent;
        if (name != null)
        {
            if (!DataCodec.IsHexString(name))
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
                return;
            }
            sent = SendMessage(new CommandMessage((byte)18, PacketEncoder.EncodeText(name)));
        }
        else
        {
            sent = SendMessage(new CommandMessage((byte)18, null));
        }
        if (sent)
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 28: SHORT sends 0, LONG sends 1, and any other mode keeps the starting 0.
    /// SendBeepDefault sends 2 with the same command.
    /// </summary>
    internal void SendBeepMode(BeepMode mode)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        byte value = 0;
        if (mode == BeepMode.SHORT)
        {
            value = 0;
        }
        else if (mode == BeepMode.LONG)
        {
            value = 1;
        }
        if (SendMessage(new CommandMessage((byte)28, new byte[] { value })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    internal void SendBeepDefault()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)28, new byte[] { 2 })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Needs exactly 12 characters, read as six two-digit decimal numbers of one byte each, with no
    /// prefix. Example: "123456789012" gives bytes 12, 34, 56, 78, 90, 12. Text that int.Parse
    /// rejects reports INPUT_INVALID_FORMAT.
    /// </summary>
    internal void SendTimeRequest(string time)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        if (time.Length != 12)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID_FORMAT, string.Empty);
            return;
        }
        byte[] timeBytes;
        try
        {
            timeBytes = new byte[time.Length / 2];
            for (int i = 0; i < time.Length - 1; i += 2)
            {
                timeBytes[i / 2] = (byte)(int.Parse(time.Substring(i, 2), CultureInfo.InvariantCulture) & 0xFF);
            }
        }
        catch
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID_FORMAT, string.Empty);
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x80, timeBytes)))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 36: enabled sends 0, disabled sends 1, with no prefix.
    /// </summary>
    internal void SendLedToggle(bool enabled)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        bool sent;
        if (enabled)
        {
            sent = SendMessage(new CommandMessage((byte)36, new byte[1]));
        }
        else
        {
            sent = SendMessage(new CommandMessage((byte)36, new byte[] { 1 }));
        }
        if (sent)
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 68, with the same 0 for enabled and 1 for disabled as SendLedToggle.
    /// </summary>
    internal void SendBeepToggle(bool enabled)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        bool sent;
        if (enabled)
        {
            sent = SendMessage(new CommandMessage((byte)68, new byte[1]));
        }
        else
        {
            sent = SendMessage(new CommandMessage((byte)68, new byte[] { 1 }));
        }
        if (sent)
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// start and end must each lie in 0 to 65535. They follow the prefix and kind's low byte, both
    /// big-endian. Example: kind 1, start 256, end 511 gives prefix, 01, 01 00, 01 FF.
    /// </summary>
    internal void SendRangeRequest(int kind, int start, int end)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        if (start < 0 || start > 65535 || end < 0 || end > 65535)
        {
            StartErrorCodeTask(ErrorCode.INPUT_OUT_OF_RANGE, string.Empty);
            return;
        }
        commandHandler.ResetLastCommand();
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.WriteByte((byte)(kind & 0xFF));
        stream.WriteByte((byte)(start >> 8 & 0xFF));
        stream.WriteByte((byte)(start & 0xFF));
        stream.WriteByte((byte)(end >> 8 & 0xFF));
        stream.WriteByte((byte)(end & 0xFF));
        if (SendMessage(new CommandMessage((byte)82, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Stores the payload, sets the index to 0 and the count to ceil(length / 250), then builds the
    /// first chunk; 251 bytes give 2 chunks. Each SendPayloadChunkAsync call builds and sends one
    /// chunk.
    /// </summary>
    internal void StartPayloadSend(byte[] data)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        if (data == null || data.Length == 0)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        Payload = data;
        PayloadChunkIndex = 0;
        PayloadChunkCount = (int)(System.Math.Ceiling(((float)(Payload.Length / 250f))));
        SendPayloadChunkAsync();
    }

    /// <summary>
    /// Builds command 0x5c: prefix, 0x00, two code bytes, decimals, tag count, tag templates, and
    /// an optional PIN byte. It sets Encrypted, so HandleResponse answers 0x5c replies with the LED
    /// task.
    /// </summary>
    internal void SendTransactionRequest(Dictionary<string, object> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        string code;
        try
        {
            // A non-string value makes the cast throw, which is reported as INPUT_INVALID. A null
            // code is rejected just below.
            code = ((string)TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461825483)));
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        if (code == null)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        TagCode[] tags;
        try
        {
            // A null value casts to a null array, which later becomes the DEFAULT tag. A value of
            // another type throws and is reported.
            tags = (TagCode[])TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461826671));
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        PinMode pinMode = PinMode.NONE;
        if (values.ContainsKey(StringTable3.gfm(461823914)))
        {
            try
            {
                // Unboxing a value that is not a PinMode throws and is reported as INPUT_INVALID.
                pinMode = ((PinMode)TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461823914)));
            }
            catch (System.Exception)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        while (code.Length < 4)
        {
            code = StringTable3.gfm(461829354) + code;
        }
        byte[] codeBytes;
        try
        {
            codeBytes = PacketEncoder.EncodeText(code);
            // The padded code must encode to exactly 2 bytes. Encoding that throws is also
            // reported as INPUT_INVALID.
            if (codeBytes.Length != 2)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        int decimals;
        if (TagLengths.ContainsKey(code))
        {
            decimals = TagLengths[code];
        }
        else
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        if (tags != null)
        {
            if (tags.Length < 1 || tags.Length > 3)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                return;
            }
        }

        // Without tags, one TagCode.DEFAULT is sent, so the count byte is at least 1.
        if (tags == null)
        {
            tags = new TagCode[] { TagCode.DEFAULT };
        }

        // Encrypted is set before queuing, and it stays set even when SendMessage then fails.
        Encrypted = true;
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.WriteByte((byte)0x00);
        stream.Write(codeBytes, 0, codeBytes.Length);
        stream.WriteByte((byte)decimals);
        stream.WriteByte((byte)(tags.Length));
        for (int i = 0; i < tags.Length; i++)
        {
            byte[] appId = ApduTemplates.cjd[tags[i]];
            stream.Write(appId, 0, appId.Length);
        }
        // The PIN byte is sent only when ConfigBytes reaches a second threshold and the caller
        // supplied the PIN key: NONE 0, SINGLE 1, ONLINE 2. Other values add no byte.
        if (CompareBytes(ConfigBytes, PacketEncoder.EncodeText(StringTable3.gfm(461770327))) >= 0 && values.ContainsKey(StringTable3.gfm(461823914)))
        {
            if (pinMode == PinMode.NONE)
            { stream.WriteByte((byte)0x00); }
            else if (pinMode == PinMode.SINGLE)
            { stream.WriteByte((byte)0x01); }
            else if (pinMode == PinMode.ONLINE)
            { stream.WriteByte((byte)0x02); }
        }
        if (SendMessage(new CommandMessage((byte)0x5c, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Refused on USB with a gfm message. It clears Encrypted, so the 0x5c reply starts the beep
    /// task, then sends 0x5c with prefix and 0x01, where SendTransactionRequest sends 0x00.
    /// </summary>
    internal void SendCancelTransaction()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        if (GetLinkMode() == ConnectionState.Usb)
        {
            StartErrorCodeTask(ErrorCode.CMD_NOT_AVAILABLE, StringTable3.gfm(461770332));
            return;
        }
        Encrypted = false;
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.WriteByte((byte)0x01);
        if (SendMessage(new CommandMessage((byte)0x5c, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Accepts at most 480 hex characters of even length that parse to a single tag. A listed tag
    /// is checked against its required value length, and any other tag must lie in 0xDF8400 to
    /// 0xDF847F. An empty map reports SlotState.SUCCESS without sending. The text is then sent
    /// after the prefix as command 0x46.
    /// </summary>
    internal void SendEmvData(string tlv)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        if (tlv.Length > 480)
        {
            StartErrorCodeTask(ErrorCode.INPUT_OUT_OF_RANGE, string.Empty);
            return;
        }
        if (tlv.Length % 2 != 0)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID_FORMAT, string.Empty);
            return;
        }
        if (!DataCodec.IsHexString(tlv))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }

        string value;
        Dictionary<string, string> tagValues = TlvParser2.BuildTagValueMap(tlv);
        // More than one tag is rejected with a gfm message, so the loop below sees at most one
        // key.
        if (tagValues.Count > 1)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461788876));
            return;
        }
        if (tagValues.Count == 0)
        {
            StartErrorTask(SlotState.SUCCESS);
            return;
        }
        List<string> keys = tagValues.Keys.ToList();
        keys.Sort();

        foreach (string key in keys)
        {
            int tagNumber = 0;
            try
            {
                tagNumber = Convert.ToInt32(key, 16);
            }
            catch (Exception)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            }

            // Listed tags are checked by value length where a rule follows. Listed tags with no
            // rule below pass unchecked.
            if (TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789727)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789732)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789745)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789758)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789771)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789776)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789789)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable2.ResourceText176) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789802)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461789813)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788544)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788563)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788574)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788585)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable2.ResourceText182) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable2.ResourceText183) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable2.ResourceText185) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788622)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788633)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788644)) || TextDictionaryExtensions.EqualsIgnoreCase(key, StringTable3.gfm(461788663)))
            {
                value = TextDictionaryExtensions.GetOrDefault(tagValues, key);
                // Required value lengths in characters, in rule order: 12, 4, 4, 2, any, 30, 16,
                // 2, 2 or 8, and 2. Each failure reports its own gfm message.
                if (key.Equals(StringTable3.gfm(461789727), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 12)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461788897));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable3.gfm(461789732), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 4)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461788686));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable3.gfm(461789745), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 4)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461788731));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable3.gfm(461789758), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 2)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461788768));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable3.gfm(461789771), System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                else if (key.Equals(StringTable3.gfm(461789776), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 30)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461787533));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable3.gfm(461789789), System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 16)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461787577));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable2.ResourceText182, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 2)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461787622));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable2.ResourceText183, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 2 && value.Length != 8)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461787409));
                        return;
                    }
                    continue;
                }
                else if (key.Equals(StringTable2.ResourceText185, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (value.Length != 2)
                    {
                        StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461787463));
                        return;
                    }
                    continue;
                }
            }
            else
            {
                // Unlisted tags must lie in this range. For example, 0xDF8401 passes and 0xDF8480
                // reports CHANGE_FAILED_BY_INVALID_KEY.
                if (tagNumber < 0xDF8400 || tagNumber > 0xDF847F)
                {
                    StartErrorTask(SlotState.CHANGE_FAILED_BY_INVALID_KEY);
                    return;
                }
            }
        }

        if (!DataCodec.IsHexString(tlv))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        byte[] tlvBytes = PacketEncoder.EncodeText(tlv);
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.Write(tlvBytes, 0, tlvBytes.Length);
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x46, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Reads back one tag, sent as 0x48 after the prefix. The text must be non-empty, even-length
    /// hex that DataCodec splits into exactly one tag. Tags not on the list must lie in 0xDF8400 to
    /// 0xDF847F, and the error message includes the rejected tag text.
    /// </summary>
    internal void SendAidRequest(string tag)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        if (tag.Length == 0 || tag.Length % 2 != 0)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID_FORMAT, string.Empty);
            return;
        }
        if (!DataCodec.IsHexString(tag))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        List<string> tags = DataCodec.SplitTlvTags(tag);
        if (tags.Count > 1)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461772538));
            return;
        }
        if (tags.Count == 0)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        int tagNumber = 0;
        try
        {
            tagNumber = Convert.ToInt32(tag, 16);
        }
        catch (Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
        }

        // This list also has the gfm(461788596) and gfm(461788609) entries, which SendEmvData's
        // list does not have.
        if (!TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789727)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789732)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789745)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789758)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789771)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789776)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789789)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable2.ResourceText176) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789802)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461789813)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788544)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788563)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788574)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788585)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788596)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788609)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable2.ResourceText182) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable2.ResourceText183) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable2.ResourceText185) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788622)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788633)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788644)) && !TextDictionaryExtensions.EqualsIgnoreCase(tag, StringTable3.gfm(461788663)))
        {
            if (tagNumber < 0xDF8400 || tagNumber > 0xDF847F)
            {
                StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461823577) + tag + StringTable3.gfm(461823590));
                return;
            }
        }

        if (!DataCodec.IsHexString(tag))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        byte[] tagBytes = PacketEncoder.EncodeText(tag);
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.Write(tagBytes, 0, tagBytes.Length);
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x48, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// SetDebugOff and SetDebugOn both send 0x2c with the prefix. Only the local UseAltFlow flag
    /// differs between them.
    /// </summary>
    internal void SetDebugOff()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        UseAltFlow = false;
        if (SendMessage(new CommandMessage((byte)0x2c, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    internal void SetDebugOn()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        UseAltFlow = true;
        if (SendMessage(new CommandMessage((byte)0x2c, new byte[] { commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Command 0x6e with only the prefix.
    /// </summary>
    internal void SendConfigRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x6e, new byte[] { (byte)commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Checks the value as hex and through ValidateFields under a gfm key. It left-pads the value
    /// to an even length with the gfm(461829354) text, wraps it as ResourceText133, then the
    /// encoded byte length, then the value, and sends it after the prefix as 0x64. Example: with a
    /// one-character pad, 5 characters become 6, so the length field encodes 3.
    /// </summary>
    internal void SendSerialRequest(string value)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        if (!DataCodec.IsHexString(value))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        Dictionary<string, string> fields = new Dictionary<string, string>();
        TextDictionaryExtensions.Put(fields, StringTable3.gfm(461799010), value);
        if (!DataCodec.ValidateFields(fields))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461799027));
            return;
        }
        string padded = value;
        if (padded.Length % 2 != 0)
        {
            padded = StringTable3.gfm(461829354) + padded;
        }
        string data = StringTable2.ResourceText133 + TlvParser2.EncodeTagLength(padded.Length / 2) + padded;
        if (!DataCodec.IsHexString(data))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        // Writes data.Length / 2 bytes of the encoded array, one byte for every two hex
        // characters.
        stream.Write(PacketEncoder.EncodeText(data), 0, data.Length / 2);
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x64, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Both keys must be present, and ValidateFields checks the whole dictionary. The amount value
    /// goes first under ResourceText012 and the time second under ResourceText134, each padded to
    /// even length, sent after the prefix as 0x66.
    /// </summary>
    internal void SendPairingRequest(Dictionary<string, string> values)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }

        string time = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461798961));
        string amountValue = TextDictionaryExtensions.GetOrDefault(values, StringTable3.gfm(461798975));
        if (time == null || amountValue == null)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }
        if (!DataCodec.ValidateFields(values))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798941));
            return;
        }
        string data = string.Empty;
        string part = string.Empty;
        part = amountValue;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText012 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = time;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText134 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        if (!DataCodec.IsHexString(data))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.Write(PacketEncoder.EncodeText(data), 0, data.Length / 2);
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x66, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Joins seven slots as tag, length and value items; Slot07 comes between Slot04 and Slot05. It
    /// then starts the 240-byte receipt upload from chunk 0, and HandleResponse sends each later
    /// chunk when a 0x68 reply is accepted.
    /// </summary>
    internal void SendReceiptRequest(SlotBag receipt)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        if (!DataCodec.ValidateRecord(receipt))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461796949));
            return;
        }
        string data = string.Empty;
        string part = string.Empty;
        part = receipt.Slot01;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText133 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = receipt.Slot02;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText134 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = receipt.Slot03;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText012 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = receipt.Slot04;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText136 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = receipt.Slot07;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText139 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = receipt.Slot05;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText137 + TlvParser2.EncodeTagLength(part.Length / 2) + part;
        part = receipt.Slot06;
        if (part.Length % 2 != 0)
        {
            part = StringTable3.gfm(461829354) + part;
        }
        data = data + StringTable2.ResourceText138 + TlvParser2.EncodeTagLength(part.Length / 2) + part;

        if (!DataCodec.IsHexString(data))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        // Replacing receiptData and resetting blockIndex also restarts the shared cursor that a
        // SendDataBlock upload would use.
        receiptData = PacketEncoder.EncodeText(data);
        blockIndex = 0;
        SendReceiptChunk();
    }

    /// <summary>
    /// Command 0x6a with only the prefix.
    /// </summary>
    internal void SendMacRequest()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x6a, new byte[] { (byte)commandPrefix })))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// Pads the value to even length, wraps it under ResourceText064, and checks hex only on the
    /// whole wrapped text. It is sent after the prefix as 0x6c.
    /// </summary>
    internal void SendChecksumRequest(string value)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        string padded = value;
        if (padded.Length % 2 != 0)
        {
            padded = StringTable3.gfm(461829354) + padded;
        }
        string data = StringTable2.ResourceText064 + TlvParser2.EncodeTagLength(padded.Length / 2) + padded;
        if (!DataCodec.IsHexString(data))
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, StringTable3.gfm(461798987));
            return;
        }
        MemoryStream stream = new MemoryStream();
        stream.WriteByte(commandPrefix);
        stream.Write(PacketEncoder.EncodeText(data), 0, data.Length / 2);
        commandHandler.ResetLastCommand();
        if (SendMessage(new CommandMessage((byte)0x6c, stream.ToArray())))
        {
        }
        else
        {
            StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
        }
    }

    /// <summary>
    /// When status is non-empty, it adds one fixed field, gfm(461829231) under ResourceText164.
    /// statusText takes status in every case. The frame is prefix, 0x00, 250, then the fields, sent
    /// as 0x50 without checking the queue result.
    /// </summary>
    internal void SendSignatureRequest(string status)
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        commandHandler.ResetLastCommand();
        string data = string.Empty;
        string field = string.Empty;
        try
        {
            if (status != null && !status.Equals(string.Empty, System.StringComparison.OrdinalIgnoreCase))
            {
                field = DataCodec.FormatField((object)StringTable3.gfm(461829231), StringTable2.ResourceText164);
                if (field != null)
                {
                    data += field;
                }
                else
                {
                    StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
                    return;
                }
            }
        }
        catch (System.Exception)
        {
            StartErrorCodeTask(ErrorCode.INPUT_INVALID, string.Empty);
            return;
        }

        SetStatusText(status);

        byte[] encoded = DataCodec.HexToBytes(data);
        byte[] packet = new byte[3 + encoded.Length];
        System.Array.Copy(encoded, 0, packet, 3, encoded.Length);
        packet[0] = commandPrefix;
        packet[1] = 0x00;
        packet[2] = (byte)250;
        CommandMessage message = new CommandMessage((byte)0x50, packet);
        SendMessage(message);
    }

    /// <summary>
    /// Same test as HasDeviceId, but it also requires the host sink and throws without one.
    /// </summary>
    internal bool IsDeviceIdSet()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return false;
        }
        if (deviceId == null || deviceId.Equals(string.Empty, System.StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Clears status text and device id, and with them the CommandMessage key, but only after the
    /// host-sink check.
    /// </summary>
    internal void ResetClientState()
    {
        if (!EnsureCallbacks(true, true, true))
        {
            return;
        }
        ClearStatusText();
    }

    /// <summary>
    /// Reflects linkMode only. The Start…Link methods set the mode before calling the transport's
    /// connect, so this is true while a connection is still being made.
    /// </summary>
    internal bool IsConnected()
    {
        if (linkMode == ConnectionState.Bluetooth || linkMode == ConnectionState.Usb)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    internal ConnectionState GetLinkMode()
    {
        return linkMode;
    }

    /// <summary>
    /// Entry assembly version followed by a gfm suffix.
    /// </summary>
    internal string GetAppVersion()
    {
        return System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString() + StringTable3.gfm(461772322);
    }

    /// <summary>
    /// Also clears the device id, so every reset, power-off, reboot and shutdown start drops
    /// CommandMessage's key.
    /// </summary>
    internal void ClearStatusText()
    {
        statusText = string.Empty;
        ClearDeviceId();
    }

    internal string GetStatusText()
    {
        return statusText;
    }

    internal void SetStatusText(string text)
    {
        statusText = text;
    }

    /// <summary>
    /// CommandMessage.Encrypted and Key are static, so this affects every message built afterwards.
    /// </summary>
    internal void ClearDeviceId()
    {

        deviceId = string.Empty;
        CommandMessage.Encrypted = false;
        CommandMessage.Key = null;
    }

    internal string GetDeviceId()
    {
        return deviceId;
    }

    /// <summary>
    /// Stores the id and its bytes on CommandMessage, with Encrypted set to true. The id must be hex
    /// text for HexToBytes.
    /// </summary>
    internal void SetDeviceId(string id)
    {

        deviceId = id;
        CommandMessage.Encrypted = true;
        CommandMessage.Key = DataCodec.HexToBytes(deviceId);
    }

    /// <summary>
    /// Null or empty both count as no id.
    /// </summary>
    internal bool HasDeviceId()
    {
        if (deviceId == null)
        {
            return false;
        }
        if (deviceId.Equals(string.Empty))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works only from None. Otherwise it reports BTV2_ALREADY_STARTED on the caller's thread, even
    /// when the active link is USB.
    /// </summary>
    internal void StartBluetoothLink(string address)
    {
        if (linkMode == ConnectionState.None)
        {
            SetLinkMode(ConnectionState.Bluetooth);
            serialClient.ConnectAsync(address);
            return;
        }
        GetCallbacks().OnEvent(ErrorCode.BTV2_ALREADY_STARTED, string.Empty);
    }

    /// <summary>
    /// Closes the serial link and returns to None. Without Bluetooth active it reports
    /// COMM_LINK_UNINITIALIZED on a thread.
    /// </summary>
    internal void StopBluetoothLink()
    {
        if (linkMode == ConnectionState.Bluetooth)
        {
            serialClient.Close();

            SetLinkMode(ConnectionState.None);
            return;
        }
        StartErrorCodeTask(ErrorCode.COMM_LINK_UNINITIALIZED, string.Empty);
    }

    /// <summary>
    /// Works only from None. An active Bluetooth or USB link is reported on the caller's thread
    /// with the matching ALREADY_STARTED code and left as it is.
    /// </summary>
    internal void StartUsbLink()
    {
        if (linkMode == ConnectionState.None)
        {
            SetLinkMode(ConnectionState.Usb);
            // ConfigBytes is reset on USB, so the optional fields that depend on the reader's
            // config are not sent until it is filled again (null sorts lower than any value).
            ConfigBytes = null;
            usbSession.Connect();
            return;
        }
        else if (linkMode == ConnectionState.Bluetooth)
        {
            GetCallbacks().OnEvent(ErrorCode.BTV2_ALREADY_STARTED, string.Empty);
        }
        else if (linkMode == ConnectionState.Usb)
        {
            GetCallbacks().OnEvent(ErrorCode.USB_ALREADY_STARTED, string.Empty);
        }
    }

    /// <summary>
    /// Same as StartUsbLink, but it connects to the named device. It also clears ConfigBytes.
    /// </summary>
    internal void StartUsbLinkWithName(string name)
    {
        if (linkMode == ConnectionState.None)
        {
            SetLinkMode(ConnectionState.Usb);
            ConfigBytes = null;
            usbSession.ConnectTo(name);
            return;
        }
        else if (linkMode == ConnectionState.Bluetooth)
        {
            GetCallbacks().OnEvent(ErrorCode.BTV2_ALREADY_STARTED, string.Empty);
        }
        else if (linkMode == ConnectionState.Usb)
        {
            GetCallbacks().OnEvent(ErrorCode.USB_ALREADY_STARTED, string.Empty);
        }
    }

    /// <summary>
    /// Closes only USB. With Bluetooth active it reports BTV2_ALREADY_STARTED and keeps the link,
    /// so that transport is closed through StopBluetoothLink.
    /// </summary>
    internal void StopLink()
    {
        if (linkMode == ConnectionState.Usb)
        {
            usbSession.Disconnect();
            SetLinkMode(ConnectionState.None);
            return;
        }
        else if (linkMode == ConnectionState.Bluetooth)
        {
            GetCallbacks().OnEvent(ErrorCode.BTV2_ALREADY_STARTED, string.Empty);
        }
        else if (linkMode == ConnectionState.None)
        {
            GetCallbacks().OnEvent(ErrorCode.COMM_LINK_UNINITIALIZED, string.Empty);
        }
    }

    /// <summary>
    /// TrackWorkTask.RunWithTrack uses this to look up one value in the TLV text.
    /// </summary>
    internal static Dictionary<string, string> ParseTlvString(string tlv)
    {
        return TlvParser2.BuildTagDictionary(tlv);
    }

    private void ResetWorker()
    {
        GetCallbacks().OnEvent();
    }

    /// <summary>
    /// Sets the mode to None and clears the staged amounts before the host is told.
    /// </summary>
    private void PowerOffWorker()
    {
        SetLinkMode(ConnectionState.None);
        ResetAmounts();
        GetCallbacks().OnPrompt();
    }

    /// <summary>
    /// Waits 300 ms on this worker thread before notifying the host.
    /// </summary>
    private void RebootWorker()
    {
        System.Threading.Thread.Sleep(300);
        GetCallbacks().OnStatus();
    }

    private void ShutdownWorker()
    {
        SetLinkMode(ConnectionState.None);
        ResetAmounts();
        GetCallbacks().OnMessage();
    }

    /// <summary>
    /// amountRequested is set before the host callback. A SendTransaction made during that callback
    /// on this thread therefore sends the amount data directly.
    /// </summary>
    private void TransactionWorker()
    {
        amountRequested = true;
        GetCallbacks().OnError();
    }

    /// <summary>
    /// Runs SendToggle(true) on its own thread, so the command 12 frame with value 0 is queued off
    /// the caller's thread, and a missing host sink throws there.
    /// </summary>
    private void CancelWorker()
    {
        SendToggle(true);
    }

    private void OpenWorker()
    {
        GetCallbacks().OnDisplay();
    }

    private void CloseWorker()
    {
        GetCallbacks().OnProcess();
    }

    private void WaitWorker()
    {
        GetCallbacks().OnComplete();
    }

    private void ResetAllWorker()
    {
        GetCallbacks().OnConnect();
    }

    private void DisplayClearWorker()
    {
        GetCallbacks().OnReset();
    }

    private void VersionWorker()
    {
        GetCallbacks().OnDisconnect();
    }

    private sealed class TextTask
    {
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnProcess(Text);
        }
    }

    /// <summary>
    /// Carries the code and message that StartErrorCodeTask reports to the host's OnEvent.
    /// </summary>
    private sealed class ErrorCodeTask
    {
        public ErrorCode Code;
        public string Message;
        public DeviceSession2 Owner;

        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Code, Message);
        }
    }

    private sealed class FlagDictionaryTask
    {
        public bool Flag;
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Flag, Values);
        }
    }

    private sealed class StringTask
    {
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnStatus(Text);
        }
    }

    private sealed class ErrorTextTask
    {
        public SlotState Error;
        public string Message;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Error, Message);
        }
    }

    private sealed class DictionaryTask
    {
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnStatus(Values);
        }
    }

    private sealed class SingleTextTask
    {
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnComplete(Text);
        }
    }

    /// <summary>
    /// Uses the aux sink when one is set. Otherwise it reports UNKNOWN with a null message on the
    /// main sink.
    /// </summary>
    private sealed class AuxCompleteTask
    {
        public bool Flag;
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            if (Owner.auxCallbacks != null)
            {
                Owner.auxCallbacks.OnNotify(Flag, Text);
            }
            else
            {
                Owner.GetCallbacks().OnEvent(ErrorCode.UNKNOWN, null);
            }
        }
    }

    /// <summary>
    /// Turns a one-argument display request into the two-argument one by starting another thread
    /// with empty text.
    /// </summary>
    private sealed class DisplayTask
    {
        public DisplayRequest Request;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.StartDisplayWithTask(Request, string.Empty);
        }
    }

    private sealed class BoolTask
    {
        public bool Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnPrompt(Flag);
        }
    }

    private sealed class FlagTask
    {
        public bool Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnStatus(Flag);
        }
    }

    private sealed class NameTask
    {
        public string Name;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnError(Name);
        }
    }

    private sealed class LabelTask
    {
        public string Label;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnReset(Label);
        }
    }

    /// <summary>
    /// Notifies the aux sink only when one is set. When none is set nothing is reported, not even
    /// to the main sink.
    /// </summary>
    private sealed class DictionaryOnlyTask
    {
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;

        internal void Run()
        {
            if (Owner.auxCallbacks != null)
            {
                Owner.auxCallbacks.OnNotify(Values);
            }
        }
    }

    private sealed class RequestTextTask
    {
        public DisplayRequest Request;
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Request, Text);
        }
    }

    private sealed class ReceiptDictTask
    {
        public ReadResult Kind;
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Kind, Values);
        }
    }

    private sealed class ConfigFlagTask
    {
        public bool Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnMessage(Flag);
        }
    }

    private sealed class CardTask
    {
        public CardReadStatus Card;
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Card, Text);
        }
    }

    private sealed partial class TaskDataHolder
    {
        public ReaderEvent Data;
        public DeviceSession2 Owner;
    }

    private sealed class ModeTask
    {
        public wisepad_pcwd_ver1.CheckCardMode Mode;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Mode);
        }
    }

    /// <summary>
    /// Adds a second thread hop; the host receives the request with null values.
    /// </summary>
    private sealed class ReportTask
    {
        public CallbackKind Request;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.StartReportWithTask(Request, null);
        }
    }

    private sealed class RecordTask
    {
        public CardDataType Record;
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Record, Values);
        }
    }

    private sealed class PacketTask
    {
        public AuthResult Packet;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Packet);
        }
    }

    private sealed class ReceiptItemTask
    {
        public SlotBag Receipt;
        public DeviceSession2 Owner;

        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Receipt);
        }
    }

    private sealed class TrackTask
    {
        public bool Flag;
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnPrompt(Flag, Text);
        }
    }

    private sealed partial class ListTask
    {
        public List<string> Items;
        public DeviceSession2 Owner;
    }

    private sealed class IndexTask
    {
        public int Index;
        public bool Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Index, Flag);
        }
    }

    /// <summary>
    /// Sends one chunk prepared by SendPayloadChunkAsync as command 94.
    /// </summary>
    private sealed class PayloadSender
    {
        public System.IO.MemoryStream Stream;
        public DeviceSession2 Owner;
        internal void Run()
        {
            try
            {
                // Waits 100 ms before queuing. Any exception from Sleep is swallowed, so the send
                // still takes place.
                System.Threading.Thread.Sleep(100);
            }
            catch
            {
            }
            // A full queue reports DEVICE_BUSY from this background thread.
            if (Owner.SendMessage(new CommandMessage((byte)94, Stream.ToArray())))
            {
            }
            else
            {
                Owner.StartErrorCodeTask(ErrorCode.DEVICE_BUSY, string.Empty);
            }
        }
    }

    private sealed class DictionaryWorkTask
    {
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;

        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Values);
        }
    }

    private sealed class FlagValuesTask
    {
        public bool Flag;
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnPrompt(Flag, Values);
        }
    }

    private sealed class ReceiptListTask
    {
        public List<SlotBag> Receipts;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Receipts);
        }
    }

    /// <summary>
    /// Holds the flag and TLV text for StartTrackTask. RunPlain forwards them unchanged, and
    /// RunWithTrack reports a masked value through OnPrompt.
    /// </summary>
    private sealed class TrackWorkTask
    {
        public bool Flag;
        public string Text;
        public DeviceSession2 Owner;
        internal void RunPlain()
        {
            Owner.GetCallbacks().OnEvent(Flag, Text);
        }

        /// <summary>
        /// When Flag is false, or the text has no value under the gfm key, it reports false with
        /// empty text. Otherwise every 'f' or 'F' becomes 'X', and the end is trimmed next.
        /// </summary>
        internal void RunWithTrack()
        {
            if (!Flag)
            {
                Owner.GetCallbacks().OnPrompt(false, string.Empty);
                return;
            }
            string track = TextDictionaryExtensions.GetOrDefault(DeviceSession2.ParseTlvString(Text), StringTable3.gfm(461799478));
            if (track == null)
            {
                Owner.GetCallbacks().OnPrompt(false, string.Empty);
                return;
            }
            track = track.Replace('f', 'X').Replace('F', 'X');
            // Removes one character per pass while the text ends with the gfm(461804649) text, so
            // a run of that ending is trimmed entirely.
            while (track.EndsWith(StringTable3.gfm(461804649)))
            {
                track = TextDictionaryExtensions.Slice(track, 0, track.Length - 1);
            }
            Owner.GetCallbacks().OnPrompt(true, track);
        }
    }

    private sealed partial class KeyTask
    {
        public string Key;
        public DeviceSession2 Owner;
    }

    private sealed class SessionTask
    {
        public SessionFlag Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Flag);
        }
    }

    private sealed class ReportDictTask
    {
        public CallbackKind Request;
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;

        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Request, Values);
        }
    }

    private sealed class TextWorkTask
    {
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Text);
        }
    }

    private sealed class DictWorkTask
    {
        public Dictionary<string, string> Values;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnPrompt(Values);
        }
    }

    private sealed class NameWorkTask
    {
        public string Name;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnMessage(Name);
        }
    }

    private sealed partial class TaskDataWorkTask
    {
        public ConfigItem Data;
        public DeviceSession2 Owner;
    }

    private sealed class MessageTask
    {
        public MessageSeverity Severity;
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Severity, Text);
        }
    }

    private sealed class FlagWorkTask
    {
        public bool Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Flag);
        }
    }

    private sealed class TextOnlyTask
    {
        public string Text;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnPrompt(Text);
        }
    }

    private sealed class ErrorTask
    {
        public SlotState Error;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Error);
        }
    }

    private sealed class ToggleTask
    {
        public bool Flag;
        public DeviceSession2 Owner;
        internal void Run()
        {
            Owner.GetCallbacks().OnError(Flag);
        }
    }

    private sealed partial class AmountTask
    {
        public bool Flag;
        public string Text;
        public string Amount;
        public int Length;
        public DeviceSession2 Owner;
    }

    private sealed partial class ToggleFlagTask
    {
        public bool Flag;
        public DeviceSession2 Owner;
    }

    private sealed partial class ObjectTask
    {
        public bool Flag;
        public Dictionary<string, object> Values;
        public DeviceSession2 Owner;
    }
}
