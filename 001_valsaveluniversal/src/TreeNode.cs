/*
 * A tree node identified by Id. Equality ignores case, ordering uses culture-sensitive string
 * comparison, and the hash parses Id as hexadecimal, so Id is expected to be hex text.
 */
using System;
using System.Collections.Generic;

internal sealed class TreeNode : IEquatable<TreeNode>, IComparable<TreeNode>
{
	internal string Id;
	internal string Alias;
	internal string Source;
	internal bool IsHidden;
	internal List<TreeNode> Children;

	public bool Equals(TreeNode other)
	{
		if (other == null)
		{
			return false;
		}
		return Id.Equals(other.Id, StringComparison.OrdinalIgnoreCase);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		TreeNode node = obj as TreeNode;
		if (node == null)
		{
			return false;
		}
		return Equals(node);
	}

	public override int GetHashCode()
	{
		// Hex parsing ignores case, so Ids that are equal under Equals share a hash: "1F" and "1f"
		// both give 31. A non-hex Id throws FormatException, and eight digits above 7FFFFFFF come
		// out negative.
		return Convert.ToInt32(Id, 16);
	}

	public int CompareTo(TreeNode other)
	{
		if (other == null)
		{
			return 1;
		}
		return Id.CompareTo(other.Id);
	}

	public int CompareToObject(object obj)
	{
		if (obj == null)
		{
			return 1;
		}
		TreeNode node = obj as TreeNode;
		if (node != null)
		{
			return Id.CompareTo(node.Id);
		}
		throw new ArgumentException(StringTable3.gfm(461784623));
	}
}
