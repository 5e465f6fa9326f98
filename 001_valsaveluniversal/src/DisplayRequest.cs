/// <summary>
/// Input result of the wisepad callbacks.
/// </summary>
internal enum DisplayRequest
{
    INPUT_FAILED,
    INPUT_SUCCESS
}
