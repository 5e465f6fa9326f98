using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Turns the TLV records of one reader response into a status report and a result for the host
/// application, choosing the path from the tags present.
/// </summary>
internal sealed class ResponseHandler : HandlerBase
{
    internal ResponseHandler(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {

    }

    /// <summary>
    /// When silent is true, the status is still reported but most results are not sent to the host.
    /// Error notices and the final card result after the cashback check are sent anyway.
    /// </summary>
    internal void ProcessRecords(List<TlvNode> records, bool silent)
    {
        // Every tag is looked up up front; a tag absent from the records yields a null Value, and
        // each branch below treats null as "not sent by the reader".
        string enableState = TlvReader.FindNodeSorted(records, TagTable.EnableState).Value;
        string cardType = TlvReader.FindNodeSorted(records, TagTable.CardType).Value;
        string panData = TlvReader.FindNodeSorted(records, TagTable.PanData).Value;
        string cardHolderData = TlvReader.FindNodeSorted(records, TagTable.CardHolderData).Value;
        string expiryData = TlvReader.FindNodeSorted(records, TagTable.ExpiryData).Value;
        string serviceCode = TlvReader.FindNodeSorted(records, TagTable.ServiceCode).Value;
        string trackStatus = TlvReader.FindNodeSorted(records, TagTable.TrackStatus).Value;
        string track1Data = TlvReader.FindNodeSorted(records, TagTable.Track1Data).Value;
        string track2Data = TlvReader.FindNodeSorted(records, TagTable.Track2Data).Value;
        string track3Data = TlvReader.FindNodeSorted(records, TagTable.Track3Data).Value;
        string auxDataA = TlvReader.FindNodeSorted(records, TagTable.AuxDataA).Value;
        string auxDataB = TlvReader.FindNodeSorted(records, TagTable.AuxDataB).Value;
        string auxDataC = TlvReader.FindNodeSorted(records, TagTable.AuxDataC).Value;
        string payload = TlvReader.FindNodeSorted(records, TagTable.Payload).Value;
        string readStatus = TlvReader.FindNodeSorted(records, TagTable.ReadStatus).Value;
        string messageText = TlvReader.FindNodeSorted(records, TagTable.MessageText).Value;
        string tlvData = TlvReader.FindNodeSorted(records, TagTable.TlvData).Value;
        string formatId = TlvReader.FindNodeSorted(records, TagTable.FormatId).Value;
        string entryMode = TlvReader.FindNodeSorted(records, TagTable.EntryMode).Value;
        string nameData = TlvReader.FindNodeSorted(records, TagTable.NameData).Value;
        string accountData = TlvReader.FindNodeSorted(records, TagTable.AccountData).Value;
        string track1Length = TlvReader.FindNodeSorted(records, TagTable.Track1Length).Value;
        string track2Length = TlvReader.FindNodeSorted(records, TagTable.Track2Length).Value;
        string track3Length = TlvReader.FindNodeSorted(records, TagTable.Track3Length).Value;
        string ksn = TlvReader.FindNodeSorted(records, TagTable.Ksn).Value;
        string altNameData = TlvReader.FindNodeSorted(records, TagTable.AltNameData).Value;
        string auxDataD = TlvReader.FindNodeSorted(records, TagTable.AuxDataD).Value;
        string extraFields = TlvReader.FindNodeSorted(records, TagTable.ExtraFields).Value;
        string labelA = TlvReader.FindNodeSorted(records, TagTable.LabelA).Value;
        string labelB = TlvReader.FindNodeSorted(records, TagTable.LabelB).Value;
        // Labels are normalized to empty strings here so that the later empty checks never see
        // null.
        labelA = labelA == null ? string.Empty : HexCodec.Normalize(labelA);
        labelA = labelA.Replace(StringTable3.Get(461795791), string.Empty);
        labelB = labelB == null ? string.Empty : HexCodec.Normalize(labelB);
        string encryptionMode = TlvReader.FindNodeSorted(records, TagTable.EncryptionMode).Value;
        string noteData = TlvReader.FindNodeSorted(records, TagTable.NoteData).Value;
        string altKsn = TlvReader.FindNodeSorted(records, TagTable.AltKsn).Value;
        string resultCode = TlvReader.FindNodeSorted(records, TagTable.ResultCode).Value;
        string keyFlags = TlvReader.FindNodeSorted(records, TagTable.KeyFlags).Value;
        string keyValueA = TlvReader.FindNodeSorted(records, TagTable.KeyValueA).Value;
        string keyValueB = TlvReader.FindNodeSorted(records, TagTable.KeyValueB).Value;
        string keyValueC = TlvReader.FindNodeSorted(records, TagTable.KeyValueC).Value;
        string deactivation = TlvReader.FindNodeSorted(records, TagTable.Deactivation).Value;
        string altTrackStatus = TlvReader.FindNodeSorted(records, TagTable.AltTrackStatus).Value;
        string applicationTag = TlvReader.FindNodeSorted(records, TagTable.ApplicationTag).Value;
        string noteExtra = TlvReader.FindNodeSorted(records, TagTable.NoteExtra).Value;
        string diagnosticA = TlvReader.FindNodeSorted(records, TagTable.DiagnosticA).Value;
        string diagnosticB = TlvReader.FindNodeSorted(records, TagTable.DiagnosticB).Value;
        string diagnosticC = TlvReader.FindNodeSorted(records, TagTable.DiagnosticC).Value;
        string diagnosticD = TlvReader.FindNodeSorted(records, TagTable.DiagnosticD).Value;
        string diagnosticE = TlvReader.FindNodeSorted(records, TagTable.DiagnosticE).Value;
        string diagnosticF = TlvReader.FindNodeSorted(records, TagTable.DiagnosticF).Value;
        // Only the diagnostic tags that are present are re-encoded as TLV, in fixed A to F order,
        // and the diagnostics are initialized only when at least one was present.
        string diagnostics = string.Empty;
        if (diagnosticA != null)
        {
            diagnostics = diagnostics + HexCodec.BuildTlv(TagTable.DiagnosticA, diagnosticA);
        }
        if (diagnosticB != null)
        {
            diagnostics = diagnostics + HexCodec.BuildTlv(TagTable.DiagnosticB, diagnosticB);
        }
        if (diagnosticC != null)
        {
            diagnostics = diagnostics + HexCodec.BuildTlv(TagTable.DiagnosticC, diagnosticC);
        }
        if (diagnosticD != null)
        {
            diagnostics = diagnostics + HexCodec.BuildTlv(TagTable.DiagnosticD, diagnosticD);
        }
        if (diagnosticE != null)
        {
            diagnostics = diagnostics + HexCodec.BuildTlv(TagTable.DiagnosticE, diagnosticE);
        }
        if (diagnosticF != null)
        {
            diagnostics = diagnostics + HexCodec.BuildTlv(TagTable.DiagnosticF, diagnosticF);
        }
        if (!DictionaryHelper2.AreEqual(diagnostics, string.Empty))
        {
            Diagnostics2.Initialize(diagnostics);
        }
        // Deactivation is applied before any result is sent, and only when a command context
        // exists.
        if (HexCodec.IsNotEmpty(deactivation) && (this.commandContext != null))
        {
            this.commandContext.Deactivate();
        }
        bool hasApplication = HexCodec.HasValue(applicationTag);
        applicationTag = HexCodec.Strip(applicationTag);
        // A response carrying this terminal's own application id ends processing after a normal
        // status report, and no card data is sent.
        if (hasApplication && DictionaryHelper2.AreEqual(applicationTag, TerminalController.ApplicationId))
        {
            this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
            return;
        }
        try
        {
            // Result code 2 is a separate path. Its card type is read as hex and its result always
            // returns from inside this block.
            if ((resultCode != null) && (IntParser.ParseInt(resultCode) == 2))
            {
                TerminalController.IsAborted = false;
                if (cardType == null)
                {
                    // With result code 2 and no card type, the read is reported as failed.
                    this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
                    return;
                }
                int keyType = IntParser.ParseInt(cardType, 16);
                Dictionary<string, string> keyData = null;
                ReaderStatusA keyStatus;
                switch (keyType)
                {
                    case 0:
                        keyStatus = ReaderStatusA.Uninitialized;
                        break;

                    case 2:
                        keyStatus = ReaderStatusA.Tdes;
                        if (keyData == null)
                        {
                            keyData = new Dictionary<string, string>();
                        }
                        if (track1Length != null)
                        {
                            DictionaryHelper2.Put(keyData, ResourceStrings.Text16, Convert.ToString(IntParser.ParseInt(track1Length, 16)));
                        }
                        else
                        {
                            DictionaryHelper2.Put(keyData, ResourceStrings.Text16, string.Empty);
                        }
                        if (track2Length != null)
                        {
                            DictionaryHelper2.Put(keyData, ResourceStrings.Text17, Convert.ToString(IntParser.ParseInt(track2Length, 16)));
                        }
                        else
                        {
                            DictionaryHelper2.Put(keyData, ResourceStrings.Text17, string.Empty);
                        }
                        if (track3Length != null)
                        {
                            DictionaryHelper2.Put(keyData, ResourceStrings.Text18, Convert.ToString(IntParser.ParseInt(track3Length, 16)));
                        }
                        else
                        {
                            DictionaryHelper2.Put(keyData, ResourceStrings.Text18, string.Empty);
                        }
                        // The flags need at least three bytes because bytes 0 to 2 are indexed
                        // below. Anything shorter, or missing, is replaced by three zero bytes,
                        // which selects the default names and normalized values.
                        byte[] flags;
                        if (HexCodec.IsNotEmpty(keyFlags))
                        {
                            flags = HexCodec.ToBytes(keyFlags);
                            if (flags.Length < 3)
                            {
                                flags = new byte[3];
                            }
                        }
                        else
                        {
                            flags = new byte[3];
                        }
                        string keyNameA = ResourceStrings.Text10;
                        // Bit 0 of each flag byte selects the alternate key name for that slot.
                        if ((flags[0] & 1) == 1)
                        {
                            keyNameA = ResourceStrings.Text13;
                        }
                        string keyNameB = ResourceStrings.Text11;
                        if ((flags[1] & 1) == 1)
                        {
                            keyNameB = ResourceStrings.Text14;
                        }
                        string keyNameC = ResourceStrings.Text12;
                        if ((flags[2] & 1) == 1)
                        {
                            keyNameC = ResourceStrings.Text15;
                        }
                        if (HexCodec.IsNotEmpty(keyValueA))
                        {
                            try
                            {
                                // Bit 1 set means the value is stored as received. Otherwise it is
                                // normalized, and a normalize failure stores an empty string
                                // instead of aborting the result.
                                if ((flags[0] & 2) == 2)
                                {
                                    DictionaryHelper2.Put(keyData, keyNameA, keyValueA);
                                }
                                else
                                {
                                    DictionaryHelper2.Put(keyData, keyNameA, HexCodec.Normalize(keyValueA));
                                }
                            }
                            catch (Exception)
                            {
                                DictionaryHelper2.Put(keyData, keyNameA, string.Empty);
                            }
                        }
                        else
                        {
                            DictionaryHelper2.Put(keyData, keyNameA, string.Empty);
                        }
                        if (HexCodec.IsNotEmpty(keyValueB))
                        {
                            try
                            {
                                if ((flags[1] & 2) == 2)
                                {
                                    DictionaryHelper2.Put(keyData, keyNameB, keyValueB);
                                }
                                else
                                {
                                    DictionaryHelper2.Put(keyData, keyNameB, HexCodec.Normalize(keyValueB));
                                }
                            }
                            catch (Exception)
                            {
                                DictionaryHelper2.Put(keyData, keyNameB, string.Empty);
                            }
                        }
                        else
                        {
                            DictionaryHelper2.Put(keyData, keyNameB, string.Empty);
                        }
                        if (HexCodec.IsNotEmpty(keyValueC))
                        {
                            try
                            {
                                if ((flags[2] & 2) == 2)
                                {
                                    DictionaryHelper2.Put(keyData, keyNameC, keyValueC);
                                }
                                else
                                {
                                    DictionaryHelper2.Put(keyData, keyNameC, HexCodec.Normalize(keyValueC));
                                }
                            }
                            catch (Exception)
                            {
                                DictionaryHelper2.Put(keyData, keyNameC, string.Empty);
                            }
                        }
                        else
                        {
                            DictionaryHelper2.Put(keyData, keyNameC, string.Empty);
                        }
                        if (HexCodec.IsNotEmpty(formatId))
                        {
                            DictionaryHelper2.Put(keyData, StringTable3.Get(461825025), HexCodec.Normalize(formatId));
                        }
                        break;

                    case 248:
                        keyStatus = ReaderStatusA.Extended;
                        break;

                    case 254:
                        keyStatus = ReaderStatusA.Ticket;
                        break;

                    // An unknown card type under result code 2 is reported as failed and nothing
                    // is sent to the host.
                    default:
                        this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
                        return;
                }
                this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                if (!silent)
                {
                    // The host always receives a dictionary, never null, even for types that
                    // collect no key data.
                    if (keyData == null)
                    {
                        keyData = new Dictionary<string, string>();
                    }
                    this.resultSink.RaiseEmvReportResult(keyStatus, keyData);
                }
                return;
            }
        }
        catch (Exception)
        {
            this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
            return;
        }
        // The entry-mode result is sent first, and processing then continues to the enable-state
        // or card-type handling below.
        if (entryMode != null)
        {
            ProtocolMode mode;
            // Convert.ToInt32 with base 16 throws on non-hex text, and this call sits outside any
            // try block.
            switch (Convert.ToInt32(entryMode, 16))
            {
                case 0:
                    mode = ProtocolMode.None;
                    break;

                case 1:
                    mode = ProtocolMode.Insert;
                    break;

                case 2:
                    mode = ProtocolMode.Tap;
                    break;

                case 3:
                    mode = ProtocolMode.Manual;
                    break;

                case 4:
                    mode = ProtocolMode.Swipe;
                    break;

                case 5:
                    mode = ProtocolMode.Fallback;
                    break;

                case 6:
                    mode = ProtocolMode.Contactless;
                    break;

                // Entry mode 7 sends a notice to the host even when silent is set, and it ends
                // processing.
                case 7:
                    this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                    this.resultSink.RaiseError(ErrorCode4.Notice, string.Empty);
                    return;

                default:
                    this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
                    this.resultSink.RaiseError(ErrorCode4.Unsupported, StringTable3.Get(461795802));
                    return;
            }
            if (!silent)
            {
                this.resultSink.RaiseProtocolData(mode, new Dictionary<string, string>());
            }
        }
        // Enable state takes precedence over card type. When both are present, no card data is
        // produced.
        if (enableState != null)
        {
            try
            {
                bool enabled;
                switch (Convert.ToInt32(enableState, 16))
                {
                    // A value of 0 means enabled and 1 means disabled; any other value is reported
                    // as a failure.
                    case 0:
                        enabled = true;
                        break;

                    case 1:
                        enabled = false;
                        break;

                    default:
                        this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
                        return;
                }
                this.statusNotifier.SendRawRequest(ConstantTable.Blob461786611, PriorityLevels.Normal, HexCodec.ToBytes(StringTable3.Get(461795829)));
                if (!silent)
                {
                    this.resultSink.RaiseStartAudioSyncResult(enabled);
                }
            }
            catch (Exception)
            {
                this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
            }
        }
        else if (cardType != null)
        {
            try
            {
                int typeCode = Convert.ToInt32(cardType, 16);
                Dictionary<string, string> cardData = null;
                ReaderStatusA status;
                switch (typeCode)
                {
                    case 0:
                        status = ReaderStatusA.Uninitialized;
                        break;

                    case 1:
                        status = ReaderStatusA.Encrypted;
                        break;

                    case 2:
                        status = ReaderStatusA.Tdes;
                        if (payload != null)
                        {
                            // When the payload reader flags an error, an error is sent to the host
                            // even in silent mode, and processing stops.
                            RecordParser reader = new RecordParser(HexCodec.ToBytes(payload), null);
                            if (reader.HasError)
                            {
                                this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                                this.resultSink.RaiseError(ErrorCode4.PayloadError, ServiceLabels.ServiceLabel19);
                                return;
                            }
                            cardData = reader.ToDictionary();
                            // For one card kind, the cardholder data and service code are
                            // required. Cardholder data is round-tripped through bytes and stored
                            // under the PAN key, and the service code is cut to its first three
                            // characters.
                            if (DictionaryHelper2.Get(cardData, UiText.LookupText124).Equals(StringTable3.Get(461795584)))
                            {
                                if ((cardHolderData == null) || (serviceCode == null))
                                {
                                    this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                                    return;
                                }
                                cardData.Add(StringTable3.Get(461799478), HexCodec.FromBytes(HexCodec.ToBytes(cardHolderData)));
                                cardData.Add(StringTable3.Get(461799542), DictionaryHelper2.Substring(serviceCode, 0, 3));
                            }
                        }
                        if (cardData == null)
                        {
                            cardData = new Dictionary<string, string>();
                        }
                        // The card kind is written back even when empty, so later Equals calls and
                        // host consumers always find the key.
                        string cardKind = string.Empty;
                        if (cardData.ContainsKey(UiText.LookupText124))
                        {
                            cardKind = DictionaryHelper2.Get(cardData, UiText.LookupText124);
                        }
                        DictionaryHelper2.Put(cardData, UiText.LookupText124, cardKind);
                        if (nameData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800201), nameData);
                        }
                        // Alternate name data is written after name data and overwrites it when
                        // both are present.
                        if (altNameData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800201), altNameData);
                        }
                        if (panData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799478), ConfigBuilder.Format(panData));
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461799478)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799478), string.Empty);
                        }
                        if (accountData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799494), HexCodec.Normalize(accountData));
                        }
                        // Cardholder data goes under the PAN key for the special card kind, and
                        // under the account key for every other kind.
                        if (cardHolderData != null)
                        {
                            if (cardKind.Equals(StringTable3.Get(461795584)))
                            {
                                DictionaryHelper2.Put(cardData, StringTable3.Get(461799478), HexCodec.Normalize(cardHolderData));
                            }
                            else
                            {
                                DictionaryHelper2.Put(cardData, StringTable3.Get(461799494), HexCodec.Normalize(cardHolderData));
                            }
                        }
                        if (expiryData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799523), HexCodec.Normalize(expiryData));
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461799523)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799523), string.Empty);
                        }
                        if (serviceCode != null)
                        {
                            // A service code of four or more characters is cut to three. A shorter
                            // code is kept as is, for example "201" stays "201".
                            if (serviceCode.Length >= 4)
                            {
                                serviceCode = DictionaryHelper2.Substring(serviceCode, 0, 3);
                            }
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799542), serviceCode);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461799542)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799542), string.Empty);
                        }
                        if (trackStatus != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799500), trackStatus);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461799500)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799500), string.Empty);
                        }
                        if (readStatus != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461802716), readStatus);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461802716)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461802716), string.Empty);
                        }
                        // An empty track entry is added only when no track data and none of the
                        // three related track keys came from the payload. This avoids adding empty
                        // fields next to data already held under those keys.
                        if (track1Data != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800226), track1Data);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800226)) && !cardData.ContainsKey(StringTable3.Get(461800215)) && !cardData.ContainsKey(StringTable3.Get(461800242)) && !cardData.ContainsKey(StringTable3.Get(461800269)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800226), string.Empty);
                        }
                        if (track2Data != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800253), track2Data);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800253)) && !cardData.ContainsKey(StringTable3.Get(461800215)) && !cardData.ContainsKey(StringTable3.Get(461800242)) && !cardData.ContainsKey(StringTable3.Get(461800269)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800253), string.Empty);
                        }
                        if (track3Data != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800280), track3Data);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800280)) && !cardData.ContainsKey(StringTable3.Get(461800215)) && !cardData.ContainsKey(StringTable3.Get(461800242)) && !cardData.ContainsKey(StringTable3.Get(461800269)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800280), string.Empty);
                        }
                        // Track lengths arrive as hex and are stored as decimal text, for example
                        // "4F" becomes "79".
                        if (track1Length != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800324), Convert.ToString(Convert.ToInt32(track1Length, 16)));
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800324)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800324), string.Empty);
                        }
                        if (track2Length != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800345), Convert.ToString(Convert.ToInt32(track2Length, 16)));
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800345)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800345), string.Empty);
                        }
                        if (track3Length != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800366), Convert.ToString(Convert.ToInt32(track3Length, 16)));
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800366)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800366), string.Empty);
                        }
                        if (ksn != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800387), ksn);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461800387)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800387), string.Empty);
                        }
                        // A non-empty alternate KSN overrides the primary KSN.
                        if (HexCodec.IsNotEmpty(altKsn))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461800387), altKsn);
                        }
                        if (auxDataA != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795599), HexCodec.Normalize(auxDataA));
                        }
                        if (auxDataB != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795628), HexCodec.Normalize(auxDataB));
                        }
                        if (auxDataC != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461825213), auxDataC);
                        }
                        if (auxDataD != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795664), auxDataD);
                        }
                        // For these card kinds, a track whose length equals the marker value has
                        // its data cleared. Matching track-status and service-code markers are
                        // also blanked.
                        if (cardKind.Equals(StringTable3.Get(461795470)) || cardKind.Equals(StringTable3.Get(461795477)) || cardKind.Equals(StringTable3.Get(461795484)) || cardKind.Equals(StringTable3.Get(461795499)) || cardKind.Equals(StringTable3.Get(461795506)))
                        {
                            if (DictionaryHelper2.Get(cardData, StringTable3.Get(461800324)).Equals(StringTable3.Get(461829354)))
                            {
                                if (cardData.ContainsKey(StringTable3.Get(461800226)))
                                {
                                    DictionaryHelper2.Put(cardData, StringTable3.Get(461800226), string.Empty);
                                }
                                if (cardData.ContainsKey(StringTable3.Get(461800215)))
                                {
                                    DictionaryHelper2.Put(cardData, StringTable3.Get(461800215), string.Empty);
                                }
                            }
                            if (DictionaryHelper2.Get(cardData, StringTable3.Get(461800345)).Equals(StringTable3.Get(461829354)))
                            {
                                if (cardData.ContainsKey(StringTable3.Get(461800253)))
                                {
                                    DictionaryHelper2.Put(cardData, StringTable3.Get(461800253), string.Empty);
                                }
                                if (cardData.ContainsKey(StringTable3.Get(461800242)))
                                {
                                    DictionaryHelper2.Put(cardData, StringTable3.Get(461800242), string.Empty);
                                }
                            }
                            if (DictionaryHelper2.Get(cardData, StringTable3.Get(461800366)).Equals(StringTable3.Get(461829354)))
                            {
                                if (cardData.ContainsKey(StringTable3.Get(461800280)))
                                {
                                    DictionaryHelper2.Put(cardData, StringTable3.Get(461800280), string.Empty);
                                }
                                if (cardData.ContainsKey(StringTable3.Get(461800269)))
                                {
                                    DictionaryHelper2.Put(cardData, StringTable3.Get(461800269), string.Empty);
                                }
                            }
                            if (DictionaryHelper2.Get(cardData, StringTable3.Get(461799500)).Equals(StringTable3.Get(461795513)))
                            {
                                DictionaryHelper2.Put(cardData, StringTable3.Get(461799500), string.Empty);
                            }
                            if (DictionaryHelper2.Get(cardData, StringTable3.Get(461799542)).Equals(StringTable3.Get(461795526)))
                            {
                                DictionaryHelper2.Put(cardData, StringTable3.Get(461799542), string.Empty);
                            }
                        }
                        if (encryptionMode != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795532), encryptionMode);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461795532)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795532), string.Empty);
                        }
                        break;

                    case 3:
                        status = ReaderStatusA.Tlv;
                        // An empty TLV string leaves cardData null. The host then gets an empty
                        // dictionary, created further down.
                        if ((tlvData != null) && !DictionaryHelper2.AreEqual(tlvData, string.Empty))
                        {
                            cardData = new Dictionary<string, string>();
                            DictionaryHelper2.Put(cardData, ResourceStrings.Text19, tlvData);
                        }
                        break;

                    case 4:
                        if (cardData == null)
                        {
                            cardData = new Dictionary<string, string>();
                        }
                        if (panData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799478), ConfigBuilder.Format(panData));
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461799478)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799478), string.Empty);
                        }
                        if (noteData != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795553), noteData);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461795553)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795553), string.Empty);
                        }
                        // The alternate track status takes priority over the ordinary track
                        // status.
                        if (altTrackStatus != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799500), altTrackStatus);
                        }
                        else if (trackStatus != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799500), trackStatus);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461799500)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461799500), string.Empty);
                        }
                        if (readStatus != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461802716), readStatus);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461802716)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461802716), string.Empty);
                        }
                        if (encryptionMode != null)
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795532), encryptionMode);
                        }
                        else if (!cardData.ContainsKey(StringTable3.Get(461795532)))
                        {
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461795532), string.Empty);
                        }
                        if (HexCodec.IsNotEmpty(noteExtra))
                        {
                            DictionaryHelper2.Put(cardData, UiText.LookupText121, noteExtra);
                        }
                        status = ReaderStatusA.MagWithNote;
                        break;

                    case 255:
                        status = ReaderStatusA.Local;
                        break;

                    case 254:
                        status = ReaderStatusA.Ticket;
                        break;

                    case 252:
                        status = ReaderStatusA.UploadApplet;
                        break;

                    // Card type 250 carries a display message that is sent as a notice even in
                    // silent mode. No card result follows.
                    case 250:
                        {
                            string message = HexCodec.ToAscii(messageText);
                            this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                            this.resultSink.RaiseError(ErrorCode4.Notice, message);
                            return;
                        }

                    case 249:
                        status = ReaderStatusA.SmartCardSwipe;
                        break;

                    // An unsupported card type sends an error even in silent mode. The message
                    // includes the tag and the decimal type code.
                    default:
                        this.resultSink.RaiseError(ErrorCode4.Unsupported, StringTable3.Get(461795564) + TagTable.CardType + StringTable3.Get(461795343) + typeCode + StringTable3.Get(461795352));
                        this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
                        return;
                }
                this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.Normal);
                // Cashback mode is one-shot: the flag is cleared here, and only a token is sent
                // instead of the full card data. The token is the account value if present,
                // otherwise the PAN.
                if (TerminalController.IsCashbackEnabled)
                {
                    TerminalController.IsCashbackEnabled = false;
                    string token = string.Empty;
                    if (status == ReaderStatusA.Tdes)
                    {
                        cardHolderData = DictionaryHelper2.Get(cardData, StringTable3.Get(461799494));
                        panData = DictionaryHelper2.Get(cardData, StringTable3.Get(461799478));
                        if ((cardHolderData != null) && !cardHolderData.Equals(string.Empty))
                        {
                            token = cardHolderData;
                        }
                        else if ((panData != null) && !panData.Equals(string.Empty))
                        {
                            token = panData;
                        }
                    }
                    if (!silent)
                    {
                        this.resultSink.RaiseReaderStatus(status, token);
                    }
                }
                else
                {
                    if (!silent)
                    {
                        // The format id and extra fields are added only when not silent. The extra
                        // keys are sorted, so writes to a shared key happen in a fixed order.
                        if (formatId != null)
                        {
                            if (cardData == null)
                            {
                                cardData = new Dictionary<string, string>();
                            }
                            DictionaryHelper2.Put(cardData, StringTable3.Get(461825025), formatId);
                        }
                        if (extraFields != null)
                        {
                            Dictionary<string, string> extra = DeviceController.ParseQueryString(extraFields);
                            if (extra != null)
                            {
                                if (cardData == null)
                                {
                                    cardData = new Dictionary<string, string>();
                                }
                                List<string> keys = extra.Keys.ToList();
                                keys.Sort();
                                for (int i = 0; i < keys.Count; i++)
                                {
                                    DictionaryHelper2.Put(cardData, keys[i], DictionaryHelper2.Get(extra, keys[i]));
                                }
                            }
                        }
                    }
                    if (cardData == null)
                    {
                        cardData = new Dictionary<string, string>();
                    }
                    if (!DictionaryHelper2.Matches(labelA, string.Empty))
                    {
                        DictionaryHelper2.Put(cardData, UiText.LookupText146, labelA);
                    }
                    if (!DictionaryHelper2.Matches(labelB, string.Empty))
                    {
                        DictionaryHelper2.Put(cardData, UiText.LookupText151, labelB);
                    }
                    // This send is not gated by silent, so the card result always reaches the host
                    // on this path.
                    this.resultSink.RaiseEmvReportResult(status, cardData);
                }
            }
            catch (Exception)
            {
                this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
            }
        }
        else
        {
            this.statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786611, PriorityLevels.AboveNormal);
            return;
        }
    }
}
