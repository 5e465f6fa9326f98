/*
 * Keeps one process-wide controller between a card terminal and the host application. GetInstance
 * builds it with a TerminalController, a BluetoothManager and a DeviceProfile, and each of these
 * holds a reference back to it. Application commands enter through [Synchronized] methods that
 * pass CheckState and then forward to TerminalController. Connection methods open or close audio,
 * Bluetooth and USB sessions and move the DeviceState field. Results travel back through Raise and
 * Handle methods, each of which starts a Task that calls the IDeviceCallbacks object, so events
 * arrive off the caller's thread in no fixed order. SetCallbacks must come first, or gated
 * commands throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Cryptography;

/// <summary>
/// Instances come only from GetInstance, because the constructor is private. Every collaborator
/// built in the constructor receives this object, so they all share its state, its pending input
/// and its callbacks.
/// </summary>
internal sealed class DeviceController
{
    /// <summary>
    /// Receives every Raise and Invoke event. It is read when each task actually runs, so replacing
    /// it also redirects events that were queued but had not yet started.
    /// </summary>
    private IDeviceCallbacks callbacks;
    /// <summary>
    /// Optional receiver for display results. When it is null, ForwardDisplayResult falls back to a
    /// direct OnError call and ForwardDisplayData drops its data.
    /// </summary>
    private IDisplayCallback displayCallback;
    private TerminalController terminal;
    /// <summary>
    /// Replaced with a fresh instance each time StartAudio opens a session. IsReadyForCommand
    /// consults it only while the terminal's session kind is AUDIO.
    /// </summary>
    private ConfirmationCheck confirmationCheck;
    private BluetoothManager bluetoothManager;
    private DeviceProfile deviceProfile;

    /// <summary>
    /// Serializes the first phase of RunAudioStopLoop, so only one caller can move the state to
    /// STATE_AUDIO_STOPPING and wind down the audio objects.
    /// </summary>
    private readonly object audioStopLock;
    /// <summary>
    /// Guards the pairing of audioPlayer and sessionController in SetAudioCommand and
    /// SetAudioStatus, so the started notification is decided from a consistent pair. StartAudio
    /// and StopAudio null the same fields under the object's own monitor instead of this lock.
    /// </summary>
    private readonly object audioStateLock;
    /// <summary>
    /// Held only around OnRequestSelection and OnRequestSelectApplication, so those two callbacks
    /// never run at the same time as each other.
    /// </summary>
    private readonly object callbackLock;

    /// <summary>
    /// Set to STATE_INITIALIZING by the constructor. CheckState rejects gated commands with
    /// DEVICE_NOT_READY until a SetState call moves it to another value.
    /// </summary>
    private DeviceState state;
    private bool isFirstDelegate;

    private AudioPlayer audioPlayer;
    private SessionController sessionController;
    private StubCapabilities capabilities;
    /// <summary>
    /// Written from outside through SetBusy. CheckState turns it into a BATTERY_LOW rejection
    /// unless the capabilities report mag-stripe support.
    /// </summary>
    private bool busy;
    private bool bluetoothDisconnected;
    /// <summary>
    /// Both pending strings start empty and are reset together by ClearPendingInput in the
    /// constructor and in the connect, disconnect and unplug handlers.
    /// </summary>
    private string pendingInput = string.Empty;
    private string pendingKeyword = string.Empty;

    /// <summary>
    /// Created lazily under instanceLock in GetInstance and never replaced afterwards, so the
    /// context given to the first call is the only one ever used.
    /// </summary>
    private static DeviceController instance = null;
    private static readonly Object instanceLock = new Object();

    internal static Boolean globalFlag = false;
    /// <summary>
    /// Written by several gated commands right before they forward to the terminal, recording the
    /// ResponseMode tied to that command. It is internal, so other classes can read it. A rejected
    /// command leaves it unchanged.
    /// </summary>
    internal ResponseMode checkCardMode;

    /// <summary>
    /// Static, so it is shared rather than held per instance. RaiseUpdateDisplaySettingsProgress
    /// stores each reported value here, and ResetGain sets it back to 0.0 before starting a new
    /// run.
    /// </summary>
    internal static System.Double lastProgress = 0.0;

    internal valsavel_universal.DisplayPromptOption displayPromptOption;

    /// <summary>
    /// The context supplied to the first GetInstance call. HandleUsbConnected writes the attempt
    /// count and the PIN try count into it.
    /// </summary>
    internal TransactionContext usbHost = null;

    /// <summary>
    /// Runs once per process, through GetInstance. The collaborators are built before any event can
    /// be raised. The state is set before the locks exist, which works because SetState uses no
    /// lock.
    /// </summary>
    private DeviceController(TransactionContext context)
    {
        usbHost = context;

        isFirstDelegate = true;
        terminal = new TerminalController(this);
        bluetoothManager = new BluetoothManager(this);
        deviceProfile = new DeviceProfile(this);
        capabilities = new StubCapabilities();
        this.SetState(DeviceState.STATE_INITIALIZING);
        audioStopLock = new Object();
        audioStateLock = new Object();
        callbackLock = new Object();

        audioPlayer = null;
        sessionController = null;
        busy = false;

        // Also clears the DeviceSession encryption key and flag, so the controller starts with no
        // session key.
        ClearPendingInput();
    }

    private void Log(String message) { }

    /// <summary>
    /// Every call returns the same object. The lock ensures creation happens exactly once even when
    /// threads race, and the context argument is ignored after the first call.
    /// </summary>
    internal static DeviceController GetInstance(TransactionContext context)
    {
        lock (instanceLock)
        {
            if (instance == null)
                instance = new DeviceController(context);
            return instance;
        }
    }

    internal IDeviceCallbacks GetCallbacks()
    {
        return callbacks;
    }

    /// <summary>
    /// Must be called before any gated command, because CheckState throws NullReferenceException
    /// when its first flag is set and no callbacks object exists. Passing null makes later gated
    /// commands throw and leaves queued events with no receiver.
    /// </summary>
    internal void SetCallbacks(IDeviceCallbacks delegate1)
    {
        callbacks = delegate1;
        if (isFirstDelegate)
            isFirstDelegate = false;
    }

    internal IDisplayCallback GetDisplayCallback()
    {
        return displayCallback;
    }

    internal void SetDisplayCallback(IDisplayCallback delegate1)
    {
        displayCallback = delegate1;
    }

    /// <summary>
    /// A plain field write with no lock and no transition check, so any state may follow any other.
    /// The log text is built before the assignment, so it records both the old and the new value.
    /// </summary>
    internal void SetState(DeviceState newState)
    {
        this.Log("Key termination event: " + this.state + " -> " + newState);
        this.state = newState;
    }

    /// <summary>
    /// Gate used by nearly every command. The flags select checks, tested in order: include1
    /// requires callbacks (throws if missing); include2 rejects initializing; include5 rejects an
    /// audio start or Bluetooth connect in progress; include6 rejects an audio stop or Bluetooth
    /// disconnect in progress; include3 or include4 apply the busy rule. Each failure raises one
    /// error and returns false. Example: flags (true,true,true,false,true,true), state STATE_IDLE,
    /// an AUDIO session, busy true and no mag-stripe support give BATTERY_LOW and false.
    /// </summary>
    internal Boolean CheckState(Boolean include1, Boolean include2, Boolean include3, Boolean include4, Boolean include5, Boolean include6)
    {
        if (include1 && this.GetCallbacks() == null)
        {
            // This case throws instead of raising an event, because RaiseError delivers through
            // the same missing callbacks object.
            throw new System.NullReferenceException("Controller is not initialized.\nSet a controller to receive events.\n(controllerReference.setDelegate(this))");
        }
        else if (include2 && this.state == DeviceState.STATE_INITIALIZING)
        {
            this.RaiseError(ErrorCode4.DEVICE_NOT_READY, String.Empty);
            return false;
        }
        else if (include5 && (this.state == DeviceState.STATE_AUDIO_STARTING))
        {
            this.RaiseError(ErrorCode4.AUDIO_START_IN_PROGRESS, String.Empty);
            return false;
        }
        else if (include5 && (this.state == DeviceState.STATE_BLUETOOTH_CONNECTING))
        {
            this.RaiseError(ErrorCode4.BLUETOOTH_CONNECT_IN_PROGRESS, String.Empty);
            return false;
        }
        else if (include6 && (this.state == DeviceState.STATE_AUDIO_STOPPING))
        {
            this.RaiseError(ErrorCode4.AUDIO_STOP_IN_PROGRESS, String.Empty);
            return false;
        }
        else if (include6 && (this.state == DeviceState.STATE_BLUETOOTH_DISCONNECTING))
        {
            this.RaiseError(ErrorCode4.BLUETOOTH_DISCONNECT_IN_PROGRESS, String.Empty);
            return false;
        }
        else if (include3)
        {
            // Whenever include3 is set, this branch decides the result, so include4 is only
            // consulted when include3 is false. Here busy blocks only while the session kind is
            // AUDIO; with a Bluetooth or USB session, a busy reader still passes.
            if (this.terminal.GetSessionState() == ConnectionKind.AUDIO && busy && !capabilities.SupportsMagStripe())
            {
                this.RaiseError(ErrorCode4.BATTERY_LOW, String.Empty);
                return false;
            }
            return true;
        }
        else if (include4 && busy && !capabilities.SupportsMagStripe())
        {
            // Unlike the include3 rule, this check ignores the session kind. StartAudio relies on
            // it, so a busy reader without mag-stripe support is refused before any session is
            // examined.
            this.RaiseError(ErrorCode4.BATTERY_LOW, String.Empty);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Returns the same constant on every call and reads no instance state.
    /// </summary>
    internal static AudioChannelMode GetDefaultMode()
    {
        return AudioChannelMode.BASS_THREE_CHANNEL;
    }

    internal Boolean IsBusy()
    {
        return busy;
    }

    internal void SetBusy(Boolean value)
    {
        busy = value;
    }

    /// <summary>
    /// Pure delegation to TlvReader.ParseTagMap. Nothing here validates the input first, so
    /// malformed hex is handled however that parser handles it.
    /// </summary>
    internal static Dictionary<String, String> ParseQueryString(String hexadecimalData)
    {
        return TlvReader.ParseTagMap(hexadecimalData);
    }

    /// <summary>
    /// Serializes a tag-to-value map into one hex string of key, length and value triplets. Keys
    /// are sorted first, so equal maps give equal output whatever their insertion order. List.Sort
    /// uses the default culture-aware string comparer. Entries whose key or value fails
    /// HexCodec.IsHexString are skipped silently, an empty map gives an empty string, and a null
    /// map throws when Keys is read.
    /// </summary>
    internal static String BuildQueryString(Dictionary<String, String> deviceInfoData)
    {
        String contentToAddForCrc = string.Empty;
        List<String> sortedKeys = deviceInfoData.Keys.ToList();
        sortedKeys.Sort();

        // Example: {"9F02":"000000001000", "5A":"1234"} sorts to 5A then 9F02. The output is 5A +
        // IntToHex(2) + 1234 + 9F02 + IntToHex(6) + 000000001000, uppercased at the end.
        for (Int32 bytes = 0; bytes < sortedKeys.Count; bytes++)
        {
            String key = sortedKeys[bytes];
            if (HexCodec.IsHexString(key))
            {
                String value = DictionaryHelper2.GetValue(deviceInfoData, key);
                if (HexCodec.IsHexString(value))
                {
                    // The length written is the value's byte count, its character count divided by
                    // two. Integer division rounds down, so a five-character value would count as
                    // two bytes if IsHexString accepted it.
                    contentToAddForCrc = contentToAddForCrc + key + HexCodec.IntToHex(value.Length / 2) + value;
                }
            }
        }
        // Uppercasing happens once, at the end, so lowercase keys, values or IntToHex digits all
        // come out uppercase.
        return contentToAddForCrc.ToUpperInvariant();
    }

    /// <summary>
    /// One of two setters that complete an audio start. The started notification fires from
    /// whichever setter runs second, once the player reports PLUGGED and the session controller
    /// reports ENABLED. Passing null clears the player and never fires. Calling either setter again
    /// while both conditions still hold fires the notification again.
    /// </summary>
    internal void SetAudioCommand(AudioPlayer audioJackStateUpdater)
    {
        lock (audioStateLock)
        {
            audioPlayer = audioJackStateUpdater;

            if (audioPlayer != null && sessionController != null && audioPlayer.GetState() == AudioPlayer.PlayerState.PLUGGED && sessionController.GetMode() == SessionController.SessionMode.ENABLED)
            {
                NotifyAudioStarted();
            }
        }
    }

    /// <summary>
    /// Mirror of SetAudioCommand for the session controller. The identical condition means the two
    /// setters may arrive in either order.
    /// </summary>
    internal void SetAudioStatus(SessionController volumeLevelUpdater)
    {
        lock (audioStateLock)
        {
            sessionController = volumeLevelUpdater;

            if (audioPlayer != null && sessionController != null && audioPlayer.GetState() == AudioPlayer.PlayerState.PLUGGED && sessionController.GetMode() == SessionController.SessionMode.ENABLED)
            {
                NotifyAudioStarted();
            }
        }
    }

    /// <summary>
    /// Shuts an audio session down in two phases. Phase one, under audioStopLock, marks the state
    /// STATE_AUDIO_STOPPING and tells the session controller and the player to wind down. A second
    /// call made while already stopping returns at once. Phase two polls until the audio objects
    /// report they are done, then hands off to StopAudio.
    /// </summary>
    internal async void RunAudioStopLoop()
    {
        lock (audioStopLock)
        {
            if (this.GetCallbacks() == null)
            {
                throw new System.NullReferenceException("Controller is not initialized.\nSet a controller to receive events.\n(controllerReference.setDelegate(this))");
            }

            this.Log("cleanAudioFileDecoderForced");

            // This check and the SetState below sit under the same lock, so two concurrent calls
            // cannot both pass it.
            if (this.state != DeviceState.STATE_AUDIO_STOPPING)
            {
                this.Log("cleanAudioFileDecoderForced do");

                this.SetState(DeviceState.STATE_AUDIO_STOPPING);
                // Exceptions from Release and from Play are swallowed, so a failure in one object
                // still lets the other be told and the polling phase run.
                try
                {
                    if (sessionController != null)
                    {
                        sessionController.Release();
                    }
                }
                catch (System.Exception) { }

                try
                {
                    if (audioPlayer != null)
                    {
                        audioPlayer.Play();
                    }
                }
                catch (System.Exception) { }
            }
            else
            {
                return;
            }
        }

        // Runs outside the lock, because C# forbids await inside a lock block. The loop polls
        // every 50 ms and has no timeout. It ends as soon as either field is null, the session
        // controller stops being ready, or the player stops being active.
        while (sessionController != null && audioPlayer != null && sessionController.IsReady() && audioPlayer.IsActive())
        {
            await System.Threading.Tasks.Task.Delay(50);
        }

        // StopAudio's CheckState leaves the in-progress flags off, so the STATE_AUDIO_STOPPING set
        // above does not block it. StopAudio then closes the session and moves the state to
        // STATE_IDLE.
        StopAudio();
    }

    /// <summary>
    /// These four helpers open a session through the twelve-argument
    /// TerminalController.CreateSession. Each fills only the slots its transport uses and skips
    /// CheckState. Here the data and iv streams go into the second and fourth slots of a BLUETOOTH
    /// session.
    /// </summary>
    internal void SendRawData(MemoryStream data, MemoryStream iv)
    {
        terminal.CreateSession(ConnectionKind.BLUETOOTH, data, null, iv, null, null, null, false, null, null, null, null);
    }

    /// <summary>
    /// Opens a BLUETOOTH session with the port in the eleventh slot; every other slot stays empty.
    /// </summary>
    internal void ConnectBluetoothPort(LORBETIX_BLUETOOTH.BluetoothPort port)
    {
        terminal.CreateSession(ConnectionKind.BLUETOOTH, null, null, null, null, null, null, false, null, null, port, null);
    }

    /// <summary>
    /// Opens a USB session, passing this controller's DeviceProfile in the last slot.
    /// </summary>
    internal void StartCardPolling()
    {
        terminal.CreateSession(ConnectionKind.USB, null, null, null, null, null, null, false, null, null, null, deviceProfile);
    }

    /// <summary>
    /// Opens a BLUETOOTH_LE session, filling the fifth to ninth slots with the handler, channel
    /// options, response callback, default flag and input object.
    /// </summary>
    internal void SendCardCommand(EmptyHandler pairingScheme, ChannelOptions keyType, ResponseCallback keyIndex, Boolean useDefaultIfNotAvailable, Object inputData)
    {
        terminal.CreateSession(ConnectionKind.BLUETOOTH_LE, null, null, null, pairingScheme, keyType, keyIndex, useDefaultIfNotAvailable, inputData, null, null, null);
    }

    /// <summary>
    /// The state changes synchronously, before the callback task is scheduled. A caller checking
    /// the state right afterwards therefore sees STATE_AUDIO_STARTED even if the application has
    /// not yet been told.
    /// </summary>
    private void NotifyAudioStarted()
    {
        this.SetState(DeviceState.STATE_AUDIO_STARTED);
        new System.Threading.Tasks.Task(InvokeAudioDevicePlugged).Start();
    }

    /// <summary>
    /// Ends an audio session at STATE_IDLE and reports it to the application as
    /// OnDeviceDisconnected.
    /// </summary>
    private void NotifyAudioStopped()
    {
        this.SetState(DeviceState.STATE_IDLE);
        new System.Threading.Tasks.Task(InvokeDeviceDisconnected).Start();
    }

    /// <summary>
    /// Each Raise method follows this pattern: build a Task, start it on the current task
    /// scheduler, and return at once. The callbacks object is fetched inside the task, so it is
    /// whatever is set when the task runs. An exception from the callback stays inside that task.
    /// Two events raised back to back may reach the application in either order.
    /// </summary>
    internal void RaiseApduCommands(List<String> queue)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReceiveApduCommands(queue); }).Start();
    }

    /// <summary>
    /// The state is set and pending input is cleared before the event task starts. By the time
    /// OnBluetoothConnected runs, the new state and the empty keyword are already in place.
    /// </summary>
    internal void HandleBluetoothConnected()
    {
        this.SetState(DeviceState.STATE_BLUETOOTH_CONNECTED);
        ClearPendingInput();
        new System.Threading.Tasks.Task(InvokeBluetoothConnected).Start();
    }

    /// <summary>
    /// Also reached directly from DisconnectBluetooth when the disconnected flag is already set.
    /// Clearing pending input here also drops the DeviceSession encryption key.
    /// </summary>
    internal void HandleBluetoothIdle()
    {
        ClearPendingInput();
        this.SetState(DeviceState.STATE_IDLE);
        new System.Threading.Tasks.Task(InvokeBluetoothDisconnected).Start();
    }

    /// <summary>
    /// Plug and unplug events only notify. Unlike the Handle methods, they leave the state and the
    /// pending input untouched.
    /// </summary>
    internal void RaiseDevicePluggedIn()
    {
        new System.Threading.Tasks.Task(InvokeDevicePluggedIn).Start();
    }

    internal void RaiseDeviceUnplugged()
    {
        new System.Threading.Tasks.Task(InvokeDeviceUnplugged).Start();
    }

    internal void RaiseMsrData(List<String> queue)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReceiveMsrData(queue); }).Start();
    }

    /// <summary>
    /// Clears pending input but leaves the state unchanged. Moving the state out of an audio value
    /// is done by StopAudio.
    /// </summary>
    internal void HandleAudioUnplugged()
    {
        ClearPendingInput();
        new System.Threading.Tasks.Task(InvokeAudioDeviceUnplugged).Start();
    }

    internal void HandleAudioRemoved()
    {
        ClearPendingInput();
        new System.Threading.Tasks.Task(InvokeAudioDeviceRemoved).Start();
    }

    internal void RaiseAudioDeviceChanged()
    {
        new System.Threading.Tasks.Task(InvokeAudioDeviceChanged).Start();
    }

    internal void RaiseDevicePlugged()
    {
        new System.Threading.Tasks.Task(InvokeDevicePlugged).Start();
    }

    /// <summary>
    /// Called once a USB link is up. Both profile values are parsed as base-16 text, so "0A"
    /// becomes 10, and a null string becomes 0. Non-hex text throws FormatException after the state
    /// has already changed and before the connected event is raised.
    /// </summary>
    internal void HandleUsbConnected()
    {
        this.SetState(DeviceState.STATE_USB_CONNECTED);
        ClearPendingInput();
        this.usbHost.SetAttemptCount(System.Convert.ToInt32(deviceProfile.AttemptCountHex, 16));
        this.usbHost.SetPinTryCount(System.Convert.ToInt32(deviceProfile.PinTryCountHex, 16));

        new System.Threading.Tasks.Task(InvokeUsbConnected).Start();
    }

    /// <summary>
    /// Same order as HandleBluetoothIdle: clear pending input, set STATE_IDLE, then notify.
    /// </summary>
    internal void HandleUsbIdle()
    {
        ClearPendingInput();
        this.SetState(DeviceState.STATE_IDLE);
        new System.Threading.Tasks.Task(InvokeUsbDisconnected).Start();
    }

    /// <summary>
    /// The parameter shadows the checkCardMode field, so the lambda captures the argument and not
    /// the field.
    /// </summary>
    internal void RaiseRequestCheckCard(valsavel_universal.CheckCardMode checkCardMode)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestCheckCard(checkCardMode); }).Start();
    }

    /// <summary>
    /// Dispatches InvokeRequestSelectApplication, which holds callbackLock for the whole callback.
    /// </summary>
    internal void RaiseRequestSelectApplication()
    {
        new System.Threading.Tasks.Task(InvokeRequestSelectApplication).Start();
    }

    internal void RaiseRequestOnlineProcess()
    {
        new System.Threading.Tasks.Task(InvokeRequestOnlineProcess).Start();
    }

    internal void RaiseRequestMsrData()
    {
        new System.Threading.Tasks.Task(InvokeRequestMsrData).Start();
    }

    internal void RaiseReceiveInterac()
    {
        new System.Threading.Tasks.Task(InvokeReceiveInterac).Start();
    }

    internal void RaiseReceiveCommandApdu()
    {
        new System.Threading.Tasks.Task(InvokeReceiveCommandApdu).Start();
    }

    internal void RaiseDisplayMessage(DisplayMessage message, string data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestDisplayMessage(message, data); }).Start();
    }

    internal void RaiseRequestSelectAccountType(Int32 counter)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestSelectAccountType(counter); }).Start();
    }

    internal void RaiseUpdateFirmwareResult(LevelSource2 error)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnUpdateFirmwareResult(error); }).Start();
    }

    internal void RaiseRequestUpdateFirmware(FlagSource devicePart)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestUpdateFirmware(devicePart); }).Start();
    }

    internal void RaiseRequestPrintTagged()
    {
        new System.Threading.Tasks.Task(InvokeRequestPrintTagged).Start();
    }

    internal void RaisePrintData(Dictionary<String, String> tlvdata)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReceivePrintData(tlvdata); }).Start();
    }

    internal void RaisePinKey(String posdata)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnPinKey(posdata); }).Start();
    }

    internal void RaiseRequestMerchantSignature()
    {
        new System.Threading.Tasks.Task(InvokeRequestMerchantSignature).Start();
    }

    internal void RaiseLedStatus(sl status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnLedStatus(status); }).Start();
    }

    internal void RaiseStopAudioResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStopAudio(status); }).Start();
    }

    /// <summary>
    /// Argument-carrying events capture their arguments in a lambda. The values passed are the ones
    /// the callback receives, even if the caller reuses its variables afterwards.
    /// </summary>
    internal void RaiseAudioAutoConfigCompleted(Boolean aucLocked)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnAudioAutoConfigCompleted(aucLocked); }).Start();
    }

    internal void RaiseEmvCardDataResult(Boolean success, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnEmvCardDataResult(success, data); }).Start();
    }

    internal void RaiseReadError(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReadError(data); }).Start();
    }

    internal void RaiseBypassAmountConfirmationResult(Int32 second, Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnEnableBypassAmountConfirmation(second, status); }).Start();
    }

    internal void RaiseReadCardResult(List<String> bytes, Boolean word)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReadCardResult(bytes, word); }).Start();
    }

    internal void RaiseRequestBypassAmountConfirmation()
    {
        new System.Threading.Tasks.Task(InvokeRequestBypassAmountConfirmation).Start();
    }

    internal void RaiseFirmwareUpdateBatteryCheck()
    {
        new System.Threading.Tasks.Task(InvokeFirmwareUpdateBatteryCheck).Start();
    }

    internal void RaiseRequestAmountInput(Lorbetix.ValsaVel.ClassicDesktop.AmountInputType amountInputType)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestHandleAmountInput(amountInputType); }).Start();
    }

    internal void RaiseRequestFinalConfirm()
    {
        new System.Threading.Tasks.Task(InvokeRequestFinalConfirm).Start();
    }

    internal void RaiseDisplayMessageResult(String message)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnDisplayMessageResult(message); }).Start();
    }

    internal void RaiseEncryptedCardData(Dictionary<String, String> encryptedData)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnEncryptedCardData(encryptedData); }).Start();
    }

    internal void RaiseStartAudioSyncResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartAudioSync(status); }).Start();
    }

    internal void RaiseMsrDataResult(Boolean status, Dictionary<String, String> ksn)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnMsrData(status, ksn); }).Start();
    }

    internal void RaiseCaptureScreenData(String screenshotData)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnCaptureScreenData(screenshotData); }).Start();
    }

    internal void RaiseStartPairingResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartPairingResult(status); }).Start();
    }

    /// <summary>
    /// The single-item and list overloads of RaiseCheckCardResult call the matching
    /// OnReturnCheckCardResult overloads, chosen at compile time by the argument type.
    /// </summary>
    internal void RaiseCheckCardResult(ParsedFields checkCardRespones)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnCheckCardResult(checkCardRespones); }).Start();
    }

    internal void RaiseCheckCardResult(List<ParsedFields> checkCardResponses)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnCheckCardResult(checkCardResponses); }).Start();
    }

    internal void RaisePosInfoResult(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnGetPosInfoResult(data); }).Start();
    }

    internal void RaiseEmvReportResult(ReaderStatusA data, Dictionary<String, String> encTrack)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnEmvReportResult(data, encTrack); }).Start();
    }

    internal void RaiseReadUltralightResult(Dictionary<String, String> encCardData)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReadMifareUltralightResult(encCardData); }).Start();
    }

    internal void RaiseWriteUltralightResult(Dictionary<String, String> encCardRelatedData)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnWriteMifareUltralightResult(encCardRelatedData); }).Start();
    }

    internal void RaiseWaitingForCardResult(Boolean result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnWaitingForCardResult(result); }).Start();
    }

    internal void RaiseBatteryLevelResult(Boolean result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnGetBatteryLevelResult(result); }).Start();
    }

    internal void RaisePrinterError(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnPrinterError(data); }).Start();
    }

    internal void RaiseStartEmvReason(Boolean status, String emvOption)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartEmvReason(status, emvOption); }).Start();
    }

    internal void RaiseCheckCardReason(Boolean status, String emvOption)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnCheckCardResultReason(status, emvOption); }).Start();
    }

    internal void RaiseTransactionFailedReason(Boolean status, String wrongEmvReason)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnEmvTransactionFailedReason(status, wrongEmvReason); }).Start();
    }

    /// <summary>
    /// The array reference is handed over as is, so changes the caller makes to it before the task
    /// runs are visible to the callback.
    /// </summary>
    internal void RaiseDetectedUsbDevices(String[] devices)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnDetectedUsbDevices(devices); }).Start();
    }

    internal void RaiseApiResult(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnApiResult(data); }).Start();
    }

    internal void RaiseEmvTagData(Dictionary<String, String> emvTags)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnEmvTagData(emvTags); }).Start();
    }

    internal void RaiseCertificateList(String[] base64CertificatesList)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnCertificateList(base64CertificatesList); }).Start();
    }

    internal void RaiseLedsPowerLow(Boolean powerLow)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartLedsPowerLow(powerLow); }).Start();
    }

    internal void RaisePrinterHot()
    {
        new System.Threading.Tasks.Task(InvokePrinterHot).Start();
    }

    internal void RaiseRequestAudioSync()
    {
        new System.Threading.Tasks.Task(InvokeRequestAudioSync).Start();
    }

    internal void RaiseRequestPersistentConfig(OrderSource persistentConfig)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestPersistentConfigData(persistentConfig); }).Start();
    }

    internal void RaiseRequestNfcPpse(ModeCode nfcPpse)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestNfcPpse(nfcPpse); }).Start();
    }

    internal void RaiseLedsFirmwareUpdate(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartLedsFirmwareUpdate(status); }).Start();
    }

    internal void RaiseRequestFinalConfirm(PrioritySource request, Int32 num)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestFinalConfirm(request, num); }).Start();
    }

    internal void RaiseVerifyPinResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnVerifyEncryptedPinResult(status); }).Start();
    }

    internal void RaiseDisableAccountResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnDisableAccountResult(status, data); }).Start();
    }

    internal void RaiseChangePinResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnChangePinResult(status, data); }).Start();
    }

    internal void RaisePowerOnIccResult(Boolean status, String txnType, String txnData, Int32 txnTypeInt)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnPowerOnIccResult(status, txnType, txnData, txnTypeInt); }).Start();
    }

    internal void RaiseTransactionResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTransactionResult(status); }).Start();
    }

    internal void RaiseBatchData(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnBatchData(status, data); }).Start();
    }

    internal void RaiseSetMasterKeyResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnSetMasterKeyResult(status, data); }).Start();
    }

    internal void RaiseReadStandardCardResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReadStandardCardResult(status); }).Start();
    }

    internal void RaiseUpdateAidResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnUpdateAidResult(status, data); }).Start();
    }

    internal void RaiseLedsFirmwareUpdateCancelled(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartLedsFirmwareUpdateAndCancel(status); }).Start();
    }

    internal void RaiseSetTerminalSettingResult(Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnSetTerminalSettingResult(data); }).Start();
    }

    internal void RaiseReaderStatus(ReaderStatusA status, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReaderStatus(status, data); }).Start();
    }

    internal void RaiseReadCardDataResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReadCardDataResult(status, data); }).Start();
    }

    /// <summary>
    /// Delivers the legacy-mode data map to the callback together with the mode that produced it.
    /// </summary>
    internal void RaiseLegacyModeData(LegacyMode mode, Dictionary<String, Object> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnLegacyModeData(mode, data); }).Start();
    }

    internal void RaiseContactlessResult(bool result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnContactlessTransactionResult(result); }).Start();
    }

    internal void RaiseResult(qe kind, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnResult(kind, data); }).Start();
    }

    internal void RaiseProtocolData(ProtocolMode mode, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnProtocolData(mode, data); }).Start();
    }

    internal void RaiseContactlessCancelled(bool result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnContactlessTransactionCanceled(result); }).Start();
    }

    internal void RaiseWriteCardDataResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnWriteCardDataResult(status, data); }).Start();
    }

    /// <summary>
    /// Takes callbackLock inside the task. If the application blocks in OnRequestSelection, a
    /// pending OnRequestSelectApplication waits for it, and the reverse also holds.
    /// </summary>
    internal void RaiseRequestSelection(az selection)
    {
        new System.Threading.Tasks.Task(() =>
        {
            lock (callbackLock)
            {
                GetCallbacks().OnRequestSelection(selection);
            }
        }).Start();
    }

    internal void RaiseSessionData(Dictionary<String, Object> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnSessionData(data); }).Start();
    }

    internal void RaiseOperationResult(Boolean status, Dictionary<String, Object> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnOperationResult(status, data); }).Start();
    }

    internal void RaiseTlvStatus(TlvStatus status, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTlvStatus(status, data); }).Start();
    }

    internal void RaiseConfigData(Dictionary<String, Object> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnConfigData(data); }).Start();
    }

    internal void RaiseSecondaryResult(Boolean status, Dictionary<String, Object> data)
    {
    }

    internal void RaiseSettingsResult(Boolean status, Dictionary<String, Object> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnSettingsResult(status, data); }).Start();
    }

    internal void RaiseCommandResult(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnCommandResult(data); }).Start();
    }

    /// <summary>
    /// Unlike RaiseError, the ErrorCodeA overloads leave the TerminalController prompt, abort and
    /// skip flags as they are.
    /// </summary>
    internal void RaiseErrorA(ErrorCodeA error)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnError(error); }).Start();
    }

    internal void RaiseErrorA(ErrorCodeA error, String message)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnError(error, message); }).Start();
    }

    internal void RaiseStartAudioOutResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartAudioOut(status); }).Start();
    }

    internal void RaiseTlvResults(Dictionary<String, TlvStatus> results)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTlvResults(results); }).Start();
    }

    internal void RaiseTlvCheckResult(Boolean status, Dictionary<String, TlvStatus> results)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTlvCheckResult(status, results); }).Start();
    }

    internal void RaiseTlvStatus(TlvStatus status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTlvStatus(status); }).Start();
    }

    internal void RaiseTlvUpdateResults(Dictionary<String, TlvStatus> results)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTlvUpdateResults(results); }).Start();
    }

    internal void RaiseTlvUpdateResult(Boolean status, Dictionary<String, TlvStatus> results)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTlvUpdateResult(status, results); }).Start();
    }

    internal void RaiseEncryptDataResult(Boolean status, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnEncryptDataResult(status, data); }).Start();
    }

    internal void RaiseKeyUpdateResult(Boolean status, Dictionary<String, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnKeyUpdateResult(status, data); }).Start();
    }

    internal void RaiseIccResult(Boolean status, String first, String second, Int32 value, String third)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnIccResult(status, first, second, value, third); }).Start();
    }

    internal void RaiseIndexedData(Dictionary<Int32, String> data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnIndexedData(data); }).Start();
    }

    /// <summary>
    /// Log text from the device goes to the application's OnReturnLog through the same
    /// fire-and-forget task pattern.
    /// </summary>
    internal void RaiseLog(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnLog(data); }).Start();
    }

    internal void RaiseInjectKeyResult(Boolean status, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnInjectKeyResult(status, data); }).Start();
    }

    internal void RaiseNotification(dx notification)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnNotify(notification); }).Start();
    }

    /// <summary>
    /// The static lastProgress is updated synchronously, so it holds the newest reported value even
    /// before the callback runs.
    /// </summary>
    internal void RaiseUpdateDisplaySettingsProgress(Double progress)
    {
        lastProgress = progress;
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnUpdateDisplaySettingsProgress(progress); }).Start();
    }

    internal void RaisePeripheralWillSleep()
    {
        new System.Threading.Tasks.Task(InvokePeripheralWillSleep).Start();
    }

    internal void RaiseScanQrCodeResult()
    {
        new System.Threading.Tasks.Task(InvokeScanQrCodeResult).Start();
    }

    internal void RaiseRequestPrompt(PromptKind prompt)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestPrompt(prompt); }).Start();
    }

    internal void RaiseTrackDataCancelled()
    {
        new System.Threading.Tasks.Task(InvokeTrackDataCancelled).Start();
    }

    /// <summary>
    /// This method and the next four clear TerminalController.HasPendingPrompt before dispatching,
    /// so the flag is already false when the callback runs.
    /// </summary>
    internal void RaisePromptResult(Boolean result)
    {
        TerminalController.HasPendingPrompt = false;
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnPromptResult(result); }).Start();
    }

    internal void RaiseDisplayDataResult()
    {
        TerminalController.HasPendingPrompt = false;
        new System.Threading.Tasks.Task(InvokeDisplayDataResult).Start();
    }

    internal void RaiseCommandApduResult()
    {
        TerminalController.HasPendingPrompt = false;
        new System.Threading.Tasks.Task(InvokeCommandApduResult).Start();
    }

    internal void RaiseModemSessionMessageResult()
    {
        TerminalController.HasPendingPrompt = false;
        new System.Threading.Tasks.Task(InvokeModemSessionMessageResult).Start();
    }

    internal void RaiseLegacyEnvelope(LegacyEnvelopeState envelopeState, String data)
    {
        TerminalController.HasPendingPrompt = false;
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnLegacyEnvelope(envelopeState, data); }).Start();
    }

    /// <summary>
    /// Resets three TerminalController static flags before dispatching. Every CheckState rejection
    /// is reported through this method, so even a refused command clears the pending-prompt,
    /// aborted and skip-next-response flags.
    /// </summary>
    internal void RaiseError(ErrorCode4 error, String message)
    {
        TerminalController.HasPendingPrompt = false;
        TerminalController.IsAborted = false;
        TerminalController.SkipNextResponse = false;
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnError(error, message); }).Start();
    }

    internal void RaiseRequestLedsBeepOption()
    {
        new System.Threading.Tasks.Task(InvokeRequestLedsBeepOption).Start();
    }

    internal void RaiseRequestCardGuideStyle()
    {
        new System.Threading.Tasks.Task(InvokeRequestCardGuideStyle).Start();
    }

    /// <summary>
    /// Power and battery values travel as the enum values supplied by the caller; nothing here
    /// checks or converts them.
    /// </summary>
    internal void RaisePowerConnected(Lorbetix.ValsaVel.ClassicDesktop.PowerSource powerSource, Lorbetix.ValsaVel.ClassicDesktop.BatteryStatus level)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnPowerConnected(powerSource, level); }).Start();
    }

    internal void RaisePowerSourceChanged(Lorbetix.ValsaVel.ClassicDesktop.PowerSource powerSource)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnPowerSourceChanged(powerSource); }).Start();
    }

    internal void RaiseDeviceReset(Boolean isResetDevice, Lorbetix.ValsaVel.ClassicDesktop.DeviceResetReason reason)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnDeviceReset(isResetDevice, reason); }).Start();
    }

    internal void RaiseBluetoothRssi(Int32 signalStrengthInRssi)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnBluetoothRssi(signalStrengthInRssi); }).Start();
    }

    internal void RaiseFirmwareUpdateBegin()
    {
        new System.Threading.Tasks.Task(InvokeFirmwareUpdateBegin).Start();
    }

    internal void RaiseFirmwareUpdateEnd()
    {
        new System.Threading.Tasks.Task(InvokeFirmwareUpdateEnd).Start();
    }

    internal void RaiseHmacResult(Boolean result, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReceiveHmac(result, data); }).Start();
    }

    internal void RaiseRequestOnlineProcess(LevelSource transactionArgument, Dictionary<String, Object> transaction)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestOnlineProcess(transactionArgument, transaction); }).Start();
    }

    /// <summary>
    /// The audio timeout is reported without any change to the state or the audio fields.
    /// </summary>
    internal void RaiseAudioTimeout()
    {
        new System.Threading.Tasks.Task(InvokeAudioTimeout).Start();
    }

    internal void RaiseBatteryStatus(Int32 batteryStatus, Int32 batteryLevel, String batteryPercentage)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnBatteryStatus(batteryStatus, batteryLevel, batteryPercentage); }).Start();
    }

    internal void RaiseRequestEnableInputAmount(String response)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestEnableInputAmount(response); }).Start();
    }

    internal void RaisePowerSaveTimer(Dictionary<String, Object> result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnPowerSaveTimer(result); }).Start();
    }

    internal void RaiseDeviceInfo(Dictionary<String, String> result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnDeviceInfo(result); }).Start();
    }

    internal void RaiseReadDesfireResult(bool result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReadDesfireResult(result); }).Start();
    }

    internal void RaiseNfcDataExchangeResult(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnNfcDataExchangeResult(data); }).Start();
    }

    /// <summary>
    /// Three overloads forward to the matching OnRequestPrintData overloads. The string and boolean
    /// forms differ only in their second parameter type, which decides the overload at compile
    /// time.
    /// </summary>
    internal void RaiseRequestPrintData(DataTag printDataFormat, String width)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestPrintData(printDataFormat, width); }).Start();
    }

    internal void RaiseRequestPrintData(DataTag printDataFormat, LegacyMode mode, String width)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestPrintData(printDataFormat, mode, width); }).Start();
    }

    internal void RaiseRequestPrintData(DataTag printDataFormat, Boolean isChineseCharSupported)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestPrintData(printDataFormat, isChineseCharSupported); }).Start();
    }

    internal void RaiseStartBeepResult(Int32 beepTimeMs)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStartBeepResult(beepTimeMs); }).Start();
    }

    internal void RaiseReadPairingKeyResult(bool result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnReadPairingKeyResult(result); }).Start();
    }

    internal void RaiseDisplayTextResult(string displayText, Boolean result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnDisplayTextResult(displayText, result); }).Start();
    }

    internal void RaiseRequestTrackData(String result)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnRequestTrackData(result); }).Start();
    }

    internal void RaiseLcdDisplayModeResult(string displayText, string lcdDisplayMode)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnLcdDisplayModeResult(displayText, lcdDisplayMode); }).Start();
    }

    internal void RaiseKeyValue(string key, string value)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnKeyValue(key, value); }).Start();
    }

    internal void RaisePrintResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnPrintResult(status); }).Start();
    }

    internal void RaiseBarcodeResult(Boolean result, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnBarcodeResult(result, data); }).Start();
    }

    internal void RaiseTransferResult(Boolean status, String first, String second)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnTransferResult(status, first, second); }).Start();
    }

    internal void RaiseExchangeResult(Boolean status, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnExchangeResult(status, data); }).Start();
    }

    internal void RaiseUpdateResult(Boolean status, String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnUpdateResult(status, data); }).Start();
    }

    internal void RaiseSignatureResult(Boolean status)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnSignatureResult(status); }).Start();
    }

    internal void RaiseQueryResult(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnQueryResult(data); }).Start();
    }

    internal void RaiseConnectionInfo(String first, String second, String third)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnConnectionInfo(first, second, third); }).Start();
    }

    internal void RaiseStatusText(String data)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnStatusText(data); }).Start();
    }

    /// <summary>
    /// The device-ready event carries no state change in this class; it only runs InvokeDeviceReady
    /// on a new task.
    /// </summary>
    internal void RaiseDeviceReady()
    {
        new System.Threading.Tasks.Task(InvokeDeviceReady).Start();
    }

    internal void RaiseRecord(String first, String second, String third, String fourth)
    {
        new System.Threading.Tasks.Task(() => { GetCallbacks().OnReturnRecord(first, second, third, fourth); }).Start();
    }

    /// <summary>
    /// Runs synchronously on the caller's thread, unlike the Raise methods. Without a display
    /// callback it reports INPUT_OUT_OF_RANGE straight to OnError. That path bypasses RaiseError,
    /// so the TerminalController flags are not reset.
    /// </summary>
    internal void ForwardDisplayResult(Boolean status, String commandApduResult)
    {
        if (displayCallback != null)
        {
            displayCallback.NotifyDisplay(status, commandApduResult);
        }
        else
        {
            this.GetCallbacks().OnError(ErrorCode4.INPUT_OUT_OF_RANGE, String.Empty);
        }
    }

    /// <summary>
    /// With no display callback set, the data is dropped and no error is raised.
    /// </summary>
    internal void ForwardDisplayData(Dictionary<String, String> data)
    {
        if (displayCallback != null) {
            displayCallback.NotifyDisplay(data);
        }
    }

    /// <summary>
    /// Pattern for the gated commands that follow. [MethodImpl(Synchronized)] takes this object's
    /// monitor, so all such methods run one at a time. CheckState with
    /// (true,true,true,false,true,true) then either forwards to the terminal or raises one error
    /// and does nothing. These methods return nothing, so callers learn of a rejection only through
    /// OnError.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendResetCommand()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendResetCommand();
    }

    /// <summary>
    /// Cancellation passes through the same gate. It is refused while an audio start or stop, or a
    /// Bluetooth connect or disconnect, is in progress.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void CancelOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.CancelOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunKsOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunKsOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunFirmwareOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunFirmwareOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunAppOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunAppOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunGlOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunGlOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEbOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunEbOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunQcOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunQcOperation();
    }

    /// <summary>
    /// One of three LoadPageTable overloads, each forwarding to a different terminal method. The
    /// compile-time argument type decides which runs: Object values, String values, or Int32 keys
    /// with string arrays.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void LoadPageTable(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunNsOperation(timeouts);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunAxOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunAxOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunGpOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunGpOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunQgOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunQgOperation(timeouts);
    }


    /// <summary>
    /// Declared public while most siblings are internal. The class itself is internal, so the reach
    /// is the same.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RunSfOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunSfOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SendEncryptedData(String response)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendEncryptedData(response);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunNwOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunNwOperation(timeouts);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunWnOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunWnOperation(timeouts);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunBbOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.RunBbOperation(timeouts);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEjOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunEjOperation(timeouts);
    }

    /// <summary>
    /// The String-valued overload goes to RunOaOperation; the Object-valued one goes to
    /// RunNsOperation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void LoadPageTable(Dictionary<String, String> argument)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunOaOperation(argument);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunSrOperation(String response)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunSrOperation(response);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunWrOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunWrOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunBfOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunBfOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunSvOperation(List<String> commandQueue)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunSvOperation(commandQueue);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunWvOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunWvOperation(timeouts);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunCOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunCOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunBzOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunBzOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEvOperation(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunEvOperation(timeouts);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunOlOperation(String response)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunOlOperation(response);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunHhOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunHhOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDictionaryPayload(Dictionary<String, Object> timeouts)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendDictionaryPayload(timeouts);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunFrOperation(Int32 mode)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunFrOperation(mode);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunRrOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunRrOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunGtOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunGtOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunQkOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunQkOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendSwitchCommand(Int32 mode)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendSwitchCommand(mode);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendSetCommand(Int32 requestType, String content)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendSetCommand(requestType, content);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendSetCommandAlt(Int32 requestType, String content)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendSetCommandAlt(requestType, content);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendFlagRequestTwo()
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.SendFlagRequestTwo();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunQuOperation(Int32 mode)
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.RunQuOperation(mode);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void CancelTransaction()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.CancelTransaction();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunTbOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunTbOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendQueryCommand()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendQueryCommand();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StartSwipeRequest()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.StartSwipeRequest();
    }

    /// <summary>
    /// Reads the integer "mode" entry into TerminalController.LastState and branches on it. Mode 1
    /// sends the map as a prompt request, and any number other than 0 or 1 sets LastState to -1 and
    /// raises INPUT_INVALID. Mode 0 chooses by which keys are present. Text that Convert.ToInt32
    /// cannot parse raises INPUT_INVALID and returns before any branch runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ConfigureNotification(Dictionary<String, String> deviceInfos)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            try
            {
                TerminalController.LastState = System.Convert.ToInt32(DictionaryHelper2.GetValue(deviceInfos, "mode"));
            }
            catch (System.Exception)
            {
                this.RaiseError(ErrorCode4.INPUT_INVALID, "Invalid notification mode" + ResourceStrings.Text06);
                return;
            }

            if (TerminalController.LastState == 0)
            {
                if (deviceInfos.ContainsKey("adhoc"))
                {
                    this.terminal.SendPromptRequest(deviceInfos);
                }
                else if (deviceInfos.ContainsKey("notification") && deviceInfos.ContainsKey("notificationSerialNumber") && deviceInfos.ContainsKey("notificationTime"))
                {
                    // IsBusy is set before the values are copied. Every failure path below lowers
                    // it again and empties all three texts, so no half-set notification is left
                    // behind.
                    TerminalController.IsBusy = true;
                    try
                    {
                        TerminalController.LastResponseText = DictionaryHelper2.GetValue(deviceInfos, "notification");
                        TerminalController.LastErrorText = DictionaryHelper2.GetValue(deviceInfos, "notificationSerialNumber");
                        TerminalController.LastStatusText = DictionaryHelper2.GetValue(deviceInfos, "notificationTime");
                    }
                    catch (System.Exception)
                    {
                        TerminalController.IsBusy = false;
                        TerminalController.LastResponseText = string.Empty;
                        TerminalController.LastErrorText = string.Empty;
                        TerminalController.LastStatusText = string.Empty;
                        this.RaiseError(ErrorCode4.INPUT_INVALID, string.Empty);
                        return;
                    }

                    // The pattern is not anchored, so Match succeeds when at least one hex digit
                    // appears anywhere in the text. Each value must also be non-empty with an even
                    // length, and the serial number must be at least 32 characters. Example:
                    // notification "A1B2" passes, a 31-character serial fails both the length and
                    // the evenness rule, and a time of "123" fails for odd length.
                    var p = new System.Text.RegularExpressions.Regex(@"[0-9A-Fa-f]");
                    if (TerminalController.LastResponseText.Equals(string.Empty) || TerminalController.LastResponseText == null || TerminalController.LastResponseText.Length == 0 || (TerminalController.LastResponseText.Length % 2) == 1 || !p.Match(TerminalController.LastResponseText).Success ||
                        TerminalController.LastErrorText.Equals(string.Empty) || TerminalController.LastErrorText == null || TerminalController.LastErrorText.Length < 32 || (TerminalController.LastErrorText.Length % 2) == 1 || !p.Match(TerminalController.LastErrorText).Success ||
                        TerminalController.LastStatusText.Equals(string.Empty) || TerminalController.LastStatusText == null || TerminalController.LastStatusText.Length == 0 || (TerminalController.LastStatusText.Length % 2) == 1 || !p.Match(TerminalController.LastStatusText).Success
                        )
                    {
                        TerminalController.IsBusy = false;
                        TerminalController.LastResponseText = string.Empty;
                        TerminalController.LastErrorText = string.Empty;
                        TerminalController.LastStatusText = string.Empty;
                        this.RaiseError(ErrorCode4.INPUT_INVALID, string.Empty);
                        return;
                    }
                    // Re-enters the monitor this method already holds, which Monitor allows on the
                    // same thread, and runs CheckState again before forwarding.
                    RunBfOperation();
                }
                else if (deviceInfos.ContainsKey("notificationSerialNumber") && !deviceInfos.ContainsKey("notification"))
                {
                    // Chosen when a serial number is present but no notification text.
                    this.terminal.SendTertiaryPromptRequest(deviceInfos);
                }
                else
                {
                    // An unsupported key combination in mode 0 leaves LastState at -1 instead of
                    // 0, matching the handling of an unknown mode.
                    TerminalController.LastState = -1;
                    this.RaiseError(ErrorCode4.INPUT_INVALID, "Invalid settings");
                }
            }
            else if (TerminalController.LastState == 1)
            {
                this.terminal.SendPromptRequest(deviceInfos);
            }
            else
            {
                TerminalController.LastState = -1;
                this.RaiseError(ErrorCode4.INPUT_INVALID, "Invalid notification");
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEfOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunEfOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendClearRequest()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendClearRequest();
    }

    /// <summary>
    /// Overloaded on the dictionary value type: String values go to RunHOperation, Object values to
    /// RunBbOperation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunBbOperation(Dictionary<String, String> apdus)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunHOperation(apdus);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunCeOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunCeOperation();
    }

    /// <summary>
    /// String values go to SendSecondaryPromptRequest; the Object-valued overload goes to
    /// RunNwOperation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunNwOperation(Dictionary<String, String> apdus)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendSecondaryPromptRequest(apdus);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunMOperation(Dictionary<String, Object> args)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunMOperation(args);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunCjOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunCjOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunCjOperationWithArgs(Dictionary<String, Object> args)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunCjOperationWithArgs(args);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunFgOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunFgOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunFgOperationWithArgs(Dictionary<String, Object> args)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunFgOperationWithArgs(args);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void EnableCardMode()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.EnableCardMode();
    }

    /// <summary>
    /// checkCardMode is written only after the gate passes and just before forwarding, so a
    /// rejected call leaves the previous mode in place. The same holds for every method below that
    /// sets it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendTimedValue(String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.MENU;
            terminal.SendTimedValue(arguments);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendPairValue(String caption, String text)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.MENU;
            terminal.SendPairValue(caption, text);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDefaultTag()
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.NUMBER_INPUTTER;
            terminal.SendDefaultTag();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendHexTag(String initialValue)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.PIN_INPUTTER;
            terminal.SendHexTag(initialValue);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendHexTagList(String valueList)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.PIN_INPUTTER;
            terminal.SendHexTagList(valueList);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDefaultTagList()
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.SELECT_AID_LIST;
            terminal.SendDefaultTagList();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendIntValue(Int32 time)
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.SendIntValue(time);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetDisplayOption(Int32 time)
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.SetDisplayOption(time);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunRfOperation(Dictionary<String, Object> featurePresence)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunRfOperation(featurePresence);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendFinalConfirmResult(bool isAborted)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            terminal.SendFinalConfirmResult(isAborted);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunSOperationWithText(bool isOnline, String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunSOperationWithText(isOnline, data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunRmOperation(bool status)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunRmOperation(status);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunCrOperation(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunCrOperation(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunFmOperation(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunFmOperation(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetPinEntryOrientation(valsavel_universal.PinEntryOrientation result)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SetPinEntryOrientation(result);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunViOperation(String keyString, Int32 mode, Int32 statusBarMessageAction, String statusBarMessage)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunViOperation(keyString, mode, statusBarMessageAction, statusBarMessage);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunAdOperation(Dictionary<String, String> arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunAdOperation(arguments);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunHwOperation(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunHwOperation(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunPaOperation(Int32 type, String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunPaOperation(type, data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetDataAndSend(Byte[] data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SetDataAndSend(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunPfOperation(String sequence)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunPfOperation(sequence);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDisplayFlag(Boolean enable)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendDisplayFlag(enable);
    }

    /// <summary>
    /// The only gated command that returns a result. The &amp;&amp; operator skips the terminal
    /// call when CheckState fails, so false means either a rejected state or a false answer from
    /// TerminalController.SetAmount.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal Boolean SetAmount(Dictionary<String, Object> data)
    {
        return this.CheckState(true, true, true, false, true, true) && terminal.SetAmount(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetPinMode(String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SetPinMode(arguments);
    }

    /// <summary>
    /// Refuses a USB session with ILLEGAL_STATE before CheckState runs. Otherwise progress is reset
    /// to 0.0 before the worker starts, so the progress reports begin from zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ResetGain()
    {
        if (this.GetCurrentStateKind() == ConnectionKind.USB) {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
            return;
        }

        if (this.CheckState(true, true, true, false, true, true))
        {
            lastProgress = 0.0;
            terminal.StartBackgroundWorker();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StartEmv(Dictionary<String, Object> commandData)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.StartEmv(commandData);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendStopRequest()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendStopRequest();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunPkOperation(Dictionary<String, Object> result)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunPkOperation(result);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StartPinEntry(Dictionary<String, Object> result)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.StartPinEntry(result);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendAmountData(Dictionary<String, Object> result)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendAmountData(result);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendCashbackData(Dictionary<String, Object> result)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendCashbackData(result);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendAbortRequest()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendAbortRequest();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendCompleteRequest()
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.SendCompleteRequest();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendSkipRequest()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendSkipRequest();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SendFinishRequest()
    {
        if (this.CheckState(true, true, true, false, true, true)) {
            terminal.SendFinishRequest();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunVnOperation(ParsedFields request)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunVnOperation(request);
    }

    /// <summary>
    /// The String-valued overload sets MENU and sends terminal parameters. The Object-valued
    /// overload forwards to RunEjOperation without touching checkCardMode.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEjOperation(Dictionary<String, String> arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.MENU;
            terminal.SendTerminalParameters(arguments);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendPayloadWithCheck(String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.MENU;
            terminal.SendPayloadWithCheck(arguments);
        }
    }

    /// <summary>
    /// The String-valued overload sets MENU and routes to SendTagValues; the Object-valued overload
    /// goes to RunWvOperation unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunWvOperation(Dictionary<String, String> arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.MENU;
            terminal.SendTagValues(arguments);
        }
    }

    /// <summary>
    /// The String-valued overload sets NUMBER_INPUTTER and routes to SendCredentials; the
    /// Object-valued overload goes to RunEvOperation.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEvOperation(Dictionary<String, String> arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.NUMBER_INPUTTER;
            terminal.SendCredentials(arguments);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendTlvString(String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.PIN_INPUTTER;
            terminal.SendTlvString(arguments);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendPageRecords(Dictionary<String, Object> arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.PIN_INPUTTER;
            terminal.SendPageRecords(arguments);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendPayload(String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.PIN_INPUTTER;
            terminal.SendPayload(arguments);
        }
    }

    /// <summary>
    /// Sets SELECT_AID_LIST and routes to SendNetworkSettings. The Object-valued overload forwards
    /// without touching checkCardMode.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDictionaryPayload(Dictionary<String, String> arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
        {
            checkCardMode = ResponseMode.SELECT_AID_LIST;
            terminal.SendNetworkSettings(arguments);
        }
    }

    /// <summary>
    /// Third LoadPageTable overload, forwarding to the terminal's own LoadPageTable.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void LoadPageTable(Dictionary<Int32, String[]> displayTextList)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.LoadPageTable(displayTextList);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StartPageWrite(String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.StartPageWrite(arguments);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDisplayClear()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendDisplayClear();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendEncodedValue(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendEncodedValue(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendDataString(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendDataString(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendOptionWithValue(DataTag printData, String width)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendOptionWithValue(printData, width);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendOptionOnly(DataTag printData)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendOptionOnly(printData);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendNumericValue(Int32 value)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendNumericValue(value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendFlagRequestOne()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendFlagRequestOne();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunOvOperation(String commandApduResult, String uuid)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunOvOperation(commandApduResult, uuid);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunFbOperation(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunFbOperation(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunQzOperation(String address, String port, String timeoutMs)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunQzOperation(address, port, timeoutMs);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunHqOperation(String type, String arguments)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunHqOperation(type, arguments);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunTgOperation(String type, String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunTgOperation(type, data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendHexString(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendHexString(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunTlOperation(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunTlOperation(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunSjOperation(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunSjOperation(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendStringValue(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendStringValue(data);
    }

    /// <summary>
    /// Returns true only for a non-null, non-empty keyword.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal Boolean HasPendingKeyword()
    {
        if (pendingKeyword == null || pendingKeyword.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Same effect as ClearPendingInput, under the same monitor.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ResetPending()
    {
        ClearPendingInput();
    }

    /// <summary>
    /// Clearing input always clears the keyword too, which in turn switches DeviceSession
    /// encryption off.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ClearPendingInput()
    {
        pendingInput = string.Empty;
        ClearPendingKeyword();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal String GetPendingInput()
    {
        return pendingInput;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetPendingInput(String value)
    {
        pendingInput = value;
    }

    /// <summary>
    /// Keeps DeviceSession in step with pendingKeyword: with no keyword, IsEncrypted is false and
    /// no key bytes are held.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ClearPendingKeyword()
    {
        pendingKeyword = String.Empty;
        DeviceSession.IsEncrypted = false;
        DeviceSession.EncryptionKey = null;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal String GetPendingKeyword()
    {
        return pendingKeyword;
    }

    /// <summary>
    /// Turns session encryption on, using the hex keyword decoded by HexCodec.HexToBytes. The
    /// keyword and the flag are set before decoding. If decoding throws, they are already updated
    /// while EncryptionKey keeps its previous value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetPendingKeyword(String value)
    {
        pendingKeyword = value;
        DeviceSession.IsEncrypted = true;
        DeviceSession.EncryptionKey = HexCodec.HexToBytes(pendingKeyword);
    }

    /// <summary>
    /// Opens an audio session only when no session of any kind exists. Its CheckState uses include4
    /// instead of include3, so a busy reader without mag-stripe support is refused first. Starting
    /// clears the player and the session controller and creates a fresh ConfirmationCheck.
    /// STATE_AUDIO_STARTED comes later, once SetAudioCommand and SetAudioStatus have both supplied
    /// ready objects.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StartAudio()
    {
        if (!this.CheckState(true, true, false, true, true, true))
            return;

        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            this.SetState(DeviceState.STATE_AUDIO_STARTING);
            audioPlayer = null;
            sessionController = null;
            confirmationCheck = new ConfirmationCheck();
            terminal.CreateSession(ConnectionKind.AUDIO, null, null, null, null, null, null, false, null, null, null, null);
        }
        else if (terminal.GetSessionState() == ConnectionKind.AUDIO)
        {
            // With an audio session already open, the call only reports why nothing was started. A
            // state not listed in these branches raises no event.
            if (state == DeviceState.STATE_AUDIO_STARTING)
            {
                this.RaiseError(ErrorCode4.AUDIO_START_IN_PROGRESS, String.Empty);
            }
            else if (state == DeviceState.STATE_AUDIO_STARTED)
            {
                this.RaiseError(ErrorCode4.AUDIO_ALREADY_STARTED, String.Empty);
            }
            else if (state == DeviceState.STATE_AUDIO_STOPPING)
            {
                this.RaiseError(ErrorCode4.AUDIO_STOP_IN_PROGRESS, String.Empty);
            }
        }
        else
        {
            // Any other open session, Bluetooth or USB, makes an audio start illegal.
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    /// <summary>
    /// Same flow as StartAudio(), with the customer data passed in the tenth CreateSession slot.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StartAudio(Dictionary<String, String> customerData)
    {
        if (!this.CheckState(true, true, false, true, true, true))
            return;

        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            this.SetState(DeviceState.STATE_AUDIO_STARTING);
            audioPlayer = null;
            sessionController = null;
            confirmationCheck = new ConfirmationCheck();
            terminal.CreateSession(ConnectionKind.AUDIO, null, null, null, null, null, null, false, null, customerData, null, null);
        }
        else if (terminal.GetSessionState() == ConnectionKind.AUDIO)
        {
            if (state == DeviceState.STATE_AUDIO_STARTING)
            {
                this.RaiseError(ErrorCode4.AUDIO_START_IN_PROGRESS, String.Empty);
            }
            else if (state == DeviceState.STATE_AUDIO_STARTED)
            {
                this.RaiseError(ErrorCode4.AUDIO_ALREADY_STARTED, String.Empty);
            }
            else if (state == DeviceState.STATE_AUDIO_STOPPING)
            {
                this.RaiseError(ErrorCode4.AUDIO_STOP_IN_PROGRESS, String.Empty);
            }
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    /// <summary>
    /// Application-facing stop. Unlike the StopAudio call from RunAudioStopLoop, it keeps the
    /// in-progress checks on, so a second stop during STATE_AUDIO_STOPPING reports
    /// AUDIO_STOP_IN_PROGRESS. The nested StopAudio call re-enters the monitor this method already
    /// holds.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RequestAudioStop()
    {
        if (!this.CheckState(true, true, false, false, true, true))
            return;
        this.StopAudio();
    }

    /// <summary>
    /// Checks only the callbacks and initializing rules. For an audio session, the state passes
    /// through STATE_AUDIO_STOPPING to STATE_IDLE within this call, and the objects are dropped
    /// after the session closes. A NONE session raises ILLEGAL_STATE. A Bluetooth or USB session is
    /// left alone with no event.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StopAudio()
    {
        if (!this.CheckState(true, true, false, false, false, false))
            return;

        if (terminal.GetSessionState() == ConnectionKind.AUDIO)
        {
            this.SetState(DeviceState.STATE_AUDIO_STOPPING);
            terminal.CloseSession(ConnectionKind.AUDIO);
            audioPlayer = null;
            sessionController = null;
            NotifyAudioStopped();
        }
        else if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    /// <summary>
    /// Scans with a device filter only while no session is open. The parameterless overload below
    /// skips that check.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ScanBluetooth(String[] devices)
    {
        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            bluetoothManager.StartScan(devices);
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ScanBluetooth()
    {
        bluetoothManager.StartScan();
    }

    /// <summary>
    /// Moves to STATE_BLUETOOTH_CONNECTING and clears the disconnected flag before asking the
    /// manager. Gated commands are then refused by the include5 rule until the state moves on, for
    /// example through HandleBluetoothConnected.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ConnectBluetooth(Object device)
    {
        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            this.SetState(DeviceState.STATE_BLUETOOTH_CONNECTING);
            bluetoothDisconnected = false;
            bluetoothManager.Connect(device);
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    /// <summary>
    /// The terminal session is closed first in both cases. If the disconnected flag is already set,
    /// idle handling runs here directly; otherwise the manager is asked to disconnect. No
    /// session-kind check runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void DisconnectBluetooth()
    {
        terminal.CloseSession(ConnectionKind.BLUETOOTH);
        if (bluetoothDisconnected)
        {
            HandleBluetoothIdle();
        }
        else
        {
            bluetoothManager.Disconnect();
        }
    }

    /// <summary>
    /// Same session-kind check as the filtered scan, adding a scan time that is passed to the
    /// manager unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ScanBluetooth(String[] devices, Int32 scanTime)
    {
        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            bluetoothManager.StartScan(devices, scanTime);
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void StopBluetoothScan()
    {
        bluetoothManager.StopScan();
    }

    /// <summary>
    /// Unlike the Object overload, this one leaves the state and the disconnected flag untouched. A
    /// PlaceholderType argument selects it at compile time, because it is the more specific
    /// parameter type.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ConnectBluetooth(PlaceholderType device)
    {
        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            bluetoothManager.Connect(device);
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    /// <summary>
    /// Closes the manager before the BLUETOOTH_LE session, the reverse of DisconnectBluetooth's
    /// order.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void CloseBluetoothLe()
    {
        bluetoothManager.Close();
        terminal.CloseSession(ConnectionKind.BLUETOOTH_LE);
    }

    /// <summary>
    /// Opens the USB HID device synchronously while holding the monitor, so other synchronized
    /// calls wait for it. Any status other than TARGET_DEVICE_OPENED returns the state to
    /// STATE_IDLE and raises CONNECT_USB_HID_FAILED with the status name as text, or ERROR_OTHER
    /// for unlisted statuses. On success the state stays STATE_USB_CONNECTING here;
    /// HandleUsbConnected sets STATE_USB_CONNECTED.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ConnectUsb()
    {
        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            this.SetState(DeviceState.STATE_USB_CONNECTING);

            LORBETIX_USB_HID.usb_hid.UsbConnectStatus status = deviceProfile.Connect();
            if (status != LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_OPENED)
            {
                this.SetState(DeviceState.STATE_IDLE);

                if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.HID_CAP_DATA_ACQUIRE_FAIL)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "HID_CAP_DATA_ACQUIRE_FAIL");
                }
                else if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.HID_PREPARSED_DATA_ACQUIRE_FAIL)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "HID_PREPARSED_DATA_ACQUIRE_FAIL");
                }
                else if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_NOT_FOUND)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "TARGET_DEVICE_NOT_FOUND");
                }
                else if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_NOT_OPENED)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "TARGET_DEVICE_NOT_OPENED");
                }
                else
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "ERROR_OTHER");
                }
            }
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }

    /// <summary>
    /// Same flow and error mapping as ConnectUsb, but opens the device at the given path.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void ConnectUsbByPath(String devicePath)
    {
        if (terminal.GetSessionState() == ConnectionKind.NONE)
        {
            this.SetState(DeviceState.STATE_USB_CONNECTING);

            LORBETIX_USB_HID.usb_hid.UsbConnectStatus status = deviceProfile.ConnectByPath(devicePath);
            if (status != LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_OPENED)
            {
                this.SetState(DeviceState.STATE_IDLE);

                if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.HID_CAP_DATA_ACQUIRE_FAIL)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "HID_CAP_DATA_ACQUIRE_FAIL");
                }
                else if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.HID_PREPARSED_DATA_ACQUIRE_FAIL)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "HID_PREPARSED_DATA_ACQUIRE_FAIL");
                }
                else if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_NOT_FOUND)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "TARGET_DEVICE_NOT_FOUND");
                }
                else if (status == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_NOT_OPENED)
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "TARGET_DEVICE_NOT_OPENED");
                }
                else
                {
                    this.RaiseError(ErrorCode4.CONNECT_USB_HID_FAILED, "ERROR_OTHER");
                }
            }
        }
        else
        {
            this.RaiseError(ErrorCode4.ILLEGAL_STATE, String.Empty);
        }
    }


    /// <summary>
    /// Disconnects the device before closing the USB session. No state change, event or
    /// session-kind check happens here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void DisconnectUsb()
    {
        deviceProfile.Disconnect();
        terminal.CloseSession(ConnectionKind.USB);
    }

    /// <summary>
    /// Reports the terminal's session kind, not the DeviceState field; the two are tracked
    /// separately.
    /// </summary>
    internal ConnectionKind GetCurrentStateKind()
    {
        return terminal.GetSessionState();
    }

    /// <summary>
    /// Only audio needs a live confirmation. The other transports count as ready as soon as their
    /// session exists, and NONE is never ready.
    /// </summary>
    internal Boolean IsReadyForCommand()
    {
        if (this.GetCurrentStateKind() == ConnectionKind.AUDIO)
        {
            return confirmationCheck.Confirm();
        }
        else if (this.GetCurrentStateKind() == ConnectionKind.BLUETOOTH)
        {
            return true;
        }
        else if (this.GetCurrentStateKind() == ConnectionKind.BLUETOOTH_LE)
        {
            return true;
        }
        else if (this.GetCurrentStateKind() == ConnectionKind.USB)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    internal String GetVersionString()
    {
        var version = this.GetType().Assembly.GetName().Version;
        return version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString() + " r1";
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendEmptyRequest()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendEmptyRequest();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendMessageText(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendMessageText(data);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunGxOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunGxOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunQoOperation()
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunQoOperation();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RunEnOperation(Boolean enable)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.RunEnOperation(enable);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetCount(int count)
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendRawValue(String data)
    {
        if (this.CheckState(true, true, true, false, true, true))
            terminal.SendRawValue(data);
    }

    /// <summary>
    /// The Invoke methods below are task bodies for parameterless events. Each fetches the
    /// callbacks object when it runs and calls one method on it.
    /// </summary>
    private void InvokeAudioDevicePlugged()
    {
        this.GetCallbacks().OnAudioDevicePlugged();
    }

    private void InvokeDeviceDisconnected()
    {
        this.GetCallbacks().OnDeviceDisconnected();
    }

    private void InvokeBluetoothConnected()
    {
        this.GetCallbacks().OnBluetoothConnected();
    }

    private void InvokeBluetoothDisconnected()
    {
        this.GetCallbacks().OnBluetoothDisconnected();
    }

    private void InvokeDevicePluggedIn()
    {
        this.GetCallbacks().OnDevicePluggedIn();
    }

    private void InvokeDeviceUnplugged()
    {
        this.GetCallbacks().OnDeviceUnplugged();
    }

    private void InvokeAudioDeviceUnplugged()
    {
        this.GetCallbacks().OnAudioDeviceUnplugged();
    }

    private void InvokeAudioDeviceRemoved()
    {
        this.GetCallbacks().OnAudioDeviceRemoved();
    }

    private void InvokeAudioDeviceChanged()
    {
        this.GetCallbacks().OnAudioDeviceChanged();
    }

    private void InvokeDevicePlugged()
    {
        this.GetCallbacks().OnDevicePlugged();
    }

    private void InvokeUsbConnected()
    {
        this.GetCallbacks().OnUsbConnected();
    }

    private void InvokeUsbDisconnected()
    {
        this.GetCallbacks().OnUsbDisconnected();
    }

    /// <summary>
    /// The only Invoke method that takes callbackLock, pairing it with RaiseRequestSelection.
    /// </summary>
    private void InvokeRequestSelectApplication()
    {
        lock (callbackLock)
        {
            this.GetCallbacks().OnRequestSelectApplication();
        }
    }

    private void InvokeRequestOnlineProcess()
    {
        this.GetCallbacks().OnRequestOnlineProcess();
    }

    private void InvokeRequestMsrData()
    {
        this.GetCallbacks().OnRequestMsrData();
    }

    private void InvokeReceiveInterac()
    {
        this.GetCallbacks().OnReceiveInterac();
    }

    private void InvokeReceiveCommandApdu()
    {
        this.GetCallbacks().OnReceiveCommandApdu();
    }

    private void InvokeRequestPrintTagged()
    {
        this.GetCallbacks().OnRequestPrintTagged();
    }

    private void InvokeRequestMerchantSignature()
    {
        this.GetCallbacks().OnRequestMerchantSignature();
    }

    private void InvokeRequestBypassAmountConfirmation()
    {
        this.GetCallbacks().OnRequestBypassAmountConfirmation();
    }

    private void InvokeFirmwareUpdateBatteryCheck()
    {
        this.GetCallbacks().OnFirmwareUpdateBatteryCheck();
    }

    private void InvokeRequestFinalConfirm()
    {
        this.GetCallbacks().OnRequestFinalConfirm();
    }

    private void InvokePrinterHot()
    {
        this.GetCallbacks().OnPrinterHot();
    }

    private void InvokeRequestAudioSync()
    {
        this.GetCallbacks().OnRequestAudioSync();
    }

    private void InvokePeripheralWillSleep()
    {
        this.GetCallbacks().OnPeripheralWillSleep();
    }

    private void InvokeScanQrCodeResult()
    {
        this.GetCallbacks().OnScanQrCodeResult();
    }

    private void InvokeTrackDataCancelled()
    {
        this.GetCallbacks().OnTrackDataCancelled();
    }

    private void InvokeDisplayDataResult()
    {
        this.GetCallbacks().OnDisplayDataResult();
    }

    private void InvokeCommandApduResult()
    {
        this.GetCallbacks().OnCommandApduResult();
    }

    private void InvokeModemSessionMessageResult()
    {
        this.GetCallbacks().OnModemSessionMessageResult();
    }

    private void InvokeRequestLedsBeepOption()
    {
        this.GetCallbacks().OnRequestLedsBeepOption();
    }

    private void InvokeRequestCardGuideStyle()
    {
        this.GetCallbacks().OnRequestCardGuideStyle();
    }

    private void InvokeFirmwareUpdateBegin()
    {
        this.GetCallbacks().OnFirmwareUpdateBegin();
    }

    private void InvokeFirmwareUpdateEnd()
    {
        this.GetCallbacks().OnFirmwareUpdateEnd();
    }

    private void InvokeAudioTimeout()
    {
        this.GetCallbacks().OnAudioTimeout();
    }

    /// <summary>
    /// Reached only through RaiseDeviceReady, on its own task.
    /// </summary>
    private void InvokeDeviceReady()
    {
        this.GetCallbacks().OnDeviceReady();
    }

}
