/// <summary>
/// Queues a terminal-info request under State.syncLock after State.EnsureReady succeeds; otherwise
/// nothing is sent. When usbHost reports the StreamMediaMsr outcome, it marks the event sink with
/// DEVICE_INFO and queues the fixed ByteLiteral322 packet with no payload. Otherwise it joins 49
/// TagTable tag strings, in fixed order, into one hex list. It prefixes TagTable.eao and the output
/// of HexCodec.EncodeLength, then sends the hex-decoded bytes with Blob461787839. EncodeLength
/// receives DictionaryHelper2.Length of the list divided by two, since two hex characters make one
/// byte; a 98-character list gives 49. Both paths reset retryCount, store the packet as
/// pendingRequest, enqueue it, then clear HasPendingPrompt and IsCardInserted. These are shared
/// TerminalController state, so the writes stay inside the lock. A new tag only needs appending,
/// because the length is recomputed.
/// </summary>
internal sealed class TerminalInfoCommand : RequestHandlerBase {

    #region Constructors, Destructors

    internal TerminalInfoCommand(DeviceController o, TerminalController e, DeviceSession af) : base (o, e, af) {

    }

    #endregion //Constructors, Destructors


    #region Internal

    internal void SendTerminalInfoRequest() {

        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }


            if (Session.usbHost.GetOutcome() == TransactionContext.CvmOutcome.StreamMediaMsr) {
                Session.usbHost.GetEventSink().Set(ErrorDetails.Kind.DEVICE_INFO);

                TerminalController.retryCount = 0;

                TerminalController.pendingRequest = new Packet(ConstantTable.ByteLiteral322, TerminalController.DefaultChannel, PriorityLevels.Normal, null);


                Queue.Enqueue(TerminalController.pendingRequest);

                TerminalController.HasPendingPrompt = false;
                TerminalController.IsCardInserted = false;

                return;
            }



            var msg = string.Empty;
            msg = msg + TagTable.dzh;
            msg = msg + TagTable.eax;
            msg = msg + TagTable.dzp;
            msg = msg + TagTable.dzn;
            msg = msg + TagTable.dzr;
            msg = msg + TagTable.dzt;
            msg = msg + TagTable.eea;
            msg = msg + TagTable.dzv;
            msg = msg + TagTable.dzx;
            msg = msg + TagTable.eaj;
            msg = msg + TagTable.eak;
            msg = msg + TagTable.eal;
            msg = msg + TagTable.ebx;
            msg = msg + TagTable.eci;
            msg = msg + TagTable.eck;
            msg = msg + TagTable.dzj;
            msg = msg + TagTable.edg;
            msg = msg + TagTable.edh;
            msg = msg + TagTable.ebo;
            msg = msg + TagTable.eau;
            msg = msg + TagTable.eat;
            msg = msg + TagTable.egf;
            msg = msg + TagTable.egh;
            msg = msg + TagTable.egp;
            msg = msg + TagTable.ean;
            msg = msg + TagTable.egq;
            msg = msg + TagTable.egr;
            msg = msg + TagTable.ehh;
            msg = msg + TagTable.ehk;
            msg = msg + TagTable.ehl;
            msg = msg + TagTable.ejs;
            msg = msg + TagTable.ejt;
            msg = msg + TagTable.eju;
            msg = msg + TagTable.ekq;
            msg = msg + TagTable.eks;
            msg = msg + TagTable.elq;
            msg = msg + TagTable.els;
            msg = msg + TagTable.elu;
            msg = msg + TagTable.elw;
            msg = msg + TagTable.elm;
            msg = msg + TagTable.elo;
            msg = msg + TagTable.eps;
            msg = msg + TagTable.epu;
            msg = msg + TagTable.ekl;
            msg = msg + TagTable.ems;
            msg = msg + TagTable.end;
            msg = msg + TagTable.ene;
            msg = msg + TagTable.emo;
            msg = msg + TagTable.emp;

            var result = string.Empty
                         + TagTable.eao
                         + HexCodec.EncodeLength(DictionaryHelper2.Length(msg) / 2)
                         + msg;


            TerminalController.retryCount = 0;

            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461787839, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(result));


            Queue.Enqueue(TerminalController.pendingRequest);

            TerminalController.HasPendingPrompt = false;
            TerminalController.IsCardInserted = false;
        }
    }

    #endregion //Internal
}
