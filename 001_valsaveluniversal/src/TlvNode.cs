/*
 * TLV node keyed by its Id text. Equality ignores the case of Id, hashing parses Id as
 * hexadecimal, and ordering uses string.CompareTo on Id, which is culture-sensitive. Name, Value,
 * IsNested and Children hold the parsed content, and Reset clears them all for reuse.
 */
using System;
using System.Collections.Generic;

internal sealed class TlvNode : IEquatable<TlvNode>, IComparable<TlvNode> {
    #region Constructors & Destructors

    public TlvNode() {

    }

    #endregion //Constructors and Destructors


    #region Overrides, Operator Overloads
    public bool Equals(TlvNode other) {
        if (other == null) {
            return false;
        }

        return (this.Id.Equals(other.Id, StringComparison.OrdinalIgnoreCase));
    }

    public override bool Equals(System.Object obj) {
        if (obj == null) {
            return false;
        }

        var tlvElement = obj as TlvNode;
        if (tlvElement == null) {
            return false;
        }

        return Equals(tlvElement);
    }

    public override int GetHashCode() {
        // Id must be valid hexadecimal that fits in an int, or Convert.ToInt32 throws. "1F" and
        // "1f" both hash to 31, which matches the case-insensitive Equals.
        return Convert.ToInt32(this.Id, 16);
    }

    public int CompareTo(TlvNode compareTlvElement) {
        if (compareTlvElement == null) {
            return 1;
        }

        return this.Id.CompareTo(compareTlvElement.Id);
    }

    public int CompareToObject(object obj) {
        if (obj == null) {
            return 1;
        }
        TlvNode otherTlvElement = obj as TlvNode;
        if (otherTlvElement != null) {
            return this.Id.CompareTo(otherTlvElement.Id);
        }
        else {
            // Arguments that are not a TlvNode throw ArgumentException, while null sorts first
            // because any node compares greater than it.
            throw new ArgumentException(StringTable3.gfm(461784623));
        }
    }

    #endregion //Overrides, Operator Overloads


    #region Internal
    internal string Id;
    internal string Name;
    internal string Value;
    internal bool IsNested;
    internal List<TlvNode> Children;

    internal void Reset() {
        Id = null;
        Name = null;
        Value = null;
        IsNested = false;
        Children = null;
    }
    #endregion //Internal

}
