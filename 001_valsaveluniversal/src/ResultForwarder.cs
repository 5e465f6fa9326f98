/*
 * Implements IDisplayCallback by passing each call to the DeviceManager given at construction. A
 * flag and text go to SendFlagTextAsyncK, and a string map goes to SendEmvConfigAsync.
 */
using System.Collections.Generic;

internal sealed class ResultForwarder : IDisplayCallback
{
	internal DeviceManager Target;

	internal ResultForwarder(DeviceManager target)
	{
		Target = target;
	}

	void IDisplayCallback.NotifyDisplay(bool flag, string text)
	{
		Target.SendFlagTextAsyncK(flag, text);
	}

	void IDisplayCallback.NotifyDisplay(Dictionary<string, string> values)
	{
		Target.SendEmvConfigAsync(values);
	}
}
