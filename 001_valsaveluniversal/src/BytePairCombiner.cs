/// <summary>
/// Passes two bytes to the base class, then merges its two blocks with Codec.CombineBytes.
/// </summary>
sealed class BytePairCombiner : BinaryCommandBase
{
	internal BytePairCombiner(byte first, byte second) : base (first, second) {}
	
	internal override byte[] CombineBlocks() {
		return Codec.CombineBytes(GetFirstBlock(), GetSecondBlock());
	}
}
