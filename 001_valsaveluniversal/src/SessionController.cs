/*
 * Every member is a stub. The constructor ignores worker, the getters return empty strings, false
 * or SessionMode.None, and the void methods do nothing.
 */
using System;

internal sealed partial class SessionController
{
	internal SessionController(WorkerTask worker)
	{
	}

	public string GetTitle()
	{
		return String.Empty;
	}

	public bool IsReady()
	{
		return false;
	}

	public SessionMode GetMode()
	{
		return SessionMode.None;
	}

	internal void Initialize()
	{
	}

	internal string GetAddress()
	{
		return String.Empty;
	}

	internal void Stop()
	{
	}

	internal void Connect(string address, string name, string options, ContextState context)
	{
	}

	/// <summary>
	/// Being async void with no awaits, this returns at once and gives callers nothing to await.
	/// </summary>
	internal async void OpenAsync()
	{
	}

	internal void Release()
	{
	}

	internal void Flush()
	{
	}

	internal string GetVersion()
	{
		return String.Empty;
	}
}
