using System;
using System.Collections.Generic;

internal sealed class ResultParser : HandlerBase
{
    internal ResultParser(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {

    }

    /// <summary>
    /// Reports a scan result from the track-data tag. In cashback mode, the track data is parsed as
    /// a query string and only a masked value is returned.
    /// </summary>
    internal void ParseResultField(List<TlvNode> records, bool silent)
    {
        var trackData = TlvReader.FindNodeSorted(records, TagTable.TrackData).Value;
        this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786759, PriorityLevels.Normal);
        if ((trackData != null) && (trackData.Length > 0))
        {
            if (TerminalController.IsCashbackEnabled)
            {
                try
                {
                    Dictionary<string, string> fields = DeviceController.ParseQueryString(trackData);
                    string masked = DictionaryHelper2.Get(fields, StringTable3.Get(461795406));
                    if (masked == null)
                    {
                        masked = DictionaryHelper2.Get(fields, StringTable3.Get(461795413));
                    }
                    if (masked == null)
                    {
                        masked = string.Empty;
                    }
                    // Both 'f' and 'F' are turned into 'X', and then the trailing marker is
                    // trimmed one character at a time.
                    masked = masked.Replace('f', 'X').Replace('F', 'X');
                    while (masked.EndsWith(StringTable3.Get(461804649)))
                    {
                        masked = DictionaryHelper2.Substring(masked, 0, masked.Length - 1);
                    }
                    if (!silent)
                    {
                        this.resultSink.RaiseTransactionFailedReason(true, masked);
                    }
                }
                catch (Exception)
                {
                    if (!silent)
                    {
                        this.resultSink.RaiseTransactionFailedReason(false, String.Empty);
                    }
                }
                // In cashback mode, the unmasked track data is never sent, not even when parsing
                // fails.
                return;
            }
            if (!silent)
            {
                this.resultSink.RaiseCheckCardReason(true, trackData);
            }
        }
        else
        {
            if (TerminalController.IsCashbackEnabled)
            {
                if (!silent)
                {
                    this.resultSink.RaiseTransactionFailedReason(false, String.Empty);
                }
            }
            else if (!silent)
            {
                this.resultSink.RaiseCheckCardReason(false, null);
            }
        }
    }
}
