internal sealed class TlvReader {
    public TlvReader() {}
    /// <summary>
    /// Builds a lookup from hex tag data: every tag is stored under both its upper- and lower-case
    /// id with an upper-cased value. Recognised tags are also stored under a field name. Bad hex or
    /// an empty decode gives an empty map, never null.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, string> ParseTagMap(string tlv) {
        TlvNode node;
        string key;
        System.Collections.Generic.Dictionary<string, string> map = new System.Collections.Generic.Dictionary<string, string>();
        System.Collections.Generic.List<TlvNode> nodes = ParseNodes(tlv);
        if (nodes == null) {
            return map;
        }
        for (int index = 0; index < nodes.Count; index++) {
            node = nodes[index];
            key = string.Empty;
            DictionaryHelper2.SetValue(map, node.Id.ToUpper(), node.Value.ToUpper());
            DictionaryHelper2.SetValue(map, node.Id.ToLower(), node.Value.ToUpper());
            if (node.Id.Equals(StringTable3.Get(461784645), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461795438);
            }
            else if (node.Id.Equals(StringTable3.Get(461784652), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461784667);
            }
            else if (node.Id.Equals(StringTable3.Get(461784684), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461784699);
            }
            else if (node.Id.Equals(StringTable3.Get(461783432), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783447);
            }
            else if (node.Id.Equals(StringTable3.Get(461783464), System.StringComparison.OrdinalIgnoreCase)) {
                // This tag maps to a name chosen by which other tag is present anywhere in the
                // tree, searched depth first. If neither is present it adds nothing beyond the raw
                // id entries.
                if (FindNodeRecursive(nodes, StringTable3.Get(461783479)) != null) {
                    key = StringTable3.Get(461783486);
                }
                else if (FindNodeRecursive(nodes, StringTable3.Get(461783503)) != null) {
                    key = StringTable3.Get(461783510);
                }
                else {
                    continue;
                }
            }
            else if (node.Id.Equals(StringTable3.Get(461795413), System.StringComparison.OrdinalIgnoreCase) || node.Id.Equals(StringTable3.Get(461783524), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461799478);
                // Repeatedly strips a trailing marker from the value (compared upper-case) before
                // storing it, so padding of any length is removed.
                while (node.Value.ToUpper().EndsWith(StringTable3.Get(461783537))) {
                    node.Value = DictionaryHelper2.Substring(node.Value, 0, node.Value.Length - 1);
                }
            }
            else if (node.Id.Equals(StringTable3.Get(461783479), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783545);
            }
            else if (node.Id.Equals(StringTable3.Get(461783503), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783315);
            }
            else if (node.Id.Equals(StringTable3.Get(461783338), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783345);
            }
            else if (node.Id.Equals(StringTable3.Get(461783367), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783374);
            }
            else if (node.Id.Equals(StringTable3.Get(461783388), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461795553);
            }
            else if (node.Id.Equals(StringTable3.Get(461783403), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783410);
                // Besides its field name, this tag's raw value is also stored under a second key.
                DictionaryHelper2.SetValue(map, StringTable3.Get(461825213), node.Value);
            }
            else if (node.Id.Equals(StringTable3.Get(461783180), System.StringComparison.OrdinalIgnoreCase) || node.Id.Equals(StringTable3.Get(461783195), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461800416);
            }
            else if (node.Id.Equals(StringTable3.Get(461783200), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461799542);
                // Keeps only the first three characters of the value (a shorter value whole). Another
                // tag maps to the same field name, so whichever comes later in sorted order wins.
                node.Value = DictionaryHelper2.Substring(node.Value, 0, System.Math.Min(3, node.Value.Length));
            }
            else if (node.Id.Equals(StringTable3.Get(461783215), System.StringComparison.OrdinalIgnoreCase) || node.Id.Equals(StringTable3.Get(461783222), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461800201);
            }
            else if (node.Id.Equals(StringTable3.Get(461783235), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461812993);
            }
            else if (node.Id.Equals(StringTable3.Get(461783242), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461800437);
            }
            else if (node.Id.Equals(StringTable3.Get(461783253), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783264);
            }
            else if (node.Id.Equals(StringTable3.Get(461783290), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461824162);
            }
            else if (node.Id.Equals(StringTable3.Get(461783045), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461825025);
            }
            else if (node.Id.Equals(StringTable3.Get(461783056), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461813212);
            }
            else if (node.Id.Equals(StringTable3.Get(461783075), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461813038);
            }
            else if (node.Id.Equals(StringTable3.Get(461783086), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783099);
            }
            else if (node.Id.Equals(StringTable3.Get(461790198), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783125);
            }
            else if (node.Id.Equals(StringTable3.Get(461783150), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783163);
            }
            else if (node.Id.Equals(StringTable3.Get(461783957), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461799542);
            }
            else if (node.Id.Equals(StringTable3.Get(461783970), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783983);
            }
            else if (node.Id.Equals(StringTable3.Get(461784015), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461799523);
            }
            else if (node.Id.Equals(StringTable3.Get(461784020), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461784033);
            }
            else if (node.Id.Equals(StringTable3.Get(461795406), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461784061);
            }
            else if (node.Id.Equals(StringTable3.Get(461783819), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783824);
            }
            else if (node.Id.Equals(StringTable3.Get(461783848), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783863);
            }
            else if (node.Id.Equals(StringTable3.Get(461783869), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783876);
            }
            else if (node.Id.Equals(StringTable3.Get(461783901), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783914);
            }
            else if (node.Id.Equals(StringTable3.Get(461783929), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783684);
            }
            else if (node.Id.Equals(StringTable3.Get(461783705), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783716);
            }
            else if (node.Id.Equals(StringTable3.Get(461783737), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461800215);
            }
            else if (node.Id.Equals(StringTable3.Get(461783750), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461800242);
            }
            else if (node.Id.Equals(StringTable3.Get(461783763), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461800269);
            }
            else if (node.Id.Equals(StringTable3.Get(461783768), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783783);
            }
            else if (node.Id.Equals(StringTable3.Get(461783804), System.StringComparison.OrdinalIgnoreCase)) {
                key = StringTable3.Get(461783563);
            }
            else {
                continue;
            }
            // The mapped entry keeps the value's original case, unlike the raw id entries.
            DictionaryHelper2.SetValue(map, key, node.Value);
        }
        return map;
    }
    /// <summary>
    /// Flat tag-to-value map of the top-level nodes only. Children are not included.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, string> ParseNodeTree(string tlv) {
        System.Collections.Generic.List<TlvNode> nodes = ParseNodes(tlv);
        return ToTagMap(nodes);
    }
    internal static System.Collections.Generic.Dictionary<string, string> ToTagMap(System.Collections.Generic.List<TlvNode> nodes) {
        System.Collections.Generic.Dictionary<string, string> map = new System.Collections.Generic.Dictionary<string, string>();
        if (nodes == null) {
            return map;
        }
        for (int index = 0; index < nodes.Count; index++) {
            TlvNode node = nodes[index];
            DictionaryHelper2.SetValue(map, node.Id.ToUpper(), node.Value.ToUpper());
        }
        return map;
    }
    /// <summary>
    /// Accepts a hex string. Any failure, including bad hex, yields null rather than an exception.
    /// </summary>
    internal static System.Collections.Generic.List<TlvNode> ParseNodes(string tlv) {
        try {
            return DecodeNodes(HexCodec.FromHex(tlv));
        }
        catch {
            return null;
        }
    }
    internal static System.Collections.Generic.List<TlvNode> ReadNodes(byte[] data) {
        try {
            return DecodeNodes(data);
        }
        catch (System.Exception) {
            return null;
        }
    }
    /// <summary>
    /// Walks a flat run of BER-style TLV records and returns them sorted. Bits 0x20 mark a
    /// constructed tag whose value is decoded again as children. Any exception mid-walk is
    /// swallowed, so a truncated buffer yields the nodes read so far.
    /// </summary>
    private static System.Collections.Generic.List<TlvNode> DecodeNodes(byte[] data) {
        int offset = 0;
        int length = 0;
        byte[] tag, lengthBytes;
        TlvNode node;
        System.Collections.Generic.List<TlvNode> result = new System.Collections.Generic.List<TlvNode>();
        try {
            while (offset < data.Length) {
                byte[] value;
                int end;
                bool constructed;
                if ((data[offset] & 32) == 32) {
                    constructed = true;
                }
                else {
                    constructed = false;
                }
                // Low five bits all set means a multi-byte tag: following bytes with bit 0x80 set
                // continue it, and the first byte without it ends it. For example, 9F 02 gives a
                // two-byte tag "9F02".
                if ((data[offset] & 31) == 31) {
                    end = offset + 1;
                    for (; (data[end] & 128) == 128; end++) {
                    }
                    tag = new byte[end - offset + 1];
                    System.Array.Copy(data, offset, tag, 0, tag.Length);
                    offset += tag.Length;
                }
                else {
                    tag = new byte[1];
                    tag[0] = data[offset];
                    offset++;
                    // A single zero byte is treated as padding and ends the walk; the remaining
                    // bytes are never read and the list is returned unsorted.
                    if (tag[0] == 0) {
                        break;
                    }
                }
                // A tag with no room left for a length ends decoding without sorting the nodes
                // already collected.
                if (offset >= data.Length) {
                    return result;
                }
                // Long-form length: the low seven bits count the following length bytes, and the
                // prefix byte is kept in lengthBytes. For example, 82 01 00 means three bytes with
                // a value of 256.
                if ((data[offset] & 128) == 128) {
                    length = (data[offset] & 127) + 1;
                    lengthBytes = new byte[length];
                    System.Array.Copy(data, offset, lengthBytes, 0, lengthBytes.Length);
                    offset += lengthBytes.Length;
                }
                else {
                    lengthBytes = new byte[1];
                    lengthBytes[0] = data[offset];
                    offset++;
                }
                length = ReadLength(lengthBytes);
                // Lengths above 16777215 (three bytes) stop decoding here, so a four-byte length
                // cannot overflow int into a negative size.
                if (length > 16777215) {
                    return result;
                }
                // A length running past the buffer is clipped to the bytes left, so a short final
                // value is kept instead of failing.
                length = System.Math.Min(length, data.Length - offset);
                value = new byte[length];
                System.Array.Copy(data, offset, value, 0, value.Length);
                offset += value.Length;
                node = new TlvNode();
                node.Id = System.BitConverter.ToString(tag).Replace(StringTable3.Get(461799908), string.Empty);
                // Name holds the hex of the raw length bytes, not a label.
                node.Name = System.BitConverter.ToString(lengthBytes).Replace(StringTable3.Get(461799908), string.Empty);
                node.Value = System.BitConverter.ToString(value).Replace(StringTable3.Get(461799908), string.Empty);
                node.IsNested = constructed;
                if (constructed) {
                    node.Children = DecodeNodes(value);
                }
                result.Add(node);
            }
            // Sorting is what lets FindNodeSorted use BinarySearch. The order comes from TlvNode's
            // comparison, and only the top level is sorted here, because children are sorted in
            // their own recursive call.
            result.Sort();
        }
        catch (System.Exception) {}
        return result;
    }
    /// <summary>
    /// Decodes either form of length. Short form is the byte itself (0 to 127). Long form joins the
    /// counted bytes big-endian. Bytes past the count are ignored.
    /// </summary>
    private static int ReadLength(byte[] lengthBytes) {
        if ((lengthBytes[0] & 128) == 128) {
            int count = lengthBytes[0] & 127;
            int length = 0;
            for (int index = 1; index < count + 1; index++) {
                length <<= 8;
                length |= (lengthBytes[index] & 255);
            }
            return length;
        }
        return lengthBytes[0] & 255;
    }
    /// <summary>
    /// Needs a list sorted by DecodeNodes. On a miss it returns a reset probe node rather than
    /// null, so callers test the node itself.
    /// </summary>
    internal static TlvNode FindNodeSorted(System.Collections.Generic.List<TlvNode> nodes, string id) {
        TlvNode node = new TlvNode();
        node.Id = id;
        int index = nodes.BinarySearch(node);
        if (index >= 0) {
            node = nodes[index];
        }
        else {
            node.Reset();
        }
        return node;
    }
    /// <summary>
    /// Depth-first, case-insensitive search through nested children. Returns the first match in
    /// list order, or null.
    /// </summary>
    internal static TlvNode FindNodeRecursive(System.Collections.Generic.List<TlvNode> nodes, string id) {
        for (int index = 0; index < nodes.Count; index++) {
            TlvNode node = nodes[index];
            if (node.Id.ToUpper() == id.ToUpper()) {
                return node;
            }
            if (node.IsNested) {
                TlvNode found = FindNodeRecursive(node.Children, id);
                if (found != null) {
                    return found;
                }
            }
        }
        return null;
    }
}
