/*
 * Receives terminal callbacks through ITerminalCallbacks and hands nearly every one to a matching
 * method of the DeviceManager held in Sink. Where a callback carries a legacy type, named here
 * through the using aliases, RecordConverter turns it into the manager's type first. Lists and
 * dictionaries of such records are converted item by item into new collections. Apart from Sink
 * the adapter keeps no state, and the manager decides what each forwarded call does. The
 * ErrorCode3 callback is the one place where the adapter itself chooses between two actions.
 */
using System.Collections.Generic;
using ItemRecord = TlvStatus;
using LegacyDisplayMessage = DisplayMessage;
using LegacyEmvCheckMode = wisepad_pcwd_ver1.CheckCardMode;

internal sealed class CallbackAdapter : ITerminalCallbacks
    {

        /// <summary>
        /// Target of every forwarding call. It is read on each callback, so reassigning it
        /// redirects later callbacks. A null manager makes the first callback throw
        /// NullReferenceException.
        /// </summary>
        internal DeviceManager Sink;
        internal CallbackAdapter(DeviceManager manager)
        {
            Sink = manager;
        }

        /// <summary>
        /// The legacy check-card mode is mapped to the manager's own mode type before the
        /// asynchronous check-card start is requested.
        /// </summary>
        void ITerminalCallbacks.OnEvent(LegacyEmvCheckMode mode)
        {
            Sink.StartCheckCardAsync(RecordConverter.ConvertLegacyEmvModeToCheckCardMode(mode));
        }

        void ITerminalCallbacks.OnEvent(ReaderStatusB status, System.Collections.Generic.Dictionary<string, string> dictionary)
        {
            Sink.SendAsyncWithOptions(RecordConverter.ConvertReaderStatusB(status), dictionary);
        }

        void ITerminalCallbacks.OnEvent(bool flag)
        {
            Sink.SendFlagAsync(flag);
        }

        void ITerminalCallbacks.OnEvent(bool flag, System.Collections.Generic.Dictionary<string, string> dictionary)
        {
            Sink.SendFlagAsyncWithOptions(flag, dictionary);
        }

        void ITerminalCallbacks.OnPrompt(bool flag, System.Collections.Generic.Dictionary<string, string> dictionary)
        {
            Sink.SendFlagAsyncWithOptionsB(flag, dictionary);
        }

        void ITerminalCallbacks.OnEvent(RecordC record, string s)
        {
            Sink.SendWqAsync(RecordConverter.ConvertIkToWq(record), s);
        }

        /// <summary>
        /// Three overloads take dictionaries with string, int or object values, and all call
        /// SendBeMapAsync. Overload resolution on the argument type picks the manager method, so
        /// changing a dictionary's value type changes which method runs.
        /// </summary>
        void ITerminalCallbacks.OnEvent(System.Collections.Generic.Dictionary<string, string> dictionary)
        {
            Sink.SendBeMapAsync(dictionary);
        }

        void ITerminalCallbacks.OnEvent(ErrorCodeB error)
        {
            Sink.SendEmAsync(RecordConverter.ConvertErrorCodeB(error));
        }

        /// <summary>
        /// OnResult, OnMessage and OnError with one string each go to a different Send method. The
        /// callback that fires, not the text, decides how the manager treats the string.
        /// </summary>
        void ITerminalCallbacks.OnResult(string s)
        {
            Sink.SendTextAsync(s);
        }

        void ITerminalCallbacks.OnMessage(string s)
        {
            Sink.SendTextAsyncB(s);
        }

        void ITerminalCallbacks.OnError(string s)
        {
            Sink.SendTextAsyncC(s);
        }

        void ITerminalCallbacks.OnEvent(bool flag, string s, string s1, int i)
        {
            Sink.SendDetailedAsyncB(flag, s, s1, i);
        }

        void ITerminalCallbacks.OnResult(bool flag)
        {
            Sink.SendFlagAsyncC(flag);
        }

        void ITerminalCallbacks.OnEvent(bool flag, string s, int i)
        {
            Sink.SendFlagIntAsync(flag, s, i);
        }

        void ITerminalCallbacks.OnEvent(bool flag, string s)
        {
            Sink.SendFlagTextAsync(flag, s);
        }

        void ITerminalCallbacks.OnDisplay(string s)
        {
            Sink.SendCommandWithText(s);
        }

        void ITerminalCallbacks.OnEvent(System.Collections.Generic.Dictionary<int, string> dictionary)
        {
            Sink.SendBeMapAsync(dictionary);
        }

        void ITerminalCallbacks.OnPrompt(bool flag, string s)
        {
            Sink.SendFlagTextAsyncB(flag, s);
        }

        void ITerminalCallbacks.OnResult(bool flag, string s)
        {
            Sink.SendFlagTextAsyncC(flag, s);
        }

        void ITerminalCallbacks.OnPrompt(bool flag, string s, int i)
        {
            Sink.SendFlagTextIntLocal(flag, s, i);
        }

        void ITerminalCallbacks.OnMessage(bool flag)
        {
            Sink.SendFlagLocal(flag);
        }

        void ITerminalCallbacks.OnEvent(RecordWithCount record, string s, int i)
        {
            Sink.SendEiLocal(RecordConverter.ConvertStatusFlagC(record), s, i);
        }

        void ITerminalCallbacks.OnEvent(RecordWithCount record, string s)
        {
            Sink.SendEiTextLocal(RecordConverter.ConvertStatusFlagC(record), s);
        }

        void ITerminalCallbacks.OnResult(System.Collections.Generic.Dictionary<string, string> dictionary)
        {
            Sink.SendBeMapAsyncB(dictionary);
        }

        void ITerminalCallbacks.OnEvent(ItemRecord record)
        {
            Sink.SendBeAsync(RecordConverter.ConvertLegacyLoaderResult(record));
        }

        void ITerminalCallbacks.OnEvent(ItemRecord record, string s)
        {
            Sink.SendBeTextAsync(RecordConverter.ConvertLegacyLoaderResult(record), s);
        }

        void ITerminalCallbacks.OnEvent(System.Collections.Generic.List<string> lsList)
        {
            Sink.SendPxListAsync(lsList);
        }

        void ITerminalCallbacks.OnEvent()
        {
            Sink.SendEmptyCommand();
        }

        void ITerminalCallbacks.OnPrompt()
        {
            Sink.RaisePromptAsync();
        }

        void ITerminalCallbacks.OnProcess(string s)
        {
            Sink.SendTextAsyncE(s);
        }

        void ITerminalCallbacks.OnResult()
        {
            Sink.SendStatusCommand();
        }

        void ITerminalCallbacks.OnComplete(string s)
        {
            Sink.SendTextAsyncF(s);
        }

        void ITerminalCallbacks.OnMessage()
        {
            Sink.SendInfoCommand();
        }

        void ITerminalCallbacks.OnEvent(LegacyDisplayMessage message)
        {
            // The converted UI message goes out with a fixed second argument taken from
            // StringTable3, because this callback carries no text of its own.
            Sink.SendQbTextAsync(RecordConverter.ConvertLegacyMessageToUi(message), StringTable3.Get(461819408));
        }

        void ITerminalCallbacks.OnError()
        {
            Sink.SendResetCommand();
        }


        void ITerminalCallbacks.OnReset(string s)
        {
            Sink.SendTextAsyncG(s);
        }

        void ITerminalCallbacks.OnNotice(string s)
        {
            Sink.SendTextAsyncH(s);
        }

        void ITerminalCallbacks.OnDisplay()
        {
            Sink.SendVersionCommand();
        }

        void ITerminalCallbacks.OnEvent(RecordE record)
        {
            Sink.SendGgAsync(RecordConverter.ConvertStatusFlagA(record));
        }

        void ITerminalCallbacks.OnError(bool flag)
        {
            Sink.SendFlagAsyncE(flag);
        }

        /// <summary>
        /// A session-not-initialized error is not reported. The adapter asks the manager to open
        /// the session and returns, and the string argument is dropped. Every other ErrorCode3
        /// value is converted by ConvertResponseCodeA and forwarded with the text.
        /// </summary>
        void ITerminalCallbacks.OnEvent(ErrorCode3 error, string s)
        {
            if (error == ErrorCode3.SessionNotInitialized)
            {
                Sink.OpenSession();
                return;
            }
            Sink.SendGoTextAsync(RecordConverter.ConvertResponseCodeA(error), s);
        }


        void ITerminalCallbacks.OnProcess()
        {
        }

        /// <summary>
        /// Each ReceiptFields entry is converted, in order, into a PromptTextSet, so order and
        /// length are kept. An empty list forwards an empty list.
        /// </summary>
        void ITerminalCallbacks.OnEvent(List<ReceiptFields> list)
        {
            var list1 = new List<PromptTextSet>();
            for (var i = 0; i < list.Count; i++)
            {
                list1.Add(RecordConverter.ConvertRecordBToReading(list[i]));
            }

            Sink.SendPxListAsync(list1);
        }

        void ITerminalCallbacks.OnEvent(ReceiptFields flag)
        {
            Sink.SendPxAsync(RecordConverter.ConvertRecordBToReading(flag));
        }

        void ITerminalCallbacks.OnEvent(string s)
        {
            Sink.SendTextAsyncI(s);
        }

        void ITerminalCallbacks.OnPrompt(bool flag)
        {
            Sink.SendFlagAsyncD(flag);
        }

        void ITerminalCallbacks.OnPrompt(Dictionary<string, string> dictionaryVar)
        {
            Sink.SendCheckCardMapAsync(dictionaryVar);
        }

        void ITerminalCallbacks.OnPrompt(string s)
        {
            Sink.SendTextAsyncJ(s);
        }

        /// <summary>
        /// Builds a new dictionary with the same keys and each value run through
        /// ConvertLegacyLoaderResult, so the manager never sees legacy results. An empty input
        /// sends an empty map.
        /// </summary>
        void ITerminalCallbacks.OnEvent(Dictionary<string, ItemRecord> dictionary)
        {
            var results = new Dictionary<string, TlvParseResult>();
            foreach (var pair in dictionary)
            {
                results[pair.Key] = RecordConverter.ConvertLegacyLoaderResult(pair.Value);
            }

            Sink.SendBeMapAsync(results);
        }

        void ITerminalCallbacks.OnEvent(Dictionary<string, object> dictionary)
        {
            Sink.SendBeMapAsync(dictionary);
        }
    }
