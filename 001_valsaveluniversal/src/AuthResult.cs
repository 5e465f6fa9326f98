/// <summary>
/// Card power-on result of the wisepad callbacks.
/// </summary>
internal enum AuthResult
{
    ConflictReset_nosuspension,
    Resetfailure,
    Voltageunqualified
}
