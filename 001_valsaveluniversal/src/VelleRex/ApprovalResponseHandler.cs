/*
 * Reads the dzz node's value from a parsed node list as a hex number: 0 reports true and 1 reports
 * false through resultSink.RaiseLedsFirmwareUpdate. A missing value, any other number, or an
 * exception while converting raises ErrorCode4.fzf instead.
 */
using System;
using System.Collections.Generic;

namespace VelleRex
{
	internal sealed class ApprovalResponseHandler : HandlerBase
	{
		internal ApprovalResponseHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
		{
		}

		internal void ParseApprovalResponse(List<TlvNode> list, bool flag)
		{
			string text = TlvReader.FindNodeSorted(list, TagTable.dzz).Value;
			try
			{
				if (text != null)
				{
					// Parsed in base 16, so "0" and "00" both give 0 and "01" gives 1.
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
					resultSink.RaiseLedsFirmwareUpdate(flag2);
				}
				else
				{
					resultSink.RaiseError(ErrorCode4.fzf, string.Empty);
				}
			}
			catch (Exception)
			{
				resultSink.RaiseError(ErrorCode4.fzf, string.Empty);
			}
		}
	}
}
