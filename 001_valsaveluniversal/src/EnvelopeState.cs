/// <summary>
/// Session key envelope state of the reader callbacks. StateN is number N.
/// </summary>
internal enum EnvelopeState
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3
}
