/*
 * Checks a command string against a pattern, packs one byte per character into a TLV value under
 * TagTable.CommandData, and queues it as the pending request. All of this runs under the
 * controller's sync lock.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

internal sealed class CommandSender : RequestHandlerBase
{
    internal CommandSender(DeviceController session, TerminalController state, DeviceSession queue) : base(session, state, queue)
    {
    }

    internal void SendHexCommand(string command)
    {
        lock (State.syncLock)
        {
            if (!State.EnsureReady())
            {
                return;
            }

            // A null or non-matching command raises InvalidInput and calls RunAppOperation before
            // returning, and nothing is queued.
            if (command == null || !Regex.Match(command, StringTable3.Get(461797955)).Success)
            {
                Session.RaiseError(ErrorCode4.InvalidInput, string.Empty);
                State.RunAppOperation();
                return;
            }

            MemoryStream digits = new MemoryStream();
            for (int index = 0; index < command.Length; index++)
            {
                // Each character position becomes one byte through Convert.ToByte, which parses
                // decimal text. For "123" the value bytes are 01 02 03, whose hex is "010203".
                digits.WriteByte(Convert.ToByte(DictionaryHelper2.Substring(command, index, index + 1)));
            }

            string tlv = string.Empty;
            string valueHex = HexCodec.ToHexString(digits.ToArray());
            // The length field counts bytes, which is half the hex length, so "010203" gets a
            // length of 3.
            tlv = tlv + TagTable.CommandData + HexCodec.EncodeLength(valueHex.Length / 2) + valueHex;

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787100, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.FromHexString(tlv));
            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
}
