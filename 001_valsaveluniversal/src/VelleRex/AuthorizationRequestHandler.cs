/*
 * Turns a caller's parameter dictionary into a hex string of tag-encoded fields and queues it as a
 * request packet. Under State.syncLock it checks readiness, then appends each present field in a
 * fixed order: ejx, eku to ekw, ekx to ekz, ela to elc, dxt, emy or eby, dxp, edn, dxz, eop. Each
 * field is encoded by HexCodec.EncodeField with its TagTable tag. The first field that fails
 * raises ErrorCode4.fze through Session.RaiseError and returns, so nothing is queued. Three
 * array-valued keys are first spread into three numbered keys each, which changes the caller's
 * dictionary.
 */
using System;
using System.Collections.Generic;

namespace VelleRex
{
	internal sealed class AuthorizationRequestHandler : RequestHandlerBase
	{
		internal AuthorizationRequestHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
		{
		}

		internal void BuildAuthorizationData(Dictionary<string, object> parameters)
		{
			// Everything below runs under State.syncLock, which the other request builders here
			// also take, so their writes to TerminalController.retryCount and pendingRequest
			// cannot interleave.
			lock (State.syncLock)
			{
				// If either readiness check fails, the method returns without raising an error
				// here and without touching parameters.
				if (!State.EnsureReady())
				{
					return;
				}
				if (!State.IsReadyForCommand())
				{
					return;
				}
				object obj = null;
				string text = string.Empty;
				// Stays AMOUNT_ONLY unless Text62 is given; it is read again near the end to
				// decide whether Text76 is required.
				valsavel_universal.AmountInputType amountInputType = valsavel_universal.AmountInputType.AMOUNT_ONLY;
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text62);
				if (obj != null)
				{
					// Text62 is encoded under ejx first, so when present its hex starts the
					// payload.
					string text2 = HexCodec.EncodeField(obj, TagTable.ejx);
					if (text2 != null)
					{
						text = text + text2;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text62);
						return;
					}
					// The cast runs only after EncodeField accepted the value; an object that does
					// not unbox to AmountInputType throws InvalidCastException, which is not
					// caught here.
					amountInputType = (valsavel_universal.AmountInputType)obj;
				}
				// An array under LookupText111 replaces the Text66, Text67 and Text68 keys; their
				// old values are removed first, so a stale direct value cannot mix with the
				// array's values.
				if (DictionaryHelper2.ContainsKey(parameters, UiText.LookupText111))
				{
					obj = DictionaryHelper2.GetValue(parameters, UiText.LookupText111);
					// A present key holding a non-array value is rejected rather than taken as a
					// single value.
					if (obj.GetType().IsArray)
					{
						object[] array = (object[])obj;
						if (array.Length == 0)
						{
							// An empty array raises before the three keys are removed, so
							// parameters is still untouched at this point.
							Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText111);
							return;
						}
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text66);
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text67);
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text68);
						int num = 0;
						for (int i = 0; i < array.Length; i++)
						{
							// Only entries that are strings equal to empty by
							// DictionaryHelper2.AreEqual are skipped; nulls and non-strings each
							// take a slot. Example: ["", "A", null, "B", "C"] gives Text66 "A",
							// Text67 null and Text68 "B", and "C" is dropped because there are
							// only three slots.
							if (array[i] == null || !(array[i] is string) || !DictionaryHelper2.AreEqual((string)array[i],
								string.Empty))
							{
								if (num == 0)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text66, array[i]);
									num++;
								}
								else if (num == 1)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text67, array[i]);
									num++;
								}
								else if (num == 2)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text68, array[i]);
									num++;
								}
							}
						}
						// An array holding only empty strings is rejected like an empty array, but
						// by now the three keys have been removed and that change stays in
						// parameters.
						if (num == 0)
						{
							Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText111);
							return;
						}
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText111);
						return;
					}
				}
				// The five-argument EncodeField also receives the Text72 and Text76 values and
				// reports a status code in array2[0] when it returns null.
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text66);
				if (obj != null)
				{
					// A fresh one-element array for each field keeps a status left by an earlier
					// field from being read here.
					int[] array2 = new int[1];
					string text3 = HexCodec.EncodeField(obj, TagTable.eku, DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72),
						DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76), array2);
					// The status checks matter only when text3 is null: codes 2, 4, 5 and 6 each
					// pick their own message, and any other code falls through to the generic
					// message below.
					if (text3 == null && array2[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
						return;
					}
					if (text3 == null && array2[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
					if (text3 == null && array2[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461799313));
						return;
					}
					if (text3 == null && array2[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799338));
						return;
					}
					if (text3 != null)
					{
						text += text3;
					}
					else
					{
						// Reached for a null result with any status other than 2, 4, 5 or 6,
						// including 0.
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799367));
						return;
					}
				}
				// Second slot, with the same checks as the first and tag ekv; the third slot below
				// uses ekw.
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text67);
				if (obj != null)
				{
					int[] array3 = new int[1];
					string text4 = HexCodec.EncodeField(obj, TagTable.ekv, DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72),
						DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76), array3);
					if (text4 == null && array3[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
						return;
					}
					if (text4 == null && array3[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
					if (text4 == null && array3[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461799313));
						return;
					}
					if (text4 == null && array3[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799338));
						return;
					}
					if (text4 != null)
					{
						text += text4;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799367));
						return;
					}
				}
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text68);
				if (obj != null)
				{
					int[] array4 = new int[1];
					string text5 = HexCodec.EncodeField(obj, TagTable.ekw, DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72),
						DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76), array4);
					if (text5 == null && array4[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
						return;
					}
					if (text5 == null && array4[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
					if (text5 == null && array4[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461799313));
						return;
					}
					if (text5 == null && array4[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799338));
						return;
					}
					if (text5 != null)
					{
						text += text5;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799367));
						return;
					}
				}
				// LookupText112 spreads into Text69 to Text71 under the same removal, skipping and
				// empty-result rules as LookupText111.
				if (DictionaryHelper2.ContainsKey(parameters, UiText.LookupText112))
				{
					obj = DictionaryHelper2.GetValue(parameters, UiText.LookupText112);
					if (obj.GetType().IsArray)
					{
						object[] array5 = (object[])obj;
						if (array5.Length == 0)
						{
							Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText112);
							return;
						}
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text69);
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text70);
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text71);
						int num2 = 0;
						for (int j = 0; j < array5.Length; j++)
						{
							if (array5[j] == null || !(array5[j] is string) || !DictionaryHelper2.AreEqual((string)array5[j],
								string.Empty))
							{
								if (num2 == 0)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text69, array5[j]);
									num2++;
								}
								else if (num2 == 1)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text70, array5[j]);
									num2++;
								}
								else if (num2 == 2)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text71, array5[j]);
									num2++;
								}
							}
						}
						if (num2 == 0)
						{
							Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText112);
							return;
						}
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText112);
						return;
					}
				}
				// These three fields use the two-argument EncodeField, which gives no status code,
				// so a failure has only one message.
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text69);
				if (obj != null)
				{
					string text6 = HexCodec.EncodeField(obj, TagTable.ekx);
					if (text6 != null)
					{
						text += text6;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799380));
						return;
					}
				}
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text70);
				if (obj != null)
				{
					string text7 = HexCodec.EncodeField(obj, TagTable.eky);
					if (text7 != null)
					{
						text += text7;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799380));
						return;
					}
				}
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text71);
				if (obj != null)
				{
					string text8 = HexCodec.EncodeField(obj, TagTable.ekz);
					if (text8 != null)
					{
						text += text8;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799380));
						return;
					}
				}
				// LookupText110 spreads into Text63 to Text65 under the same rules; those fields
				// are encoded further down with tags ela, elb and elc.
				if (DictionaryHelper2.ContainsKey(parameters, UiText.LookupText110))
				{
					obj = DictionaryHelper2.GetValue(parameters, UiText.LookupText110);
					if (obj.GetType().IsArray)
					{
						object[] array6 = (object[])obj;
						if (array6.Length == 0)
						{
							Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText110);
							return;
						}
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text63);
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text64);
						DictionaryHelper2.RemoveKey(parameters, ResourceStrings.Text65);
						int num3 = 0;
						for (int k = 0; k < array6.Length; k++)
						{
							if (array6[k] == null || !(array6[k] is string) || !DictionaryHelper2.AreEqual((string)array6[k],
								string.Empty))
							{
								if (num3 == 0)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text63, array6[k]);
									num3++;
								}
								else if (num3 == 1)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text64, array6[k]);
									num3++;
								}
								else if (num3 == 2)
								{
									DictionaryHelper2.SetValue(parameters, ResourceStrings.Text65, array6[k]);
									num3++;
								}
							}
						}
						if (num3 == 0)
						{
							Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText110);
							return;
						}
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + UiText.LookupText110);
						return;
					}
				}
				// Same five-argument pattern as Text66, but status 6 and the fallback use
				// different messages.
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text63);
				if (obj != null)
				{
					int[] array7 = new int[1];
					string text9 = HexCodec.EncodeField(obj, TagTable.ela, DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72),
						DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76), array7);
					if (text9 == null && array7[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
						return;
					}
					if (text9 == null && array7[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
					if (text9 == null && array7[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461799313));
						return;
					}
					if (text9 == null && array7[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799405));
						return;
					}
					if (text9 != null)
					{
						text += text9;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799173));
						return;
					}
				}
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text64);
				if (obj != null)
				{
					int[] array8 = new int[1];
					string text10 = HexCodec.EncodeField(obj, TagTable.elb, DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72),
						DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76), array8);
					if (text10 == null && array8[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
						return;
					}
					if (text10 == null && array8[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
					if (text10 == null && array8[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461799313));
						return;
					}
					if (text10 == null && array8[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799405));
						return;
					}
					if (text10 != null)
					{
						text += text10;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799173));
						return;
					}
				}
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text65);
				if (obj != null)
				{
					int[] array9 = new int[1];
					string text11 = HexCodec.EncodeField(obj, TagTable.elc, DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72),
						DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76), array9);
					if (text11 == null && array9[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
						return;
					}
					if (text11 == null && array9[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
					if (text11 == null && array9[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461799313));
						return;
					}
					if (text11 == null && array9[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799405));
						return;
					}
					if (text11 != null)
					{
						text += text11;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461799173));
						return;
					}
				}
				// Set once the Text76 field is appended under tag dxt; the Text72 step reads it to
				// avoid adding a second dxt part.
				bool flag = false;
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text76);
				if (obj != null)
				{
					// Text76 follows the last of the ela to elc fields and comes before the
					// firmware-dependent field and Text72.
					string text12 = HexCodec.EncodeField(obj, TagTable.dxt);
					if (text12 != null)
					{
						text += text12;
						flag = true;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text76);
						return;
					}
				}
				else if (amountInputType == valsavel_universal.AmountInputType.AMOUNT_AND_TIPS
					|| amountInputType ==
					valsavel_universal.AmountInputType.AMOUNT_AND_TIPS_IN_PERCENTAGE)
				{
					// Without Text76, the two tips input types are rejected; any other amount
					// input type proceeds.
					Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text76 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
					return;
				}
				obj = DictionaryHelper2.GetValue(parameters, StringTable3.gfm(461826671));
				if (obj != null)
				{
					// Tag emy is the default; eby is used when the firmware version from
					// Session.usbHost's request builder is empty or its text starts with Text27 or
					// Text28.
					string text13 = TagTable.emy;
					if (DictionaryHelper2.AreEqual(Session.usbHost.GetRequestBuilder().GetFirmwareVersion(), string.Empty) || DictionaryHelper2.StartsWith(HexCodec.HexToText(Session.usbHost.GetRequestBuilder()
						.GetFirmwareVersion()), ResourceStrings.Text27) || DictionaryHelper2.StartsWith(HexCodec.HexToText(Session.usbHost.GetRequestBuilder().GetFirmwareVersion()), ResourceStrings.Text28))
					{
						text13 = TagTable.eby;
					}
					// EncodeField receives whichever tag was chosen above; the failure message
					// names no field.
					string text14 = HexCodec.EncodeField(obj, text13);
					if (text14 != null)
					{
						text += text14;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461825414));
						return;
					}
				}
				// Text72 is required in every case: if it is absent, an error is raised even when
				// every other field was valid.
				obj = DictionaryHelper2.GetValue(parameters, ResourceStrings.Text72);
				if (obj != null)
				{
					string text15 = HexCodec.EncodeField(obj, TagTable.dxp);
					if (text15 != null)
					{
						if (flag)
						{
							// Keeps text15 only up to its first TagTable.dxt occurrence and drops
							// the rest, because the dxt field from Text76 is already in text.
							text15 = DictionaryHelper2.Substring(text15, 0, text15.IndexOf(TagTable.dxt));
						}
						text += text15;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text07 + StringTable3.gfm(461825895) + ResourceStrings.Text72);
						return;
					}
				}
				else
				{
					Session.RaiseError(ErrorCode4.fze, ResourceStrings.Text72 + StringTable3.gfm(461825895) + ResourceStrings.Text06);
					return;
				}
				// edn and the fields after it are optional; each failure has a fixed message with
				// no field name appended.
				obj = DictionaryHelper2.GetValue(parameters, StringTable3.gfm(461824239));
				if (obj != null)
				{
					string text16 = HexCodec.EncodeField(obj, TagTable.edn);
					if (text16 != null)
					{
						text += text16;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461799189));
						return;
					}
				}
				// dxz takes its two companion values from keys other than Text72 and Text76, and
				// has its own message for every status code.
				obj = DictionaryHelper2.GetValue(parameters, StringTable3.gfm(461825445));
				if (obj != null)
				{
					int[] array10 = new int[1];
					string text17 = HexCodec.EncodeField(obj, TagTable.dxz, DictionaryHelper2.GetValue(parameters, StringTable3.gfm(461825483)),
						DictionaryHelper2.GetValue(parameters, StringTable3.gfm(461824988)), array10);
					if (text17 == null && array10[0] == 2)
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461799222));
						return;
					}
					if (text17 == null && array10[0] == 4)
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461799248));
						return;
					}
					if (text17 == null && array10[0] == 5)
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461799281));
						return;
					}
					if (text17 == null && array10[0] == 6)
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461799066));
						return;
					}
					if (text17 != null)
					{
						text += text17;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, StringTable3.gfm(461798549));
						return;
					}
				}
				// eop is the last field, so when present its hex ends the payload.
				obj = DictionaryHelper2.GetValue(parameters, UiText.LookupText115);
				if (obj != null)
				{
					string text18 = HexCodec.EncodeField(obj, TagTable.eop);
					if (text18 != null)
					{
						text += text18;
					}
					else
					{
						Session.RaiseError(ErrorCode4.fze, UiText.LookupText67 + StringTable3.gfm(461825895) + UiText.LookupText115);
						return;
					}
				}
				// retryCount is reset before the new pendingRequest is stored, so a retry count
				// from an earlier request does not carry over.
				TerminalController.retryCount = 0;
				// Example: if only Text72 was supplied, the payload is just its dxp encoding
				// turned into bytes.
				TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786156, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(text));
				Queue.Enqueue(TerminalController.pendingRequest);
			}
		}
	}
}
