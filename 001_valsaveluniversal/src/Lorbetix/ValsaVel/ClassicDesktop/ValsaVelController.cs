/*
 * Gathers the small nested classes that carry callback data for ValsaVelController. Most are
 * relays: their public fields are filled first, and a parameterless Notify then passes them,
 * usually in one call, to controller.listener, or to controller.internalListener for the internal
 * ones. Because Notify takes no arguments, everything it sends must already sit in the fields, and
 * the listener is looked up only when Notify runs. Only InternalDataRelay and InternalStatusRelay
 * test their listener for null. Three holder classes keep data beside the controller with no
 * method, and the two display-settings relays reach the listener through an adl scope instead.
 */
namespace Lorbetix.ValsaVel.ClassicDesktop
{
    using System.Collections.Generic;

    public partial class ValsaVelController
    {
        private sealed partial class EnableInputAmountRelay
        {
            /// <summary>
            /// Hands hpy to onReturnEnableInputAmountResult on the listener reached through hpz;
            /// neither hpz nor its listener is checked, so both must be set before this runs.
            /// </summary>
            internal void Notify()
            {
                hpz.listener.onReturnEnableInputAmountResult(hpy);
            }
        }

        /// <summary>
        /// Holds the location string until Notify forwards it to the application's callback object
        /// listener; the field must be set before Notify runs.
        /// </summary>
        private sealed class CapkLocationRelay
        {
            public string location;
            /// <summary>
            /// Source of listener; it is read only when Notify runs, so a listener assigned after
            /// the relay was filled is still the one called.
            /// </summary>
            public ValsaVelController controller;

            /// <summary>
            /// Calls listener without a null check, so listener must already be assigned when this runs.
            /// </summary>
            internal void Notify()
            {
                controller.listener.onReturnCAPKLocation(location);
            }
        }

        /// <summary>
        /// Carries the four parts of a power-on result and sends them in one call in field order.
        /// atrLength is stored separately and is not derived from atr here, so whoever fills the
        /// relay must keep the two consistent.
        /// </summary>
        private sealed class PowerOnIccRelay
        {
            public bool success;
            public string ksn;
            public string atr;
            public int atrLength;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnPowerOnIccResult(success, ksn, atr, atrLength);
            }
        }

        /// <summary>
        /// Passes the tlv string unchanged to onRequestOnlineProcess; nothing here parses or checks
        /// it.
        /// </summary>
        private sealed class OnlineProcessRelay
        {
            public string tlv;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onRequestOnlineProcess(tlv);
            }
        }

        /// <summary>
        /// One error record with three ways to report it: straight to listener, as an internal status to
        /// internalListener, or as either a reset or an error.
        /// </summary>
        private sealed class ErrorRelay
        {
            public Error error;
            /// <summary>
            /// Sent by NotifyError and used in the label matching of NotifyErrorOrReset;
            /// NotifyInternal ignores it and sends fixed text instead.
            /// </summary>
            public string message;
            /// <summary>
            /// Read only by NotifyErrorOrReset; the other two methods ignore it.
            /// </summary>
            public ErrorDetails.Kind detail;
            public ValsaVelController controller;

            /// <summary>
            /// Plain error path: reports error and message without looking at detail, the same call
            /// ErrorWithMessageRelay and ErrorNotifyRelay make.
            /// </summary>
            internal void NotifyError()
            {
                controller.listener.onError(error, message);
            }

            /// <summary>
            /// Each matching error code sends one fixed text from StringTable3 to internalListener with success
            /// set to true. Codes not listed here send nothing at all.
            /// </summary>
            internal void NotifyInternal()
            {
                // These are separate if statements, not an else-if chain, and this path has no
                // null guard on internalListener, so it must be set whenever error is one of the
                // listed codes.
                if (error == Error.COMM_ERROR)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461831141));
                }
                if (error == Error.DEVICE_BUSY)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830915));
                }
                if (error == Error.INPUT_INVALID)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830929));
                }
                if (error == Error.UNKNOWN)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830949));
                }
                if (error == Error.CMD_NOT_AVAILABLE)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830967));
                }
                if (error == Error.AUDIO_IS_STARTING)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830999));
                }
                if (error == Error.AUDIO_IS_STOPPING)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461831023));
                }
                if (error == Error.BLUETOOTH_IS_CONNECTING)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830791));
                }
                if (error == Error.BLUETOOTH_IS_DISCONNECTING)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830817));
                }
                if (error == Error.FAIL_TO_START_AUDIO)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830848));
                }
                if (error == Error.FAIL_TO_START_BT)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830878));
                }
                if (error == Error.FAIL_TO_START_USB)
                {
                    controller.internalListener.onInternalFunction1(true, StringTable3.gfm(461830904));
                }
            }

            /// <summary>
            /// Turns two COMM_ERROR cases into device-reset callbacks and reports everything else
            /// as an error. The checks run in order and each match returns at once, so the first
            /// rule wins. Example: COMM_ERROR with detail APP_RESET and a message matching
            /// ServiceLabel02 gives onDeviceReset(false, APP_RESET_DEVICE); the same error with any
            /// other detail skips that rule, becomes RECOVERY_ATTEMPT only if the message matches
            /// ServiceLabel03, and otherwise ends in onError.
            /// </summary>
            internal void NotifyErrorOrReset()
            {
                if (detail == ErrorDetails.Kind.APP_RESET && error == Error.COMM_ERROR && DictionaryHelper.AreEqual(message, ServiceLabels.ServiceLabel02))
                {
                    controller.listener.onDeviceReset(false, DeviceResetReason.APP_RESET_DEVICE);
                    return;
                }
                // Does not look at detail, so any COMM_ERROR whose message matches ServiceLabel03
                // becomes a recovery-attempt reset, whatever its detail.
                if (error == Error.COMM_ERROR && DictionaryHelper.AreEqual(message, ServiceLabels.ServiceLabel03))
                {
                    controller.listener.onDeviceReset(false, DeviceResetReason.RECOVERY_ATTEMPT);
                    return;
                }
                // Reached by every error the two rules above did not catch, including all
                // non-COMM_ERROR codes of any detail.
                controller.listener.onError(error, message);
            }
        }

        /// <summary>
        /// Sends the LED control outcome as a success flag with a message text in one call.
        /// </summary>
        private sealed class ControlLedRelay
        {
            public bool success;
            public string message;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnControlLEDResult(success, message);
            }
        }

        /// <summary>
        /// Unlike most relays here, this one checks internalListener for null first, so if internalListener is unset the data
        /// is dropped without any call.
        /// </summary>
        private sealed class InternalDataRelay
        {
            /// <summary>
            /// Holds a reference to the dictionary, not a copy, so changes made to it after the
            /// relay is filled but before Notify are what the listener sees.
            /// </summary>
            public Dictionary<string, string> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                // internalListener is read fresh at Notify time, so this check reflects the
                // controller's state then, not when the relay was filled.
                if (controller.internalListener != null)
                {
                    controller.internalListener.onInternalFunction2(data);
                }
            }
        }

        /// <summary>
        /// Keeps a check-card mode next to the controller; it has no method, so mode is used only
        /// by code that reads these fields.
        /// </summary>
        private sealed class CheckCardModeHolder
        {
            public CheckCardMode mode;
            public ValsaVelController controller;
        }

        /// <summary>
        /// Forwards a single TransactionResult to the listener with no other data.
        /// </summary>
        private sealed class TransactionResultRelay
        {
            public TransactionResult result;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnTransactionResult(result);
            }
        }

        /// <summary>
        /// Forwards the amount dictionary; its keys and values are whatever the filler stored, with
        /// no checks here.
        /// </summary>
        private sealed class AmountRelay
        {
            public Dictionary<string, string> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnAmount(data);
            }
        }

        /// <summary>
        /// Sends the success flag together with data in one call, so a failed read still delivers
        /// whatever dictionary was set.
        /// </summary>
        private sealed class ReadDisplayStringRelay
        {
            public bool success;
            public Dictionary<string, string> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnReadDisplayStringResult(success, data);
            }
        }

        /// <summary>
        /// Object-valued dictionary, unlike the string dictionaries of AmountRelay, so values of
        /// mixed types can travel in one call.
        /// </summary>
        private sealed class ReadTerminalSettingRelay
        {
            public Dictionary<string, object> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnReadTerminalSettingResult(data);
            }
        }

        /// <summary>
        /// selectedAccount travels beside result as a separate int; nothing here checks that the
        /// two agree.
        /// </summary>
        private sealed class AccountSelectionRelay
        {
            public AccountSelectionResult result;
            public int selectedAccount;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnAccountSelectionResult(result, selectedAccount);
            }
        }

        /// <summary>
        /// Hands over the CAPK object itself, so the listener receives the same instance the relay
        /// holds.
        /// </summary>
        private sealed class CapkDetailRelay
        {
            public CAPK capk;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnCAPKDetail(capk);
            }
        }

        /// <summary>
        /// The list is passed as is, so the listener sees the applications in the order they were
        /// stored.
        /// </summary>
        private sealed class SelectApplicationRelay
        {
            public List<string> applications;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onRequestSelectApplication(applications);
            }
        }

        private sealed class DisplaySettingsRelay
        {
            public bool success;
            public string message;
            public ValsaVelController controller;

            internal void Notify()
            {
                // Progress is forced to 100 before the result is sent, so a listener tracking
                // progress reaches completion first, even when success is false.
                controller.listener.onReturnUpdateDisplaySettingsProgress(100d);
                controller.listener.onReturnUpdateDisplaySettingsResult(success, message);
            }
        }

        /// <summary>
        /// Reports only the battery status; unlike PowerConnectedRelay, no power source is sent.
        /// </summary>
        private sealed class BatteryLowRelay
        {
            public BatteryStatus status;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onBatteryLow(status);
            }
        }

        /// <summary>
        /// Pairs the detection result with an object-valued data dictionary in one listener call.
        /// </summary>
        private sealed class NfcDetectCardRelay
        {
            public NfcDetectCardResult result;
            public Dictionary<string, object> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnNfcDetectCardResult(result, data);
            }
        }

        /// <summary>
        /// Same null guard as InternalDataRelay: if internalListener is unset, nothing is sent.
        /// </summary>
        private sealed class InternalStatusRelay
        {
            public bool success;
            public string message;
            public ValsaVelController controller;

            /// <summary>
            /// Sends the same two argument types as ErrorRelay.NotifyInternal, but here both
            /// success and message come from the fields instead of fixed values.
            /// </summary>
            internal void Notify()
            {
                if (controller.internalListener != null)
                {
                    controller.internalListener.onInternalFunction1(success, message);
                }
            }
        }

        /// <summary>
        /// Keeps a check-card result and its string data beside the controller; like
        /// CheckCardModeHolder it has no method.
        /// </summary>
        private sealed class CheckCardResultHolder
        {
            public CheckCardResult result;
            public Dictionary<string, string> data;
            public ValsaVelController controller;
        }

        /// <summary>
        /// Same shape as OnlineProcessRelay and ReversalDataRelay: one tlv string passed unchanged,
        /// here to onReturnBatchData.
        /// </summary>
        private sealed class BatchDataRelay
        {
            public string tlv;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnBatchData(tlv);
            }
        }

        /// <summary>
        /// Delivers a per-key TerminalSettingStatus map with an overall success flag; the flag is
        /// not computed from the map here, so the two are only as consistent as the filler made
        /// them.
        /// </summary>
        private sealed class GprsSettingsRelay
        {
            public bool success;
            public Dictionary<string, TerminalSettingStatus> statuses;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnUpdateGprsSettingsResult(success, statuses);
            }
        }

        /// <summary>
        /// Unlike the controller-based relays, this one reaches the listener through scope.hpt and
        /// takes the first argument from scope.hps, so scope must be set with both already filled;
        /// only data comes from this relay's own field.
        /// </summary>
        private sealed class ReadDisplaySettingsRelay
        {
            public Dictionary<string, object> data;
            public adl scope;

            internal void Notify()
            {
                scope.hpt.listener.onReturnReadDisplaySettingsResult(scope.hps, data);
            }
        }

        /// <summary>
        /// Forwards one DisplayPromptResult with no other data.
        /// </summary>
        private sealed class DisplayPromptRelay
        {
            public DisplayPromptResult result;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnDisplayPromptResult(result);
            }
        }

        /// <summary>
        /// Counterpart to EnableInputAmountRelay, but keeps its own success field and controller
        /// instead of going through hpz.
        /// </summary>
        private sealed class DisableInputAmountRelay
        {
            public bool success;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnDisableInputAmountResult(success);
            }
        }

        /// <summary>
        /// Reports only whether the CAPK update succeeded; no CAPK data is sent back, and
        /// RemoveCapkRelay does the same for removal.
        /// </summary>
        private sealed class UpdateCapkRelay
        {
            public bool success;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnUpdateCAPKResult(success);
            }
        }

        /// <summary>
        /// Unlike PowerOnIccRelay, power-off returns only a success flag.
        /// </summary>
        private sealed class PowerOffIccRelay
        {
            public bool success;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnPowerOffIccResult(success);
            }
        }

        /// <summary>
        /// Sends a DisplayText value with an extra message string; both pass through untouched.
        /// </summary>
        private sealed class DisplayTextRelay
        {
            public DisplayText text;
            public string message;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onRequestDisplayText(text, message);
            }
        }

        /// <summary>
        /// Same onError call as ErrorRelay.NotifyError but with no detail field, so no reset
        /// mapping can happen through this relay.
        /// </summary>
        private sealed class ErrorWithMessageRelay
        {
            public Error error;
            public string message;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onError(error, message);
            }
        }

        /// <summary>
        /// Delivers the VAS outcome with an object-valued dictionary in one call.
        /// </summary>
        private sealed class VasResultRelay
        {
            public VASResult result;
            public Dictionary<string, object> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnVasResult(result, data);
            }
        }

        /// <summary>
        /// Keeps one bool next to the controller and has no method.
        /// </summary>
        private sealed class CardFlagHolder
        {
            public bool flag;
            public ValsaVelController controller;
        }

        /// <summary>
        /// Passes the tlv string unchanged to onReturnReversalData, the same pattern as
        /// BatchDataRelay.
        /// </summary>
        private sealed class ReversalDataRelay
        {
            public string tlv;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnReversalData(tlv);
            }
        }

        /// <summary>
        /// Sends one overall status, not the per-key map that GprsSettingsRelay uses.
        /// </summary>
        private sealed class TerminalSettingRelay
        {
            public TerminalSettingStatus status;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnUpdateTerminalSettingResult(status);
            }
        }

        /// <summary>
        /// Same body as ReadDisplaySettingsRelay: both need scope.hpt and scope.hps set before
        /// Notify runs.
        /// </summary>
        private sealed class ReadDisplaySettingsOwnerRelay
        {
            public Dictionary<string, object> data;
            public adl scope;

            internal void Notify()
            {
                scope.hpt.listener.onReturnReadDisplaySettingsResult(scope.hps, data);
            }
        }

        /// <summary>
        /// Forwards a single FunctionKey value to the listener.
        /// </summary>
        private sealed class FunctionKeyRelay
        {
            public FunctionKey key;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnFunctionKey(key);
            }
        }

        /// <summary>
        /// phoneNumber is sent as stored beside result, whatever result holds.
        /// </summary>
        private sealed class PhoneNumberRelay
        {
            public PhoneEntryResult result;
            public string phoneNumber;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnPhoneNumber(result, phoneNumber);
            }
        }

        /// <summary>
        /// Reports only the removal's success flag; no CAPK data goes back.
        /// </summary>
        private sealed class RemoveCapkRelay
        {
            public bool success;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnRemoveCAPKResult(success);
            }
        }

        /// <summary>
        /// Success flag plus object-valued data, sent together in one call.
        /// </summary>
        private sealed class ApduRelay
        {
            public bool success;
            public Dictionary<string, object> data;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onReturnApduResult(success, data);
            }
        }

        /// <summary>
        /// Passes a contactless status to a request-style listener method rather than a result
        /// method.
        /// </summary>
        private sealed class LedIndicatorRelay
        {
            public ContactlessStatus status;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onRequestDisplayLEDIndicator(status);
            }
        }

        /// <summary>
        /// A third class making the same onError call; it behaves exactly like
        /// ErrorWithMessageRelay.
        /// </summary>
        private sealed class ErrorNotifyRelay
        {
            public Error error;
            public string message;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onError(error, message);
            }
        }

        /// <summary>
        /// Sends power source and battery status together, in the same order as the fields.
        /// </summary>
        private sealed class PowerConnectedRelay
        {
            public PowerSource source;
            public BatteryStatus status;
            public ValsaVelController controller;

            internal void Notify()
            {
                controller.listener.onPowerConnected(source, status);
            }
        }
    }
}
