/*
 * Queues a write-all-parameters request under the state lock. The payload is 49 TagTable constants
 * joined in a fixed order and framed behind WriteAllParamsTag with its byte length. It is stored
 * as the terminal's pending Packet and then enqueued. The method also sets IsCardInserted and
 * clears HasPendingPrompt, both while the lock is held.
 */
using System;

sealed class WriteAllParamsCommand : RequestHandlerBase
{
    internal WriteAllParamsCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void SendWriteAllParams()
    {
        lock (State.syncLock)
        {
            // Only EnsureReady is checked; IsReadyForCommand, which the status and start commands
            // also require, is not tested here.
            if (!State.EnsureReady()) return;

            String command, payload;

            command = String.Empty;

            #region cb command string
            // These appends set the order of the tags on the wire, so inserting or moving one
            // changes the request.
            payload = String.Empty;

            payload = payload + TagTable.ParamTag01;
            payload = payload + TagTable.ParamTag02;
            payload = payload + TagTable.ParamTag03;
            payload = payload + TagTable.ParamTag04;
            payload = payload + TagTable.ParamTag05;
            payload = payload + TagTable.ParamTag06;
            payload = payload + TagTable.ParamTag07;
            payload = payload + TagTable.ParamTag08;
            payload = payload + TagTable.ParamTag09;
            payload = payload + TagTable.ParamTag10;
            payload = payload + TagTable.ParamTag11;
            payload = payload + TagTable.ParamTag12;
            payload = payload + TagTable.ParamTag13;
            payload = payload + TagTable.ParamTag14;
            payload = payload + TagTable.ParamTag15;
            payload = payload + TagTable.ParamTag16;
            payload = payload + TagTable.ParamTag17;
            payload = payload + TagTable.ParamTag18;
            payload = payload + TagTable.ParamTag19;
            payload = payload + TagTable.ParamTag20;
            payload = payload + TagTable.ParamTag21;
            payload = payload + TagTable.ParamTag22;
            payload = payload + TagTable.ParamTag23;
            payload = payload + TagTable.ParamTag24;
            payload = payload + TagTable.ParamTag25;
            payload = payload + TagTable.ParamTag26;
            payload = payload + TagTable.ParamTag27;
            payload = payload + TagTable.ParamTag28;
            payload = payload + TagTable.ParamTag29;
            payload = payload + TagTable.ParamTag30;
            payload = payload + TagTable.ParamTag31;
            // GponTag fills the 32nd position; ConfigurationResponder reads a value under this
            // same tag.
            payload = payload + TagTable.GponTag;
            payload = payload + TagTable.ParamTag33;
            payload = payload + TagTable.ParamTag34;
            payload = payload + TagTable.ParamTag35;
            payload = payload + TagTable.ParamTag36;
            payload = payload + TagTable.ParamTag37;
            payload = payload + TagTable.ParamTag38;
            payload = payload + TagTable.ParamTag39;
            payload = payload + TagTable.ParamTag40;
            payload = payload + TagTable.ParamTag41;
            payload = payload + TagTable.ParamTag42;
            payload = payload + TagTable.ParamTag43;
            payload = payload + TagTable.ParamTag44;
            payload = payload + TagTable.ParamTag45;
            payload = payload + TagTable.ParamTag46;
            payload = payload + TagTable.ParamTag47;
            payload = payload + TagTable.ParamTag48;
            payload = payload + TagTable.ParamTag49;
            #endregion cb command string

            // The hex payload length is halved to give the byte count, so 196 hex characters frame
            // as 98 bytes.
            command = command + TagTable.WriteAllParamsTag + HexCodec.FormatLength((DictionaryHelper2.Length(payload) / 2)) + payload;

            TerminalController.retryCount = 0;
            // Set before the request is queued, so any code that reads the flag once the Packet is
            // in the queue already sees true.
            TerminalController.IsCardInserted = true;

            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787839, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(command));

            Queue.Enqueue(TerminalController.pendingRequest);
            // Cleared after enqueueing but still inside the lock, so other code taking syncLock
            // sees the queued request and the cleared flag together.
            TerminalController.HasPendingPrompt = false;
        } //--LOCK END
    } //--~~~
} //--CLASS END
