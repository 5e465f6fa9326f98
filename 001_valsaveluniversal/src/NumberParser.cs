using System;

internal sealed class NumberParser
{
  public NumberParser()
  {
  }

  internal static double ParseDouble(string value)
  {
    return Convert.ToDouble(value);
  }
}
