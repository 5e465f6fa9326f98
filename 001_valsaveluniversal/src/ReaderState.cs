/// <summary>
/// Card read result of the reader callbacks. StateN is number N.
/// </summary>
internal enum ReaderState
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
    State6 = 6,
    State7 = 7,
    State9 = 9,
    State10 = 10,
    State11 = 11,
    State12 = 12,
    State13 = 13
}
