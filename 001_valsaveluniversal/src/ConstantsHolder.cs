/// <summary>
/// Has no members, and its private constructor blocks creating instances from outside.
/// </summary>
internal sealed class ConstantsHolder {
    ConstantsHolder() {

    }

}
