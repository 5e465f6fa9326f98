/// <summary>
/// State of the session key envelope raised through RaiseLegacyEnvelope. StateN are the
/// names RecordConverter maps; qj, ql and Aborted have no known number.
/// </summary>
internal enum LegacyEnvelopeState
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    qj,
    ql,
    Aborted
}
