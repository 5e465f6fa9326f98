/// <summary>
/// A no-op capability set: contactless and mag-stripe support both always report false, and the
/// other methods do nothing.
/// </summary>
internal sealed class StubCapabilities
{
	public StubCapabilities()
	{
	}

	internal void ResetState()
	{
	}

	internal void ClearBuffers()
	{
	}

	private void ReadCommand()
	{
	}

	public bool SupportsContactless()
	{
		return false;
	}

	public bool SupportsMagStripe()
	{
		return false;
	}
}
