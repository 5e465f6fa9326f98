using System;
using System.Collections.Generic;
using System.Linq;
//=========================


/// <summary>
/// Holds a set of prompt texts.
/// </summary>
internal sealed class PromptTextSet
{
  /// <summary>
  /// All texts start empty rather than null, so callers can concatenate or measure them without
  /// null checks.
  /// </summary>
  public string Label   = string.Empty;
  public string Caption = string.Empty;
  public string Hint    = string.Empty;
  public string Tooltip = string.Empty;
  public string Note    = string.Empty;
  public string Remark  = string.Empty;
  public string Comment = string.Empty;

  public PromptTextSet()
  {
  } //constructor
} //PromptTextSet



//============================
//============================

/// <summary>
/// Scoped socket to handle responses from message sent from ports.
/// </summary>
internal class RequestHandlerBase
{
  // fields
  //---------------

  // Port.
  protected DeviceController Session;

  // Inbound response receiver and outbound response (notification) notifier.
  protected TerminalController State;
  /// <summary>
  /// Outbound packets go through this queue; the handlers build packets and enqueue them here
  /// rather than writing to the port.
  /// </summary>
  protected DeviceSession Queue;
  //-----


  //----------
  /// <summary>
  /// Constructor to handle responses from messages sent by a given port.
  /// </summary>
  /// <param name="assignedPort">Port to support a given socket.</param>
  /// <param name="inboundReceiver">A non-null response receiver.</param>
  /// <param name="notifier">Queues the outbound requests.</param>
  protected RequestHandlerBase(DeviceController assignedPort,
               TerminalController inboundReceiver,
               DeviceSession notifier)
  {
    //----------
    this.Session = assignedPort;
    this.State   = inboundReceiver;
    this.Queue   = notifier;

    return;
  } //constructor

} //RequestHandlerBase



//============================
//============================


internal sealed class ListSyncHandler : HandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal ListSyncHandler(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------

  
  // Public.
  //================

	/// <summary>
	/// Take the inbound TLV list and notify (errors and results).
  /// </summary>
  /// <param name="tlvList">The inbound TLV list.</param>
  /// <param name="fromRawDataOutputReceiver">True if we are parsing response from raw data output
  /// receiver, false otherwise.</param>
  internal void SyncList(System.Collections.Generic.List<TlvNode> tlvList,
                bool fromRawDataOutputReceiver)
  {
    //-------
    string startMode = TlvReader.FindNodeSorted(tlvList, TagTable.dzz).Value;
    //---

    if (startMode != null)
    {
      // Any failure in parsing or handling below is reported as the same error as a missing start
      // mode.
      try
      {
        // The value is hex text, so "00" gives 0 and "01" gives 1; other results end with an
        // error.
        int resultCode = System.Convert.ToInt32(startMode, 16);

        //== Check desired parameters of response.
      //-----
        bool fCreditReaderType;

        // Only 0 and 1 are accepted; 0 continues the list exchange, 1 reports a null list.
        switch (resultCode)
        {
          case 0:
            fCreditReaderType = true;

          break;

          case 1:
            fCreditReaderType = false;

          break;

          default:
            // Returns straight away, so no list is reported for an unknown code.
            resultSink.RaiseError(ErrorCode4.erz, string.Empty);

            return;
        } //switch
      //-----

        if (fCreditReaderType)
				{
          //--------
          if (statusNotifier.Revision == 1)
          {
            // Revision drives a two-step exchange: 1 stores the first reply and asks for more, 2
            // merges the second reply and resets to 0.
            statusNotifier.Revision = 2;

            //------
            statusNotifier.ConfigItems = HexCodec.ParseRecords(tlvList);
            //---

            string tagValue = StringTable3.gfm(461795776);
            
            // Length prefix counts bytes: a value of 8 hex characters gives a length of 4.
            string payload = TagTable.eel + HexCodec.EncodeLength(tagValue.Length / 2) + tagValue;

            // The packet is kept in pendingRequest as well as queued, so it is the latest one sent for
            // this session.
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785314, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(payload));

            lock (statusNotifier.syncLock)
            {
              // Without a command context the second request is built but not queued, and the
              // exchange stays at revision 2 until a reply arrives.
              if (commandContext != null)
              {
                // Send second command.
              //-----
                commandContext.Enqueue(TerminalController.pendingRequest);
              }
            } //synchronized
          }
          else if (statusNotifier.Revision == 2)
          {
            // Resetting first means a later reply starts from the default branch even if merging
            // throws.
            statusNotifier.Revision = 0;
            //---
        
            //------
            System.Collections.Generic.List<ParsedFields> cardReaderList = HexCodec.ParseRecords(tlvList);

            // May contain duplicated entries, merge them.
            if (statusNotifier.ConfigItems != null)
            {
              // Entries from the second reply are added only when their code is absent from the
              // first, compared without regard to case; the first reply's entries win.
              for (int i = 0; i < cardReaderList.Count; i++)
              {
                ParsedFields entry = cardReaderList[i];

                bool fExist = false;

                for (int j = 0; j < statusNotifier.ConfigItems.Count; j++)
                {
                  if (statusNotifier.ConfigItems[j].Code.Equals(entry.Code, System.StringComparison.OrdinalIgnoreCase))
                  {
                    fExist = true;

                    break;
                  } //if
                } //for

                if (!fExist)
                {
                  statusNotifier.ConfigItems.Add(entry);
                } //if
              } //for

              // The merged list is the stored ConfigItems itself, so the sink receives that same
              // list object.
              resultSink.RaiseCheckCardResult(statusNotifier.ConfigItems);
            }
            else
            {
              resultSink.RaiseCheckCardResult(cardReaderList);
            } //if
          }
          else
          {
            // Any revision other than 1 or 2 reports this reply's list as it stands, with no
            // merge.
            resultSink.RaiseCheckCardResult(HexCodec.ParseRecords(tlvList));
          } //if
          //---
        } //if
        else
        {
          // A start mode of 1 reports a null list rather than an error.
          resultSink.RaiseCheckCardResult((System.Collections.Generic.List<ParsedFields>)null);
        } //if
      } //try
      catch (System.Exception)
      {
        resultSink.RaiseError(ErrorCode4.erz, string.Empty);
      } //catch
    }
    else
    {
      resultSink.RaiseError(ErrorCode4.erz, string.Empty);
    } //if

    return;
  } //SyncList
  //=========
} //ListSyncHandler



//=======================
internal sealed class StubValidator
{
	public StubValidator()
  {
  } //constructor


  // Queries.
  //==============

  internal int CheckFormat(string trace)
  {
		return 0;
	} //CheckFormat
  //-----


  internal int CheckLength(string trace)
  {
		return 0;
	} //CheckLength
  //-----


  internal void CheckFormat()
  {
		return;
	} //CheckFormat
  //-----
} //StubValidator



//============================
//============================
internal sealed class StatusRequestHandler : RequestHandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal StatusRequestHandler(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------


	/// <summary>
	/// Build the status request and queue it.
	/// </summary>
  internal void SendStatus()
  {
    lock (State.syncLock)
	  {
      //----------
      if (!State.EnsureReady())
      {
        return;
      } //if

    //-----
      string result = string.Empty;

    //----
      string configValue = HexCodec.BytesToHex(ConstantTable.Blob461786200);

      // TLV is tag, then byte length as hex, then the hex value.
      result = result + TagTable.edc + HexCodec.EncodeLength(configValue.Length / 2) + configValue;
    //---

      TerminalController.retryCount = 0;
      // retryCount is cleared before the new packet is stored, so resends left over from an
      // earlier command are not counted for this one.
      TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785368,
                    TerminalController.DefaultChannel,
                    PriorityLevels.Normal, HexCodec.HexToBytes(result));

      Queue.Enqueue(TerminalController.pendingRequest);
    } //synchronized
  //---------

    return;
  } //SendStatus
} //StatusRequestHandler



//============================
//============================
internal sealed class ResponseCodeHandler2 : HandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal ResponseCodeHandler2(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------

  
  // Public.
  //======

	/// <summary>
	/// Take the inbound TLV list and notify (errors and results).
  /// </summary>
  /// <param name="tlvList">The inbound TLV list.</param>
  /// <param name="fromRawDataOutputReceiver">True if we are parsing response from raw data output
  /// receiver, false otherwise.</param>
  internal void HandleResultCode(System.Collections.Generic.List<TlvNode> tlvList,
                bool fromRawDataOutputReceiver)
  {
  //-----
    string startMode = TlvReader.FindNodeSorted(tlvList, TagTable.dzz).Value; // startMode
    // Only the second tag decides the outcome; startMode is read but not used below.
    string encryptionAlgorithm = TlvReader.FindNodeSorted(tlvList, TagTable.ekd).Value; // encryptionAlgorithm
  //---
    //== Handle mandatory fields.
    if (encryptionAlgorithm == null)
    {
      // A missing field is acknowledged at a higher priority than the normal results, as are the
      // default case and parse failures.
      statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.AboveNormal);

      resultSink.RaiseError(ErrorCode4.erz, string.Empty);

      return;
    } //if
  //---------


    //== Check desirable fields.
    try
    {
      // The code is parsed as hex; each known value is acknowledged to the reader before it is
      // reported.
      switch (IntParser.ParseInt(encryptionAlgorithm, 16))
      {
        case 0:
          statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.Normal);
          
          if (!fromRawDataOutputReceiver)
				  {
            resultSink.RaiseRequestPersistentConfig((OrderSource)2);
          } //if
        break; /////////

        case 1:
          statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.Normal);
          
          if (!fromRawDataOutputReceiver)
				  {
            resultSink.RaiseRequestPersistentConfig((OrderSource)3);
          } //if
        break; /////////

        case 2:
          statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.Normal);
          
          if (!fromRawDataOutputReceiver)
				  {
            resultSink.RaiseRequestPersistentConfig((OrderSource)4);
          } //if
        break; /////////

        case 3:
          statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.Normal);
          
          if (!fromRawDataOutputReceiver)
				  {
            // Code 3 maps to order source 1, not 3; the mapping is not in numeric order.
            resultSink.RaiseRequestPersistentConfig((OrderSource)1);
          } //if
        break; /////////

        case 255:
          statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.Normal);
          
          if (!fromRawDataOutputReceiver)
				  {
            // 255 is reported as a separate error kind, and only when the reply did not come from
            // the raw data output receiver.
            resultSink.RaiseError(ErrorCode4.erq, string.Empty);
          } //if
        break; /////////

        default:
          statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.AboveNormal);
          
          // Unknown codes report an error even for replies from the raw data output receiver.
          resultSink.RaiseError(ErrorCode4.erz, string.Empty);
        break; /////////
      } //switch
    } //try
    catch (System.Exception)
    {
      statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784451, PriorityLevels.AboveNormal);

      resultSink.RaiseError(ErrorCode4.erz, string.Empty);
    } //catch
  //----------

    return;
  } //HandleResultCode
} //ResponseCodeHandler2



//============================
//============================
internal sealed class DisplayPromptHandler : RequestHandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal DisplayPromptHandler(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------

	/// <summary>
	/// Check the given parameters, build the display prompt request and queue it.
	/// </summary>
  /// <param name="dictionary">The request parameters.</param>
  internal void SendDisplayPrompt(System.Collections.Generic.Dictionary<string, object> dictionary)
  {
    // All checks and the packet build run under the controller lock, so only one command is built
    // at a time.
    lock (State.syncLock)
	  {
    //----------
      if (!State.EnsureReady())
      {
        return;
      } //if

      if (!State.IsReadyForCommand())
      {
        return;
      } //if
    //-----

      object value;

      string serviceCode = string.Empty;

      // At least one of these five keys must be present, or nothing is sent.
      if ((!DictionaryHelper2.ContainsKey(dictionary, ResourceStrings.Text41)) &&
          (!DictionaryHelper2.ContainsKey(dictionary, ResourceStrings.Text42)) &&
          (!DictionaryHelper2.ContainsKey(dictionary, UiText.LookupText201)) &&
          (!DictionaryHelper2.ContainsKey(dictionary, UiText.LookupText202)) &&
          (!DictionaryHelper2.ContainsKey(dictionary, UiText.LookupText203)))
      {
        Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text41 + StringTable3.gfm(461799583) + 
                                  ResourceStrings.Text42 + StringTable3.gfm(461799583) +
                                  UiText.LookupText201 + StringTable3.gfm(461799583) +
                                  UiText.LookupText202 + StringTable3.gfm(461798653) +
                                  UiText.LookupText203 + StringTable3.gfm(461825895) + 
                                  ResourceStrings.Text06);

        return;
      } //if

      //----------
      //== Check params and concatenate payload.
      value = DictionaryHelper2.GetValue(dictionary, ResourceStrings.Text41);

    //-----
      if (value != null)
      {
        if (value is string)
        {
          // The first two entries must be strings that pass the hex check before they are encoded.
          if (!HexCodec.IsHexString((string)value))
          {
            Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text41);

            return;
          } //if
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text41);

          return;
        } //if

        string cashTipOption = HexCodec.EncodeField(value, TagTable.ekb);
        if (cashTipOption != null)
				{
          serviceCode = serviceCode + cashTipOption;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text41);

          return;
        } //if 
      } //if
    //---

      //----
      value = DictionaryHelper2.GetValue(dictionary, ResourceStrings.Text42);
      if (value != null)
      {
        if (value is string)
        {
          if (!HexCodec.IsHexString((string)value))
          {
            Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text42);

            return;
          } //if
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text42);

          return;
        } //if

        string amount = HexCodec.EncodeField(value, TagTable.ena);
        if (amount != null)
				{
          serviceCode = serviceCode + amount;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text42);

          return;
        } //if 
      } //if
    //---------

    //-----
      value = DictionaryHelper2.GetValue(dictionary, StringTable3.gfm(461823106));
      if (value != null)
      {
        // The option is stored on the session before it is encoded, because the timeout step below
        // depends on it.
        if (value is valsavel_universal.DisplayPromptOption)
        {
          Session.displayPromptOption = 
                (valsavel_universal.DisplayPromptOption)value;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq,
                        StringTable3.gfm(461823117));

          return;
        } //if

        string displayPromptOption = HexCodec.EncodeField(value, TagTable.ekc);
        if (displayPromptOption != null)
				{
          serviceCode = serviceCode + displayPromptOption;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq,
                        StringTable3.gfm(461823117));

          return;
        } //if 
      }
      else
      {
        // The display prompt option is required; without it the request is rejected.
        Session.RaiseError(ErrorCode4.erq, StringTable3.gfm(461798409));

        return;
      } //if
    //---

      //= 
      value = DictionaryHelper2.GetValue(dictionary, UiText.LookupText201);
      if (value != null)
      {
        string languageCode = HexCodec.EncodeField(value, TagTable.emz);
        if (languageCode != null)
				{
          serviceCode = serviceCode + languageCode;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText201);

          return;
        } //if
      } //if
      //---

      value = DictionaryHelper2.GetValue(dictionary, StringTable3.gfm(461798433));

      //----

      foreach (string key in System.Linq.Enumerable.ToList(dictionary.Keys))
			{
        // A key whose lower-cased name ends with this suffix overrides the exact lookup, and the
        // first match in key order wins.
        if (key.ToLower().EndsWith(StringTable3.gfm(461798433)))
				{
          value = DictionaryHelper2.GetValue(dictionary, key);
          
          break;
        } //if
      } //foreach

      if (value != null)
				{
        string checkCardTimeout;
        
        //------
        if (Session.displayPromptOption == valsavel_universal.DisplayPromptOption.
                                                          DISPLAY_ONLY_WITHOUT_TIMEOUT)
        {
          // For display-only without timeout, the caller's timeout is ignored and a fixed value is
          // sent instead.
          checkCardTimeout = HexCodec.EncodeField((object)StringTable3.gfm(461829354), TagTable.eka);
        }
        else
        {
          checkCardTimeout = HexCodec.EncodeField(value, TagTable.eka);
        } //if
        //----

        if (checkCardTimeout != null)
				{
          serviceCode = serviceCode + checkCardTimeout;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, StringTable3.gfm(461798451));

          return;
        } //if
      }
      else if (Session.displayPromptOption == valsavel_universal.DisplayPromptOption.
                                                        DISPLAY_ONLY_WITHOUT_TIMEOUT)
      {
        // The fixed timeout is also added when the caller gave no timeout at all.
        string checkCardTimeout = HexCodec.EncodeField((object)StringTable3.gfm(461829354), TagTable.eka);
        if (checkCardTimeout != null)
        {
          serviceCode = serviceCode + checkCardTimeout;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, StringTable3.gfm(461798451));

          return;
        } //if
      } //if
    //--------

      value = DictionaryHelper2.GetValue(dictionary, UiText.LookupText101);
      
      // The remaining fields are optional; each is appended in this fixed order, and any that fail
      // to encode reject the whole request.
      if (value != null)
			{
        string messageID = HexCodec.EncodeField(value, TagTable.enh);
        if (messageID != null)
				{
          serviceCode = serviceCode + messageID;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText101);

          return;
        } //if
      } //if

      //= 
      value = DictionaryHelper2.GetValue(dictionary, UiText.LookupText102);
      
      if (value != null)
			{
        string line1 = HexCodec.EncodeField(value, TagTable.eni);
        if (line1 != null)
				{
          serviceCode = serviceCode + line1;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText102);

          return;
        } //if
      } //if

      value = DictionaryHelper2.GetValue(dictionary, UiText.LookupText103);
      
      if (value != null)
			{
        string line2 = HexCodec.EncodeField(value, TagTable.enj);
        if (line2 != null)
				{
          serviceCode = serviceCode + line2;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText103);

          return;
        } //if
      } //if

      value = DictionaryHelper2.GetValue(dictionary, UiText.LookupText202);
      
      if (value != null)
			{
        string amountLine = HexCodec.EncodeField(value, TagTable.enb);
        if (amountLine != null)
				{
          serviceCode = serviceCode + amountLine;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText202);

          return;
        } //if
      } //if

      value = DictionaryHelper2.GetValue(dictionary, UiText.LookupText203);
      
      if (value != null)
			{
        string tipLine = HexCodec.EncodeField(value, TagTable.enk);
        if (tipLine != null)
				{
          serviceCode = serviceCode + tipLine;
        }
        else
        {
          Session.RaiseError(ErrorCode4.erq, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText203);

          return;
        } //if
      } //if
    //---------

      //--------
      string result = string.Empty;
      //---

      result = result + serviceCode;

      // Clearing retryCount before replacing pendingRequest follows the same order as the other
      // request builders.
      TerminalController.retryCount = 0;
      TerminalController.pendingRequest = new Packet(ConstantTable.Blob461785692,
                    TerminalController.DefaultChannel,
                    PriorityLevels.Normal, HexCodec.HexToBytes(result));

      Queue.Enqueue(TerminalController.pendingRequest);
    } //synchronized
  //------

    return;
  } //SendDisplayPrompt
} //DisplayPromptHandler



internal sealed class ValidityHandler : HandlerBase
{
	/// <param name="assignedPort">A non-null port instance.</param>
	/// <param name="assignedReceiver">A non-null response receiver.</param>
	/// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
	internal ValidityHandler(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
	{
	} //constructor
  //-------


	/// <summary>
	/// Take the inbound TLV list and notify whether the response reports success.
	/// </summary>
	/// <param name="tlvList">The inbound TLV list.</param>
	/// <param name="fromRawDataOutputReceiver">True if we are parsing response from raw data output
	/// receiver, false otherwise.</param>
	internal void ReportValidity(System.Collections.Generic.List<TlvNode> tlvList, bool fromRawDataOutputReceiver)
	{
		string isFirmwarePresent = TlvReader.FindNodeSorted(tlvList, TagTable.dzz).Value;

		try
		{
			// Only a hex value of 0 reports true; a missing value, a non-zero value or a parse
			// failure reports false.
			if (IntParser.ParseInt(isFirmwarePresent, 16) == 0)
			{
			  resultSink.RaiseSignatureResult(true);
			}
			else
      {
				resultSink.RaiseSignatureResult(false);
			} //if
		} //try
		catch (System.Exception)
		{
			resultSink.RaiseSignatureResult(false);
		} //catch
  //--------

    return;
  } //ReportValidity
} //ValidityHandler



//============================
//============================

internal sealed class ProbeRequestHandler : RequestHandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal ProbeRequestHandler(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------


	/// <summary>
	/// Build the probe request and queue it.
	/// </summary>
  internal void SendProbe()
  {
    lock (State.syncLock)
	  {
    //----------
      if (!State.EnsureReady())
      {
        return;
      } //if

      if (!State.IsReadyForCommand())
      {
        return;
      } //if
    //----------

      //--------
      string result = string.Empty;
      //---

      result = result + TagTable.eph + HexCodec.EncodeLength(DictionaryHelper2.Length(StringTable3.gfm(461829231)) / 2) + StringTable3.gfm(461829231);

      TerminalController.retryCount = 0;
      TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral300,
                    TerminalController.DefaultChannel,
                    PriorityLevels.Normal, HexCodec.HexToBytes(result));

      Queue.Enqueue(TerminalController.pendingRequest);
    } //synchronized
  //----------

    return;
  } //SendProbe
} //ProbeRequestHandler



//============================
//============================
internal sealed class ResetHandler3 : HandlerBase
{
  /// <param name="assignedPort">A non-null port instance.</param>
  /// <param name="assignedReceiver">A non-null response receiver.</param>
  /// <param name="assignedNotifier">A non-null asynchronous response notifier.</param>
  internal ResetHandler3(DeviceController assignedPort, TerminalController assignedReceiver, DeviceSession assignedNotifier) : base(assignedPort, assignedReceiver, assignedNotifier)
  {
  } //constructor
  //-------
  
  
  //----
  /// <summary>
  /// Take the inbound TLV list and notify the reset.
  /// </summary>
  /// <param name="tlvList">The inbound TLV list.</param>
  /// <param name="fromRawDataOutputReceiver">True if we are parsing response from raw data output
  /// receiver, false otherwise.</param>
  internal void Reset(System.Collections.Generic.List<TlvNode> tlvList,
                bool fromRawDataOutputReceiver)
  {
    // The reset is reported whatever the reply holds; the TLV list is not read.
    resultSink.SendResetCommand();

    return;
  } //Reset
} //ResetHandler3



//===============================
//===============================
