using System.Collections.Generic;
using Lorbetix.ValsaVel.ClassicDesktop;

/// <summary>
/// Interprets the power status reply of the device
/// </summary>
internal sealed class PowerStatusCommand : HandlerBase
{
    internal PowerStatusCommand(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    /// <summary>
    /// Reports power source and battery state taken from the reply
    /// </summary>
    /// <param name="tlvList">The TLV nodes of the reply</param>
    /// <param name="suppressCallback">True to skip the result callback</param>
    internal void ReportPowerStatus(List<TlvNode> tlvList, bool suppressCallback)
    {
        // Each lookup's Value is read directly, so the reply is expected to carry all three tags.
        string batteryFlag = TlvReader.FindNodeSorted(tlvList, TagTable.BatteryPresent).Value;
        string chargingFlag = TlvReader.FindNodeSorted(tlvList, TagTable.ChargingStatus).Value;
        string sourceFlag = TlvReader.FindNodeSorted(tlvList, TagTable.PowerSource).Value;

        // Power source defaults to USB; only a parsed value of 1 selects wireless, and an
        // unparsable flag falls back to 0.
        PowerSource powerSource = PowerSource.USB;
        if (ConfigBuilder.ParseInt(sourceFlag, 0) == 1)
        {
            powerSource = PowerSource.WIRELESS;
        }

        BatteryStatus batteryStatus = BatteryStatus.NOT_CHARGING;
        if (ConfigBuilder.ParseInt(chargingFlag, 0) == 1)
        {
            batteryStatus = BatteryStatus.IS_CHARGING;
        }

        // The status is reported even when the callback is suppressed.
        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784097, PriorityLevels.Normal);
        if (!suppressCallback)
        {
            // Charging state is only passed on when the battery flag is 1; otherwise the caller
            // receives the power source alone.
            if (ConfigBuilder.ParseInt(batteryFlag, 0) == 1)
            {
                resultSink.RaisePowerConnected(powerSource, batteryStatus);
                return;
            }

            resultSink.RaisePowerSourceChanged(powerSource);
        }
    }
}
