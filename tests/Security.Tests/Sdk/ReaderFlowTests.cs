using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Lorbetix.ValsaVel.ClassicDesktop;
using Xunit;

namespace Security.Tests.Sdk
{
    /// <summary>
    /// The app's payment flow through ValsaVelController, called as the app calls it, against the
    /// stand-in reader of stubs/CardReader that the vendor libraries' stand-ins reach: every
    /// callback is computed by the SDK from the reader's bytes. The controller and the SDK's
    /// DeviceController are one per process, so the tests share one link to the reader (USB or
    /// Bluetooth, opened as a test needs it); each sale first writes the card the reader presents
    /// into the reader's settings file. Multi-byte values come out as hex bytes with dashes, as
    /// the SDK's TLV reader writes them under the stand-in string table.
    /// </summary>
    public class ReaderFlowTests : IClassFixture<ReaderFlowTests.ReaderLink>
    {
        private const string Track2 = ";4152311234567890=25122010000000000000?";
        private const string Emv = "5A0847617390010101199F2608A1B2C3D4E5F60718";

        private readonly ReaderLink reader;
        private readonly ValsaVelController controller;

        public ReaderFlowTests(ReaderLink reader)
        {
            this.reader = reader;
            controller = ValsaVelController.getInstance(reader.Events.Proxy);
        }

        [Fact]
        public void UsbConnectsAndTheDeviceInfoIsTheReaders()
        {
            reader.Close();
            controller.startUsb();
            reader.Events.Await("onUsbConnected");
            Assert.Equal(ConnectionMode.USB, controller.getConnectionMode());

            controller.getDeviceInfo();
            var info = (Dictionary<string, string>)reader.Events.Await("onReturnDeviceInfo")[0];
            Assert.Equal(Dashed("WP0042"), info[UiText.LookupText123]);
        }

        [Fact]
        public void SwipedCardIsReportedAndTheOnlineResultEndsTheSale()
        {
            reader.Use(ConnectionMode.USB, "{\"type\":\"swipe\",\"track2\":\"" + Track2 + "\"}");
            StartSale();
            Assert.Equal(CheckCardMode.SWIPE_OR_INSERT, reader.Events.Await("onWaitingForCard")[0]);
            object[] card = reader.Events.Await("onReturnCheckCardResult");
            Assert.Equal(CheckCardResult.SWIPED, card[0]);
            Assert.Equal(Dashed(Track2), ((Dictionary<string, string>)card[1])["encTrack2"]);

            controller.sendOnlineProcessResult("8A023030");
            Assert.Equal(TransactionResult.APPROVED, reader.Events.Await("onReturnTransactionResult")[0]);
        }

        [Fact]
        public void ChipCardOverBluetoothTakesThePinAndTheConfirmThenGoesOnline()
        {
            reader.Use(ConnectionMode.BLUETOOTH, "{\"type\":\"chip\",\"emv\":\"" + Emv + "\",\"pin\":\"ENTERED\"}");
            StartSale();
            Assert.Equal(PinEntrySource.KEYPAD, reader.Events.Await("onRequestPinEntry")[0]);
            Assert.Equal(PinEntryResult.ENTERED, reader.Events.Await("onReturnPinEntryResult")[0]);
            reader.Events.Await("onRequestFinalConfirm");

            controller.sendFinalConfirmResult(true);
            Assert.Equal(Emv, reader.Events.Await("onRequestOnlineProcess")[0]);
            controller.sendOnlineProcessResult("8A023035");
            Assert.Equal(TransactionResult.DECLINED, reader.Events.Await("onReturnTransactionResult")[0]);
        }

        [Fact]
        public void CancelEndsTheCardCheckOnlyWhileTheReaderWaits()
        {
            reader.Use(ConnectionMode.USB, "{\"type\":\"none\"}");
            StartSale();
            reader.Events.Await("onWaitingForCard");

            controller.cancelCheckCard();
            Assert.Equal(true, reader.Events.Await("onReturnCancelCheckCardResult")[0]);
            controller.cancelCheckCard();
            Assert.Equal(false, reader.Events.Await("onReturnCancelCheckCardResult")[0]);
        }

        [Fact]
        public void AmountSetBeforeTheReaderAsksIsSentWhenItAsks()
        {
            reader.Use(ConnectionMode.USB, "{\"type\":\"none\"}");
            Assert.True(controller.setAmount(new Dictionary<string, object>
            {
                { "amount", "150.00" }, { "transactionType", TransactionType.GOODS }, { "currencyCode", "484" }
            }));
            controller.startEmv(new Dictionary<string, object> { { "emvOption", EmvOption.START } });
            reader.Events.Await("onWaitingForCard");
            Assert.Throws<Xunit.Sdk.TrueException>(() => reader.Events.Await("onRequestSetAmount", 1));
            controller.cancelCheckCard();
            reader.Events.Await("onReturnCancelCheckCardResult");
        }

        [Fact]
        public void SetAmountWithoutAnAmountIsRefused()
        {
            reader.Use(ConnectionMode.USB, "{\"type\":\"none\"}");
            Assert.False(controller.setAmount(new Dictionary<string, object> { { "currencyCode", "484" } }));
            Assert.Equal(Error.INPUT_INVALID, reader.Events.Await("onError")[0]);
        }

        [Fact]
        public void NonHexCommandIsRefusedAndNotSent()
        {
            reader.Use(ConnectionMode.USB, "{\"type\":\"none\"}");
            TerminalController.pendingRequest = null;
            DeviceController.GetInstance(null).RunSjOperation("0A1G");
            Assert.Null(TerminalController.pendingRequest);
        }

        [Fact]
        public void IdleUsbPollOwesNoReply()
        {
            reader.Use(ConnectionMode.USB, "{\"type\":\"none\"}");
            // Each idle read window of the poll loop (one second) must not count as a reply.
            Thread.Sleep(2500);
            DeviceProfile profile = (DeviceProfile)typeof(DeviceController).GetField("deviceProfile", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DeviceController.GetInstance(null));
            Assert.False(profile.WaitForPending(300, 0));
        }

        [Fact]
        public void DecodeTlvKeysEachTagInBothCasesAndBadHexGivesNothing()
        {
            Dictionary<string, string> tags = ValsaVelController.decodeTlv("9C01098A0130");
            Assert.Equal("09", tags["9C"]);
            Assert.Equal("09", tags["9c"]);
            Assert.Equal("30", tags["8A"]);
            Assert.Empty(ValsaVelController.decodeTlv("9C01ZZ"));
        }

        /// <summary>
        /// Starts EMV and sets the amount with the keys and values the app gives.
        /// </summary>
        private void StartSale()
        {
            controller.startEmv(new Dictionary<string, object>
            {
                { "emvOption", EmvOption.START }, { "checkCardMode", CheckCardMode.SWIPE_OR_INSERT },
                { "checkCardTimeout", "120" }, { "terminalTime", DateTime.Now.ToString("yyMMddHHmmss") }
            });
            reader.Events.Await("onRequestSetAmount");
            Assert.True(controller.setAmount(new Dictionary<string, object>
            {
                { "amount", "150.00" }, { "transactionType", TransactionType.GOODS }, { "currencyCode", "484" }
            }));
        }

        private static string Dashed(string text)
        {
            return BitConverter.ToString(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// The reader's settings file, named by CARDREADER_JSON while the tests run, and the link
        /// to the reader: opened over USB or on the reader's Bluetooth port, and closed at the end.
        /// </summary>
        public sealed class ReaderLink : IDisposable
        {
            private const string Port = "/dev/rfcomm9";
            private readonly string settings = Path.Combine(Path.GetTempPath(), "reader-" + Guid.NewGuid().ToString("N") + ".json");
            internal readonly Listener Events = new Listener();

            public ReaderLink()
            {
                Present("{\"type\":\"none\"}");
                Environment.SetEnvironmentVariable("CARDREADER_JSON", settings);
            }

            internal void Present(string card)
            {
                File.WriteAllText(settings, "{\"port\":\"" + Port + "\",\"deviceInfo\":{\"Tag123\":\"WP0042\"},\"card\":" + card + "}");
            }

            /// <summary>
            /// The card the reader presents next, on a link of the given kind; the events so far are
            /// dropped.
            /// </summary>
            internal void Use(ConnectionMode mode, string card)
            {
                Present(card);
                ValsaVelController controller = ValsaVelController.getInstance(Events.Proxy);
                if (controller.getConnectionMode() != mode)
                {
                    Close();
                    if (mode == ConnectionMode.USB)
                    {
                        controller.startUsb();
                        Events.Await("onUsbConnected");
                    }
                    else
                    {
                        controller.connectBT(Port);
                        Events.Await("onBTConnected");
                    }
                }
                Events.Clear();
            }

            internal void Close()
            {
                ValsaVelController controller = ValsaVelController.getInstance(Events.Proxy);
                if (controller.getConnectionMode() == ConnectionMode.USB)
                {
                    controller.stopUsb();
                }
                else if (controller.getConnectionMode() == ConnectionMode.BLUETOOTH)
                {
                    DeviceController.GetInstance(null).DisconnectBluetooth();
                }
                Events.Clear();
            }

            public void Dispose()
            {
                Close();
                Environment.SetEnvironmentVariable("CARDREADER_JSON", null);
                File.Delete(settings);
            }
        }

        /// <summary>
        /// The app's listener as the test sees it: each callback with its arguments, in order.
        /// </summary>
        internal sealed class Listener : RealProxy
        {
            private readonly List<IMethodCallMessage> calls = new List<IMethodCallMessage>();
            internal readonly ValsaVelControllerListener Proxy;

            internal Listener() : base(typeof(ValsaVelControllerListener))
            {
                Proxy = (ValsaVelControllerListener)GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                lock (calls)
                {
                    calls.Add(call);
                    Monitor.PulseAll(calls);
                }
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }

            internal void Clear()
            {
                lock (calls)
                {
                    calls.Clear();
                }
            }

            /// <summary>
            /// The arguments of the first call of the callback not awaited yet.
            /// </summary>
            internal object[] Await(string callback, int seconds = 15)
            {
                DateTime end = DateTime.Now.AddSeconds(seconds);
                lock (calls)
                {
                    while (true)
                    {
                        IMethodCallMessage call = calls.FirstOrDefault(c => c.MethodName == callback);
                        if (call != null)
                        {
                            calls.Remove(call);
                            return call.Args;
                        }
                        Assert.True(DateTime.Now < end, callback + " was not called; calls: " + string.Join(", ", calls.Select(c => c.MethodName)));
                        Monitor.Wait(calls, 100);
                    }
                }
            }
        }
    }
}
