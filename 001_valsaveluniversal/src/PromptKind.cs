/// <summary>
/// Prompt raised when a reply is flagged pending (we) or done (wf). Value0 and Value1 are the
/// names RecordConverter maps, in the same order.
/// </summary>
internal enum PromptKind
{
    we,
    wf,
    Value0 = we,
    Value1 = wf
}
