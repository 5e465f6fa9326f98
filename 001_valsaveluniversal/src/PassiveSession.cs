/// <summary>
/// Ignores its constructor arguments, does nothing when executed, and always reports result code
/// zero.
/// </summary>
sealed class PassiveSession : CommandBase
{
	internal PassiveSession(DeviceSession session, BufferStream buffer) {
    }
	internal override void Execute() {}
	internal override int GetResultCode() {
		return 0;
	}
}
