/*
 * Reads four nodes (dzz, eaz, ecn, eak) from a parsed node list and reports them through
 * resultSink.RaiseWriteCardDataResult. dzz is read as a hex status where 0 gives true and 1 gives
 * false; the other three values go into a three-entry dictionary. Any other status, or an
 * exception while converting, raises ErrorCode4.fzf instead.
 */
using System;
using System.Collections.Generic;

namespace VelleRex
{
	internal sealed class DeviceStatusHandler : HandlerBase
	{
		internal DeviceStatusHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
		{
		}

		internal void ParseStatusResponse(List<TlvNode> list, bool flag)
		{
			string text = TlvReader.FindNodeSorted(list, TagTable.dzz).Value;
			string text2 = TlvReader.FindNodeSorted(list, TagTable.eaz).Value;
			string text3 = TlvReader.FindNodeSorted(list, TagTable.ecn).Value;
			string text4 = TlvReader.FindNodeSorted(list, TagTable.eak).Value;
			try
			{
				// Convert.ToInt32 returns 0 for a null string, so a missing dzz value counts as
				// true here.
				int num = Convert.ToInt32(text, 16);
				bool flag2;
				switch (num)
				{
				case 0:
					flag2 = true;
					break;
				case 1:
					flag2 = false;
					break;
				default:
					resultSink.RaiseError(ErrorCode4.fzf, string.Empty);
					return;
				}
				text2 = text2 != null ? text2 : string.Empty;
				text3 = text3 != null ? text3 : StringTable3.gfm(461829354);
				text4 = text4 != null ? text4 : string.Empty;
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add(StringTable3.gfm(461802694), text2);
				// ecn is stored as decimal text: "1A" becomes "26".
				dictionary.Add(StringTable3.gfm(461802700), Convert.ToInt32(text3, 16).ToString());
				dictionary.Add(StringTable3.gfm(461802716), text4);
				resultSink.RaiseWriteCardDataResult(flag2, dictionary);
			}
			catch (Exception)
			{
				resultSink.RaiseError(ErrorCode4.fzf, string.Empty);
			}
		}
	}
}
