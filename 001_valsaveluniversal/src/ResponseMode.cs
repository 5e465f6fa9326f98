/// <summary>
/// Kind of the last read request, kept by DeviceController for the response handlers. The
/// requests set MENU, NUMBER_INPUTTER, PIN_INPUTTER and SELECT_AID_LIST; the handlers test the
/// other names, and nothing in this code ties the two sets together.
/// </summary>
internal enum ResponseMode
{
    Default,
    MENU,
    NUMBER_INPUTTER,
    PIN_INPUTTER,
    SELECT_AID_LIST,
    Basic,
    Compact,
    Extended,
    RawIcd,
    RegionalSku,
    RegionalWbt,
    uml25
}
