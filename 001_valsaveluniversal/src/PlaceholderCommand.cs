/*
 * A ResponseHandlerBase whose constructor, handlers and priority setter ignore their arguments and
 * do nothing, reporting an expected response length of zero.
 */
using System;

internal sealed class PlaceholderCommand : ResponseHandlerBase
{
	internal PlaceholderCommand(EmptyHandler handler, ChannelOptions options, Object param)
	{
	}

	internal override void HandleResponse(byte[] response)
	{
	}

	internal override void Complete()
	{
	}

	internal override int GetResponseLength()
	{
		return 0;
	}

	internal void SetPriority(int priority)
	{
	}
}
