/*
 * Builds one TLV request from a settings dictionary and queues it as the terminal's pending
 * packet. Under State.syncLock, the request starts with an expected-length element for the queue's
 * current kind. It then appends an element for each of ten known settings present in the map,
 * followed by an optional public key selection. One of two packet headers is chosen from the
 * reader type, the audio mode and whether a selection of 0 set IsAborted. If any setting fails to
 * encode, InvalidArgument is raised and nothing is queued.
 */
using System;
using System.Collections.Generic;

internal sealed class SettingsUploader : RequestHandlerBase
{
	internal SettingsUploader(DeviceController controller, TerminalController terminal, DeviceSession session)
		: base(controller, terminal, session)
	{
	}

	internal void UploadSettings(Dictionary<string, object> initialData)
	{
		lock (State.syncLock)
		{
			if (!State.EnsureReady())
			{
				return;
			}

			string strReq;
			object stdTemp;
			string stdTemp2 = String.Empty;

			strReq = HexCodec.CreateDataElement(DeviceSession.ExpectedLengthByKind[Queue.GetKind()], TagTable.ExpectedLength);
			stdTemp2 += strReq;
			// Cleared here so that only a selection of 0 in this call can set it.
			TerminalController.IsAborted = false;

			if (initialData != null)
			{
				try
				{
					// keyIds, tags and errorIds are parallel arrays: index i pairs a dictionary
					// key, a tag and an error text. A new setting needs an entry in all three, and
					// keys missing from the map are skipped.
					int[] keyIds = { 461825158, 461825178, 461825203, 461825213, 461825234, 461825250, 461825265, 461825445, 461825025, 461825038 };
					string[] tags =
					{
						TagTable.Baud, TagTable.TimeInterval, TagTable.InitialPingTime, TagTable.ResponseRetries, TagTable.UpdateSetting5,
						TagTable.UpdateSetting6, TagTable.UpdateSetting7, TagTable.UpdateSetting8, TagTable.UpdateSetting9, TagTable.UpdateSetting10
					};
					int[] errorIds = { 461798882, 461798910, 461798687, 461798705, 461798734, 461798758, 461798781, 461798549, 461798568, 461798589 };

					for (int i = 0; i < keyIds.Length; i++)
					{
						stdTemp = DictionaryHelper2.GetValueFromDictionary(initialData, StringTable3.Get(keyIds[i]));
						if (stdTemp != null)
						{
							strReq = HexCodec.CreateDataElement(stdTemp, tags[i]);
							if (strReq != null)
							{
								stdTemp2 += strReq;
							}
							else
							{
								Session.RaiseError(ErrorCode4.InvalidArgument, StringTable3.Get(errorIds[i]));
								return;
							}
						}
					}

					stdTemp = DictionaryHelper2.GetValueFromDictionary(initialData, StringTable3.Get(461825053));
					if (stdTemp != null)
					{
						try
						{
							// Only int and string values are accepted. Any other type leaves the
							// selection null and adds nothing. The inner catch drops a selection
							// that fails to parse without failing the whole upload.
							int? keySelection = null;
							if (stdTemp is int)
							{
								keySelection = (int)stdTemp;
							}
							else if (stdTemp is string)
							{
								keySelection = IntParser.ParseInt((string)stdTemp);
							}

							if (keySelection != null)
							{
								if (keySelection.Value == 0)
								{
									TerminalController.IsAborted = true;
								}

								// The selection element is left out only when all three hold:
								// desktop reader, three-channel mode and IsAborted. The value sent
								// is the selection plus 2, so 1 is sent as 3.
								if (Session.GetCurrentStateKind() != ConnectionKind.DesktopReader || DeviceController.GetDefaultMode() != AudioChannelMode.BASS_THREE_CHANNEL || !TerminalController.IsAborted)
								{
									strReq = HexCodec.CreateDataElement(keySelection.Value + 2, TagTable.PublicKeySelection);
									if (strReq != null)
									{
										stdTemp2 += strReq;
									}
									else
									{
										Session.RaiseError(ErrorCode4.InvalidArgument, StringTable3.Get(461798612));
										return;
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}
				}
				catch (Exception)
				{
					// An exception while encoding the ten settings ends the call with a generic
					// invalid-argument error, and nothing is queued.
					Session.RaiseError(ErrorCode4.InvalidArgument, StringTable3.Get(461798637));
					return;
				}
			}

			// These resets run only after the payload was built; every early return leaves them
			// untouched.
			TerminalController.IsCashbackEnabled = false;
			TerminalController.retryCount = 0;

			// This repeats the test above, so the alternate header is used exactly when the
			// selection element was left out.
			if (Session.GetCurrentStateKind() == ConnectionKind.DesktopReader && DeviceController.GetDefaultMode() == AudioChannelMode.BASS_THREE_CHANNEL && TerminalController.IsAborted)
			{
				TerminalController.pendingRequest = new Packet(
					ConstantTable.Blob461786572,
					TerminalController.DefaultChannel,
					PriorityLevels.Normal,
					HexCodec.ConvertHextToByteArray(stdTemp2));
			}
			else
			{
				TerminalController.pendingRequest = new Packet(
					ConstantTable.Blob461786567,
					TerminalController.DefaultChannel,
					PriorityLevels.Normal,
					HexCodec.ConvertHextToByteArray(stdTemp2));
			}
			Queue.Enqueue(TerminalController.pendingRequest);
		}
	}
}
