/// <summary>
/// Has only an empty private constructor, so outside code cannot instantiate it.
/// </summary>
internal sealed class UtilityHolder
{
  private UtilityHolder()
  {
  }
}
