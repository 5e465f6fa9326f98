internal sealed partial class ResultInfo
{
    /// <summary>
    /// Outcome of one operation; a new ResultInfo starts Unknown.
    /// </summary>
    internal enum OutcomeCode
    {
        Unknown,
        ha,
        hb
    }
}
