/*
 * Holds the changing state of one card transaction for a ValsaVelController: card and PIN data,
 * amount, CVM outcome, counters, display, receipt and status text, and a single pending message.
 * Most fields have a plain getter and setter. Reset returns them to their starting values, and the
 * constructor runs it, so a new context and a reset one look the same. Only the pending-message
 * list is accessed under a lock, and the controller and event sink are set once at construction.
 */
using System.Collections.Generic;

using Lorbetix.ValsaVel.ClassicDesktop;

internal sealed partial class TransactionContext
{
    /// <summary>
    /// Guards pendingMessages in AddPendingMessage, TakePendingMessage and ClearPendingMessages.
    /// </summary>
    private readonly object pendingLock = new object();

    private bool isReady;
    private string lastResponse = string.Empty;
    private string lastCommand = string.Empty;
    private TransactionContext.TransactionState state;
    private string pinBlock;
    private bool hasPin;
    private string cardSerial;
    private bool hasCard;
    private string cardNumber;
    private bool isEncrypted;
    private string track2Data;
    /// <summary>
    /// Holds at most one entry, because AddPendingMessage clears the list before adding.
    /// </summary>
    private List<string> pendingMessages;
    private ValsaVelController controller;
    private string amount = string.Empty;
    private bool isOnline;
    private TransactionContext.CvmOutcome outcome;
    private string displayText = string.Empty;
    private bool isCancelled;
    private bool isDone;
    /// <summary>
    /// Stays the same instance across Reset, which calls its own Reset instead of replacing it.
    /// </summary>
    private SessionState requestBuilder;
    private int retryCount;
    private bool isFallback;
    private int pinTryCount;
    private int attemptCount;
    private TransactionContext.TransactionResultCode transactionResult;
    private string receiptData = string.Empty;
    private string statusText = string.Empty;
    private ErrorDetails eventSink;
    private bool isProcessing;
    private string errorMessage = string.Empty;
    private bool currencySymbolEnabled;

    internal TransactionContext(ValsaVelController controller, ErrorDetails eventSink)
    {
        this.controller = controller;
        // The list and SessionState must exist before Reset runs, because Reset clears and resets
        // them.
        pendingMessages = new List<string>();
        requestBuilder = new SessionState();
        this.eventSink = eventSink;
        Reset();
    }

    internal bool GetIsReady()
    {
        return isReady;
    }

    internal void SetIsReady(bool value)
    {
        isReady = value;
    }

    internal string GetLastResponse()
    {
        return lastResponse;
    }

    internal void SetLastResponse(string value)
    {
        lastResponse = value;
    }

    internal string GetLastCommand()
    {
        return lastCommand;
    }

    internal void SetLastCommand(string value)
    {
        lastCommand = value;
    }

    internal TransactionContext.TransactionState GetState()
    {
        return state;
    }

    internal void SetState(TransactionContext.TransactionState value)
    {
        state = value;
    }

    /// <summary>
    /// True only when the current state equals value.
    /// </summary>
    internal bool IsState(TransactionContext.TransactionState value)
    {
        return value == state;
    }

    internal string GetPinBlock()
    {
        return pinBlock;
    }

    internal void SetPinBlock(string value)
    {
        pinBlock = value;
    }

    internal bool GetHasPin()
    {
        return hasPin;
    }

    internal void SetHasPin(bool value)
    {
        hasPin = value;
    }

    internal string GetCardSerial()
    {
        return cardSerial;
    }

    internal void SetCardSerial(string value)
    {
        cardSerial = value;
    }

    internal bool GetHasCard()
    {
        return hasCard;
    }

    internal void SetHasCard(bool value)
    {
        hasCard = value;
    }

    internal string GetCardNumber()
    {
        return cardNumber;
    }

    internal void SetCardNumber(string value)
    {
        cardNumber = value;
    }

    internal bool GetIsEncrypted()
    {
        return isEncrypted;
    }

    internal void SetIsEncrypted(bool value)
    {
        isEncrypted = value;
    }

    internal string GetTrack2Data()
    {
        return track2Data;
    }

    internal void SetTrack2Data(string value)
    {
        track2Data = value;
    }

    /// <summary>
    /// Replaces any waiting message instead of queuing behind it, so only the newest is kept.
    /// </summary>
    internal void AddPendingMessage(string message)
    {
        lock (pendingLock)
        {
            DictionaryHelper.Clear(pendingMessages);
            DictionaryHelper.Add(pendingMessages, message);
        }
    }

    /// <summary>
    /// Removes and returns the waiting message, or returns null if there is none; after one Add, a
    /// second call returns null.
    /// </summary>
    internal string TakePendingMessage()
    {
        lock (pendingLock)
        {
            if (DictionaryHelper.Count(pendingMessages) > 0)
            {
                return DictionaryHelper.RemoveAt(pendingMessages, 0);
            }
            return null;
        }
    }

    internal void ClearPendingMessages()
    {
        lock (pendingLock)
        {
            DictionaryHelper.Clear(pendingMessages);
        }
    }

    /// <summary>
    /// Returns every field except controller and eventSink to its starting value: empty strings,
    /// false, zero, Idle state, Unknown outcome and None result. requestBuilder is reset in place.
    /// </summary>
    internal void Reset()
    {
        lastResponse = string.Empty;
        lastCommand = string.Empty;
        isReady = false;
        state = TransactionContext.TransactionState.Idle;
        pinBlock = string.Empty;
        hasPin = false;
        cardSerial = string.Empty;
        hasCard = false;
        cardNumber = string.Empty;
        isEncrypted = false;
        track2Data = string.Empty;
        DictionaryHelper.Clear(pendingMessages);
        amount = string.Empty;
        isOnline = false;
        outcome = TransactionContext.CvmOutcome.Unknown;
        displayText = string.Empty;
        isCancelled = false;
        isDone = false;
        requestBuilder.Reset();
        retryCount = 0;
        isFallback = false;
        pinTryCount = 0;
        attemptCount = 0;
        transactionResult = TransactionContext.TransactionResultCode.None;
        receiptData = string.Empty;
        statusText = string.Empty;
        isProcessing = false;
        errorMessage = string.Empty;
        currencySymbolEnabled = false;
    }

    internal string GetAmount()
    {
        return amount;
    }

    internal void SetAmount(string value)
    {
        amount = value;
    }

    internal bool GetIsOnline()
    {
        return isOnline;
    }

    internal void SetIsOnline(bool value)
    {
        isOnline = value;
    }

    internal TransactionContext.CvmOutcome GetOutcome()
    {
        return outcome;
    }

    internal void SetOutcome(TransactionContext.CvmOutcome value)
    {
        outcome = value;
    }

    /// <summary>
    /// Maps 0 to NoCvm, 1 to Signature and 2 to OnlinePin; any other code, such as 3 or -1, gives
    /// Unknown.
    /// </summary>
    internal void SetOutcomeFromCode(int code)
    {
        if (code == 0)
        {
            outcome = TransactionContext.CvmOutcome.NoCvm;
            return;
        }
        if (code == 1)
        {
            outcome = TransactionContext.CvmOutcome.Signature;
            return;
        }
        if (code == 2)
        {
            outcome = TransactionContext.CvmOutcome.OnlinePin;
            return;
        }
        outcome = TransactionContext.CvmOutcome.Unknown;
    }

    internal string GetDisplayText()
    {
        return displayText;
    }

    internal void SetDisplayText(string value)
    {
        displayText = value;
    }

    /// <summary>
    /// Adds to the existing text; only Reset or SetDisplayText starts it over.
    /// </summary>
    internal void AppendDisplayText(string value)
    {
        displayText += value;
    }

    internal bool GetIsCancelled()
    {
        return isCancelled;
    }

    internal void SetIsCancelled(bool value)
    {
        isCancelled = value;
    }

    internal bool GetIsDone()
    {
        return isDone;
    }

    internal void SetIsDone(bool value)
    {
        isDone = value;
    }

    internal SessionState GetRequestBuilder()
    {
        return requestBuilder;
    }

    /// <summary>
    /// Replaces the builder, so a later Reset resets the new instance.
    /// </summary>
    internal void SetRequestBuilder(SessionState value)
    {
        requestBuilder = value;
    }

    internal int GetRetryCount()
    {
        return retryCount;
    }

    internal void SetRetryCount(int value)
    {
        retryCount = value;
    }

    /// <summary>
    /// Adds one with no upper limit; SetRetryCount or Reset brings it back down.
    /// </summary>
    internal void IncrementRetryCount()
    {
        retryCount++;
    }

    internal bool GetIsFallback()
    {
        return isFallback;
    }

    internal void SetIsFallback(bool value)
    {
        isFallback = value;
    }

    internal int GetPinTryCount()
    {
        return pinTryCount;
    }

    internal void SetPinTryCount(int value)
    {
        pinTryCount = value;
    }

    internal int GetAttemptCount()
    {
        return attemptCount;
    }

    internal void SetAttemptCount(int value)
    {
        attemptCount = value;
    }

    internal TransactionContext.TransactionResultCode GetTransactionResult()
    {
        return transactionResult;
    }

    internal void SetTransactionResult(TransactionContext.TransactionResultCode value)
    {
        transactionResult = value;
    }

    internal string GetReceiptData()
    {
        return receiptData;
    }

    internal void SetReceiptData(string value)
    {
        receiptData = value;
    }

    /// <summary>
    /// Builds up receipt text over the transaction; only Reset or SetReceiptData clears it.
    /// </summary>
    internal void AppendReceiptData(string value)
    {
        receiptData += value;
    }

    internal string GetStatusText()
    {
        return statusText;
    }

    internal void SetStatusText(string value)
    {
        statusText = value;
    }

    /// <summary>
    /// Follows the same append rule; Reset or SetStatusText clears it.
    /// </summary>
    internal void AppendStatusText(string value)
    {
        statusText += value;
    }

    /// <summary>
    /// The sink is set only in the constructor and has no setter, so it survives Reset.
    /// </summary>
    internal ErrorDetails GetEventSink()
    {
        return eventSink;
    }

    internal bool GetIsProcessing()
    {
        return isProcessing;
    }

    internal void SetIsProcessing(bool value)
    {
        isProcessing = value;
    }

    internal string GetErrorMessage()
    {
        return errorMessage;
    }

    internal void SetErrorMessage(string value)
    {
        errorMessage = value;
    }

    /// <summary>
    /// Set when the reader's user-interface message reports the currency symbol as switched on.
    /// </summary>
    internal void EnableCurrencySymbol(bool value)
    {
        currencySymbolEnabled = value;
    }
}
