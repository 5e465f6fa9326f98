/*
 * Parses BER-TLV style data, given as hex text or bytes, into TreeNode lists and builds lookup
 * dictionaries from them. ParseNodes reads a one- or multi-byte tag, a short- or long-form length
 * and the value, recurses into constructed nodes, and sorts each level when it finishes normally.
 * ParseTlvString and TryParseTlv wrap it and return null on failure. BuildTagValueMap keys each
 * top-level value by its tag, and BuildTagDictionary also adds entries under field names taken
 * from StringTable3 for known tags. FindTag binary-searches a sorted level, FindTagRecursive
 * searches the whole tree depth-first, and EncodeTagLength builds length fields.
 */
using System;
using System.Collections.Generic;

internal sealed class TlvParser2
{
    /// <summary>
    /// The comparison ignores case, so an Id of "9f02" matches "9F02".
    /// </summary>
    private static bool IsTag(TreeNode node, int nameId)
    {
        return node.Id.Equals(StringTable3.Get(nameId), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Only top-level nodes are visited. Each node is stored under its tag in upper case and in
    /// lower case, with the upper-cased value. A recognized tag also adds an entry under its field
    /// name, holding the value as trimmed below. Tags not in the list get only the two tag keys,
    /// and input that cannot be parsed gives an empty dictionary.
    /// </summary>
    internal static Dictionary<string, string> BuildTagDictionary(string tlvHex)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        List<TreeNode> nodes = ParseTlvString(tlvHex);
        if (nodes == null)
        {
            return result;
        }

        foreach (TreeNode node in nodes)
        {
            // Reset for each node; it is stored only when a branch below assigns it, because every
            // other path continues to the next node.
            string fieldName = string.Empty;
            TextDictionaryExtensions.Put(result, node.Id.ToUpper(), node.Source.ToUpper());
            TextDictionaryExtensions.Put(result, node.Id.ToLower(), node.Source.ToUpper());

            if (IsTag(node, 461784645))
            {
                fieldName = StringTable3.Get(461795438);
            }
            else if (IsTag(node, 461784652))
            {
                fieldName = StringTable3.Get(461784667);
            }
            else if (IsTag(node, 461784684))
            {
                fieldName = StringTable3.Get(461784699);
            }
            else if (IsTag(node, 461783432))
            {
                fieldName = StringTable3.Get(461783447);
            }
            else if (IsTag(node, 461783464))
            {
                // The field name for this tag depends on which of two other tags appears anywhere
                // in the tree. If neither appears, only the tag keys are kept.
                if (FindTagRecursive(nodes, StringTable3.Get(461783479)) != null)
                {
                    fieldName = StringTable3.Get(461783486);
                }
                else if (FindTagRecursive(nodes, StringTable3.Get(461783503)) != null)
                {
                    fieldName = StringTable3.Get(461783510);
                }
                else
                {
                    continue;
                }
            }
            else if (IsTag(node, 461795413) || IsTag(node, 461783524))
            {
                fieldName = StringTable3.Get(461799478);
                // Each pass drops the last character while the upper-cased value ends with a
                // string-table suffix. This edits the node itself, but the tag keys written above
                // keep the untrimmed value.
                while (node.Source.ToUpper().EndsWith(StringTable3.Get(461783537)))
                {
                    node.Source = TextDictionaryExtensions.Slice(node.Source, 0, node.Source.Length - 1);
                }
            }
            else if (IsTag(node, 461783479))
            {
                fieldName = StringTable3.Get(461783545);
            }
            else if (IsTag(node, 461783503))
            {
                fieldName = StringTable3.Get(461783315);
            }
            else if (IsTag(node, 461783338))
            {
                fieldName = StringTable3.Get(461783345);
            }
            else if (IsTag(node, 461783367))
            {
                fieldName = StringTable3.Get(461783374);
            }
            else if (IsTag(node, 461783388))
            {
                fieldName = StringTable3.Get(461795553);
            }
            else if (IsTag(node, 461783403))
            {
                fieldName = StringTable3.Get(461783410);
                // This tag's raw value is also stored under a second fixed key.
                TextDictionaryExtensions.Put(result, StringTable3.Get(461825213), node.Source);
            }
            else if (IsTag(node, 461783180) || IsTag(node, 461783195))
            {
                fieldName = StringTable3.Get(461800416);
            }
            else if (IsTag(node, 461783200))
            {
                fieldName = StringTable3.Get(461799542);
                // Only the first three hex characters are kept; a shorter value is kept whole.
                node.Source = TextDictionaryExtensions.Slice(node.Source, 0, Math.Min(3, node.Source.Length));
            }
            else if (IsTag(node, 461783215) || IsTag(node, 461783222))
            {
                fieldName = StringTable3.Get(461800201);
            }
            else if (IsTag(node, 461783235))
            {
                fieldName = StringTable3.Get(461812993);
            }
            else if (IsTag(node, 461783242))
            {
                fieldName = StringTable3.Get(461800437);
            }
            else if (IsTag(node, 461783253))
            {
                fieldName = StringTable3.Get(461783264);
            }
            else if (IsTag(node, 461783290))
            {
                fieldName = StringTable3.Get(461824162);
            }
            else if (IsTag(node, 461783045))
            {
                fieldName = StringTable3.Get(461825025);
            }
            else if (IsTag(node, 461783056))
            {
                fieldName = StringTable3.Get(461813212);
            }
            else if (IsTag(node, 461783075))
            {
                fieldName = StringTable3.Get(461813038);
            }
            else if (IsTag(node, 461783086))
            {
                fieldName = StringTable3.Get(461783099);
            }
            else if (IsTag(node, 461790198))
            {
                fieldName = StringTable3.Get(461783125);
            }
            else if (IsTag(node, 461783150))
            {
                fieldName = StringTable3.Get(461783163);
            }
            else if (IsTag(node, 461783957))
            {
                // Shares its field name with the truncated tag above, but this value is stored
                // whole.
                fieldName = StringTable3.Get(461799542);
            }
            else if (IsTag(node, 461783970))
            {
                fieldName = StringTable3.Get(461783983);
            }
            else if (IsTag(node, 461784015))
            {
                fieldName = StringTable3.Get(461799523);
            }
            else if (IsTag(node, 461784020))
            {
                fieldName = StringTable3.Get(461784033);
            }
            else if (IsTag(node, 461795406))
            {
                fieldName = StringTable3.Get(461784061);
            }
            else if (IsTag(node, 461783819))
            {
                fieldName = StringTable3.Get(461783824);
            }
            else if (IsTag(node, 461783848))
            {
                fieldName = StringTable3.Get(461783863);
            }
            else if (IsTag(node, 461783869))
            {
                fieldName = StringTable3.Get(461783876);
            }
            else if (IsTag(node, 461783901))
            {
                fieldName = StringTable3.Get(461783914);
            }
            else if (IsTag(node, 461783929))
            {
                fieldName = StringTable3.Get(461783684);
            }
            else if (IsTag(node, 461783705))
            {
                fieldName = StringTable3.Get(461783716);
            }
            else if (IsTag(node, 461783737))
            {
                fieldName = StringTable3.Get(461800215);
            }
            else if (IsTag(node, 461783750))
            {
                fieldName = StringTable3.Get(461800242);
            }
            else if (IsTag(node, 461783763))
            {
                fieldName = StringTable3.Get(461800269);
            }
            else if (IsTag(node, 461783768))
            {
                fieldName = StringTable3.Get(461783783);
            }
            else if (IsTag(node, 461783804))
            {
                fieldName = StringTable3.Get(461783563);
            }
            else
            {
                continue;
            }

            // Values from ParseNodes are already upper-case hex, so this entry matches the tag
            // entries except where a branch trimmed it.
            TextDictionaryExtensions.Put(result, fieldName, node.Source);
        }

        return result;
    }

    /// <summary>
    /// Uses the same parse as BuildTagDictionary, but keys each top-level node only by its
    /// upper-case tag, with no field names or trimming.
    /// </summary>
    internal static Dictionary<string, string> BuildTagValueMap(string tlvHex)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        List<TreeNode> nodes = ParseTlvString(tlvHex);
        if (nodes == null)
        {
            return result;
        }

        foreach (TreeNode node in nodes)
        {
            TextDictionaryExtensions.Put(result, node.Id.ToUpper(), node.Source.ToUpper());
        }
        return result;
    }

    /// <summary>
    /// Any exception from the hex conversion or the parse becomes null, which both dictionary
    /// builders treat as empty input.
    /// </summary>
    internal static List<TreeNode> ParseTlvString(string tlvHex)
    {
        try
        {
            return ParseNodes(ToBytes(tlvHex));
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Takes a byte array and follows the same rule: null on any exception.
    /// </summary>
    internal static List<TreeNode> TryParseTlv(byte[] data)
    {
        try
        {
            return ParseNodes(data);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Reads TLV entries one after another until the data ends, a zero tag byte appears, or a
    /// length is out of range; constructed values are parsed into Children. Exceptions inside the
    /// loop are caught, and the nodes read so far are returned unsorted.
    /// </summary>
    private static List<TreeNode> ParseNodes(byte[] data)
    {
        int position = 0;
        int length = 0;
        List<TreeNode> nodes = new List<TreeNode>();

        try
        {
            while (position < data.Length)
            {
                // Bit 0x20 of the first tag byte marks a constructed value, which is stored as
                // IsHidden and parsed for children.
                bool constructed = (data[position] & 0x20) == 0x20;
                byte[] tagBytes;

                // If the low five bits are all set, the tag is multi-byte: the following bytes
                // belong to it while their top bit is set. For 9F 02 the tag is two bytes with Id
                // "9F02"; for 5A it is one byte.
                if ((data[position] & 0x1F) == 0x1F)
                {
                    int tagEnd = position + 1;
                    while ((data[tagEnd] & 0x80) == 0x80)
                    {
                        tagEnd++;
                    }
                    tagBytes = new byte[tagEnd - position + 1];
                    Array.Copy(data, position, tagBytes, 0, tagBytes.Length);
                    position += tagBytes.Length;
                }
                else
                {
                    tagBytes = new byte[] { data[position] };
                    position++;
                    // A single zero tag byte stops parsing, and any bytes after it are ignored.
                    if (tagBytes[0] == 0)
                    {
                        break;
                    }
                }

                // A tag with no room left for a length returns at once. This return and the one
                // below skip the final sort, so the list keeps input order.
                if (position >= data.Length)
                {
                    return nodes;
                }

                byte[] lengthBytes;
                // In the long form, the low seven bits give how many length bytes follow, and
                // lengthBytes keeps the first byte too. For 82 01 00, three bytes are taken and
                // DecodeLength gives 256.
                if ((data[position] & 0x80) == 0x80)
                {
                    length = (data[position] & 0x7F) + 1;
                    lengthBytes = new byte[length];
                    Array.Copy(data, position, lengthBytes, 0, lengthBytes.Length);
                    position += lengthBytes.Length;
                }
                else
                {
                    lengthBytes = new byte[] { data[position] };
                    position++;
                }

                length = DecodeLength(lengthBytes);
                // Lengths above 0xFFFFFF stop parsing and return what was read so far.
                if (length > 0xFFFFFF)
                {
                    return nodes;
                }

                // A value that runs past the data is cut to the bytes left: a declared length of
                // 10 with 4 bytes remaining gives a 4-byte value.
                length = Math.Min(length, data.Length - position);
                byte[] valueBytes = new byte[length];
                Array.Copy(data, position, valueBytes, 0, valueBytes.Length);
                position += valueBytes.Length;

                TreeNode node = new TreeNode();
                // Id, Alias and Source are the tag, length and value bytes as hex text, with the
                // string-table separator removed from the BitConverter output.
                node.Id = BitConverter.ToString(tagBytes).Replace(StringTable3.Get(461799908), string.Empty);
                node.Alias = BitConverter.ToString(lengthBytes).Replace(StringTable3.Get(461799908), string.Empty);
                node.Source = BitConverter.ToString(valueBytes).Replace(StringTable3.Get(461799908), string.Empty);
                node.IsHidden = constructed;
                if (constructed)
                {
                    node.Children = ParseNodes(valueBytes);
                }
                nodes.Add(node);
            }

            // The sort uses TreeNode's own ordering, and FindTag's binary search relies on it.
            nodes.Sort();
        }
        catch (Exception)
        {
        }

        return nodes;
    }

    /// <summary>
    /// The short form returns the byte itself, 0 to 127. The long form reads the following bytes
    /// big-endian, so 81 C8 gives 200.
    /// </summary>
    private static int DecodeLength(byte[] lengthBytes)
    {
        if ((lengthBytes[0] & 0x80) != 0x80)
        {
            return lengthBytes[0] & 0xFF;
        }

        int byteCount = lengthBytes[0] & 0x7F;
        int value = 0;
        for (int index = 1; index <= byteCount; index++)
        {
            value = (value << 8) | (lengthBytes[index] & 0xFF);
        }
        return value;
    }

    private static byte[] ToBytes(string hex)
    {
        return DataCodec.HexToBytes(hex);
    }

    /// <summary>
    /// BinarySearch needs the list sorted in the order ParseNodes leaves it, and the search key
    /// carries only an Id. A miss returns a new empty TreeNode, not null.
    /// </summary>
    internal static TreeNode FindTag(List<TreeNode> nodes, string tag)
    {
        TreeNode key = new TreeNode();
        key.Id = tag;
        int index = nodes.BinarySearch(key);
        return index >= 0 ? nodes[index] : new TreeNode();
    }

    /// <summary>
    /// Searches depth-first, checking each node before its children and comparing upper-cased Ids;
    /// it descends only into constructed nodes. The first match wins, and null means nothing was
    /// found.
    /// </summary>
    internal static TreeNode FindTagRecursive(List<TreeNode> nodes, string tag)
    {
        foreach (TreeNode node in nodes)
        {
            if (node.Id.ToUpper() == tag.ToUpper())
            {
                return node;
            }
            if (node.IsHidden)
            {
                TreeNode child = FindTagRecursive(node.Children, tag);
                if (child != null)
                {
                    return child;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a lower-case hex length, padded on the left to whole bytes. Values of 128 or more
    /// get a prefix of 0x80 plus the byte count: 16 gives "10", while 200 gives "c8" with prefix
    /// "81", so "81c8".
    /// </summary>
    internal static string EncodeTagLength(int length)
    {
        string hex = Convert.ToString(length, 16);
        while (hex.Length % 2 != 0)
        {
            hex = StringTable3.Get(461829354) + hex;
        }

        if (length < 128)
        {
            return hex;
        }

        return Convert.ToString(hex.Length / 2 | 0x80, 16) + hex;
    }
}
