/*
 * Parses BER-style TLV data, given as hex text or raw bytes, into trees of TlvNode and turns them
 * into string dictionaries. ParseHexTlv turns the hex into bytes and passes them to the recursive
 * ParseTlvBytes, which reads tag, length and value, descends into constructed values and sorts
 * each level, using DecodeLength for the length bytes. ParseTagDictionary and ToTagDictionary
 * build on ParseHexTlv; the first also maps known tag IDs to names from StringTable3 and reshapes
 * a few values. FindNodeSorted needs a level sorted by ParseTlvBytes, FindNodeRecursive searches a
 * tree in any order, and EncodeTlvLength turns a count back into length hex.
 */
using System;
using System.Collections.Generic;

internal sealed class TlvParser
{
  public TlvParser()
  {
  }

  internal static Dictionary<string, string> ParseTagDictionary(string tlv)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    // Only top-level nodes are walked below; nested children reach the result only through the
    // FindNodeRecursive checks.
    List<TlvNode> nodes = TlvParser.ParseHexTlv(tlv);
    if (nodes == null)
      return dictionary;
    for (int index = 0; index < nodes.Count; ++index)
    {
      TlvNode tlvBean = nodes[index];
      string empty = string.Empty;
      // The raw-ID keys, in both upper and lower case, get the value before any trimming or
      // slicing below, so they keep the full upper-cased value.
      DictionaryHelper2.SetValue(dictionary, tlvBean.Id.ToUpper(), tlvBean.Value.ToUpper());
      DictionaryHelper2.SetValue(dictionary, tlvBean.Id.ToLower(), tlvBean.Value.ToUpper());
      if (tlvBean.Id.Equals(StringTable3.gfm(461784645), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461795438);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461784652), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461784667);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461784684), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461784699);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783432), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783447);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783464), StringComparison.OrdinalIgnoreCase))
      {
        // For this tag the target name depends on which of two other tags occurs anywhere in the
        // tree, checked in this order; if neither occurs, no named entry is written.
        if (TlvParser.FindNodeRecursive(nodes, StringTable3.gfm(461783479)) != null)
          empty = StringTable3.gfm(461783486);
        else if (TlvParser.FindNodeRecursive(nodes, StringTable3.gfm(461783503)) != null)
          empty = StringTable3.gfm(461783510);
        else
          continue;
      }
      else if (tlvBean.Id.Equals(StringTable3.gfm(461795413), StringComparison.OrdinalIgnoreCase) || tlvBean.Id.Equals(StringTable3.gfm(461783524), StringComparison.OrdinalIgnoreCase))
      {
        empty = StringTable3.gfm(461799478);
        // Runs until the upper-cased value no longer ends with the table string, passing Length -
        // 1 to Slice on each pass; it only changes the value written under the name.
        while (tlvBean.Value.ToUpper().EndsWith(StringTable3.gfm(461783537)))
          tlvBean.Value = DictionaryHelper2.Slice(tlvBean.Value, 0, tlvBean.Value.Length - 1);
      }
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783479), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783545);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783503), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783315);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783338), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783345);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783367), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783374);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783388), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461795553);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783403), StringComparison.OrdinalIgnoreCase))
      {
        empty = StringTable3.gfm(461783410);
        // This tag's value is also stored under a second fixed key, without case conversion.
        DictionaryHelper2.SetValue(dictionary, StringTable3.gfm(461825213), tlvBean.Value);
      }
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783180), StringComparison.OrdinalIgnoreCase) || tlvBean.Id.Equals(StringTable3.gfm(461783195), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461800416);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783200), StringComparison.OrdinalIgnoreCase))
      {
        empty = StringTable3.gfm(461799542);
        // Math.Min keeps short values whole: a two-character value is sliced to 2, not 3.
        tlvBean.Value = DictionaryHelper2.Slice(tlvBean.Value, 0, Math.Min(3, tlvBean.Value.Length));
      }
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783215), StringComparison.OrdinalIgnoreCase) || tlvBean.Id.Equals(StringTable3.gfm(461783222), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461800201);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783235), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461812993);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783242), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461800437);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783253), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783264);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783290), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461824162);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783045), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461825025);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783056), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461813212);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783075), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461813038);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783086), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783099);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461790198), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783125);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783150), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783163);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783957), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461799542);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783970), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783983);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461784015), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461799523);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461784020), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461784033);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461795406), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461784061);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783819), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783824);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783848), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783863);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783869), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783876);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783901), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783914);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783929), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783684);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783705), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783716);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783737), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461800215);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783750), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461800242);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783763), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461800269);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783768), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783783);
      else if (tlvBean.Id.Equals(StringTable3.gfm(461783804), StringComparison.OrdinalIgnoreCase))
        empty = StringTable3.gfm(461783563);
      else
        continue;
      // Reached only for matched tags; the value is stored in its original case, after any changes
      // made above.
      DictionaryHelper2.SetValue(dictionary, empty, tlvBean.Value);
    }
    return dictionary;
  }

  /// <summary>
  /// Keys are only the upper-cased IDs, with no name mapping; a later duplicate ID replaces the
  /// earlier value if SetValue overwrites.
  /// </summary>
  internal static Dictionary<string, string> ToTagDictionary(string tlv)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    List<TlvNode> tlvBeanList = TlvParser.ParseHexTlv(tlv);
    if (tlvBeanList == null)
      return dictionary;
    for (int index = 0; index < tlvBeanList.Count; ++index)
    {
      TlvNode tlvBean = tlvBeanList[index];
      DictionaryHelper2.SetValue(dictionary, tlvBean.Id.ToUpper(), tlvBean.Value.ToUpper());
    }
    return dictionary;
  }

  /// <summary>
  /// Any exception, for example from a non-hex character in Convert.ToByte, yields null, which both
  /// dictionary builders turn into an empty dictionary.
  /// </summary>
  internal static List<TlvNode> ParseHexTlv(string hex)
  {
    try
    {
      return TlvParser.ParseTlvBytes(TlvParser.HexStringToBytes(hex));
    }
    catch
    {
      return (List<TlvNode>) null;
    }
  }

  /// <summary>
  /// Same as ParseHexTlv, but for data that is already bytes.
  /// </summary>
  internal static List<TlvNode> TryParseTlv(byte[] data)
  {
    try
    {
      return TlvParser.ParseTlvBytes(data);
    }
    catch
    {
      return (List<TlvNode>) null;
    }
  }

  private static List<TlvNode> ParseTlvBytes(byte[] data)
  {
    int index = 0;
    List<TlvNode> tlvBeanList = new List<TlvNode>();
    try
    {
      while (index < data.Length)
      {
        byte[] a;
        byte[] sourceArray;
        bool flag;
        // Bit 0x20 of the first tag byte marks a constructed node whose value is itself TLV.
        if (((int) data[index] & 32) == 32)
          flag = true;
        else
          flag = false;
        // Low five bits all set means the tag goes on: bytes with bit 0x80 set continue it and the
        // first byte without it ends it. For 9F 02, 0x02 lacks the high bit, so the tag is two
        // bytes long.
        if (((int) data[index] & 31) == 31)
        {
          int num = index + 1;
          while (((int) data[num] & 128) == 128)
            ++num;
          a = new byte[num - index + 1];
          Array.Copy((Array) data, index, (Array) a, 0, a.Length);
          index += a.Length;
        }
        else
        {
          a = new byte[1];
          a[0] = data[index];
          ++index;
          // A single zero tag byte ends the parse, so zero padding after the last node is ignored.
          if ((int) a[0] == 0)
            break;
        }
        // A tag with no length byte after it ends the parse, and the list is returned without
        // sorting.
        if (index >= data.Length)
          return tlvBeanList;
        if (((int) data[index] & 128) == 128)
        {
          // Long form: the low seven bits count the length bytes that follow, and the prefix byte
          // is kept too. For 0x82 that gives 2 + 1 = 3 bytes.
          int length = ((int) data[index] & (int) sbyte.MaxValue) + 1;
          sourceArray = new byte[length];
          Array.Copy((Array) data, index, (Array) sourceArray, 0, sourceArray.Length);
          index += sourceArray.Length;
        }
        else
        {
          sourceArray = new byte[1];
          sourceArray[0] = data[index];
          ++index;
        }
        int num1 = TlvParser.DecodeLength(sourceArray);
        // Lengths above 0xFFFFFF end the parse, returning the nodes read so far unsorted.
        if (num1 > 16777215)
          return tlvBeanList;
        // A value that runs past the end is cut to the bytes left rather than failing.
        int length1 = Math.Min(num1, data.Length - index);
        byte[] destinationArray = new byte[length1];
        Array.Copy((Array) data, index, (Array) destinationArray, 0, destinationArray.Length);
        index += destinationArray.Length;
        TlvNode tlvBean = new TlvNode();
        // BitConverter.ToString renders bytes as uppercase hex pairs, and the same table string is
        // stripped from each of the three renderings; Name holds the hex of the length bytes, not
        // a name.
        tlvBean.Id = BitConverter.ToString(a).Replace(StringTable3.gfm(461799908), string.Empty);
        tlvBean.Name = BitConverter.ToString(sourceArray).Replace(StringTable3.gfm(461799908), string.Empty);
        tlvBean.Value = BitConverter.ToString(destinationArray).Replace(StringTable3.gfm(461799908), string.Empty);
        tlvBean.IsNested = flag;
        if (flag)
          tlvBean.Children = TlvParser.ParseTlvBytes(destinationArray);
        tlvBeanList.Add(tlvBean);
      }
      // Sorting happens only after the loop ends normally; the early returns and the swallowed
      // exception below leave the list in input order.
      tlvBeanList.Sort();
    }
    catch (Exception)
    {
    }
    return tlvBeanList;
  }

  private static int DecodeLength(byte[] lengthBytes)
  {
    // For long form the prefix's low seven bits give the byte count. With 82 01 2C, two bytes are
    // read: 0x01 << 8 | 0x2C = 300.
    if (((int) lengthBytes[0] & 128) == 128)
    {
      int num1 = (int) lengthBytes[0] & (int) sbyte.MaxValue;
      int num2 = 0;
      for (int index = 1; index < num1 + 1; ++index)
      {
        num2 <<= 8;
        num2 |= (int) lengthBytes[index] & (int) byte.MaxValue;
      }
      return num2;
    }
    // Short form is the byte itself, so 0x45 gives 69.
    return (int) lengthBytes[0] & (int) byte.MaxValue;
  }

  private static byte[] HexStringToBytes(string hex)
  {
    // Two hex characters per byte, so "9F02" gives 0x9F, 0x02; an odd last character is dropped by
    // the integer division.
    byte[] numArray = new byte[hex.Length / 2];
    for (int index = 0; index < numArray.Length; ++index)
      numArray[index] = Convert.ToByte(hex.Substring(index * 2, 2), 16);
    return numArray;
  }

  internal static TlvNode FindNodeSorted(List<TlvNode> nodes, string tag)
  {
    TlvNode tlvBean = new TlvNode();
    tlvBean.Id = tag;
    // BinarySearch needs nodes sorted by the same TlvNode comparison that ParseTlvBytes sorts
    // with; it searches only this level.
    int index = nodes.BinarySearch(tlvBean);
    if (index >= 0)
      tlvBean = nodes[index];
    else
      tlvBean = new TlvNode();
    return tlvBean;
  }

  internal static TlvNode FindNodeRecursive(List<TlvNode> nodes, string tag)
  {
    for (int index = 0; index < nodes.Count; ++index)
    {
      TlvNode tlvBean = nodes[index];
      // Depth-first and case-insensitive: a node is checked before its children, and the first
      // match in list order wins.
      if (tlvBean.Id.ToUpper() == tag.ToUpper())
        return tlvBean;
      if (tlvBean.IsNested)
      {
        TlvNode found = TlvParser.FindNodeRecursive(tlvBean.Children, tag);
        if (found != null)
          return found;
      }
    }
    return (TlvNode) null;
  }

  internal static string EncodeTlvLength(int length)
  {
    // Convert.ToString gives lowercase hex, padded with the table string until its length is even.
    string by = Convert.ToString(length, 16);
    while (by.Length % 2 != 0)
      by = StringTable3.gfm(461829354) + by;
    // Under 128 the hex is the short form as is: 16 gives "10".
    if (length < 128)
      return by;
    by = Convert.ToString(by.Length / 2 | 128, 16) + by;
    return by;
  }
}
