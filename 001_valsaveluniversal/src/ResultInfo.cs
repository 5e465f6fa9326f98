internal sealed partial class ResultInfo
{
    /// <summary>
    /// Set to OutcomeCode.Unknown by the parameterless constructor.
    /// </summary>
    private OutcomeCode outcome;
    /// <summary>
    /// Both constructors replace null with an empty string, but SetMessage stores its argument
    /// unchecked, so null can appear afterwards.
    /// </summary>
    private string message;

    internal ResultInfo()
    {
        outcome = OutcomeCode.Unknown;
        message = string.Empty;
    }
    /// <summary>
    /// The code is kept as given; only the text is null-checked.
    /// </summary>
    internal ResultInfo(OutcomeCode code, string text)
    {
        outcome = code;

        if (text == null)
        {
            message = string.Empty;
        }
        else
        {
            message = text;
        } ////--IF..ELSE END
    } //--~~~

    internal OutcomeCode GetStatus()
    {
        return outcome;
    } //--~~~

    internal void SetStatus(OutcomeCode code)
    {
        outcome = code;
    } //--~~~

    internal string GetMessage()
    {
        return message;
    } //--~~~

    internal void SetMessage(string text)
    {
        message = text;
    } //--~~~
} //--CLASS END
