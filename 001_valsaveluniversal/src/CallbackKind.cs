/// <summary>
/// Card data event of the wisepad callbacks.
/// </summary>
internal enum CallbackKind
{
    A_ICNonActivation,
    B_MSRCardIn,
    C_ICCardData,
    C_MSRCardData,
    D_MSRPlainData,
    E_ICCardData,
    J_ICSuspend,
    K_ICCardRemoved,
    Y_MSRNonActivation
}
