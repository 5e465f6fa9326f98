/*
 * Declares two parameterless Boolean checks for implementers, with no shared state or required
 * call order.
 */
using System;

namespace ProcessingClient
{
	public interface IInfoGetter
	{
		Boolean IsPrePayNeeded();
		Boolean ReadCardOnCashNeeded();
	}
}
