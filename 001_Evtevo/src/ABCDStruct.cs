/// <summary>
/// Four-word state block.
/// </summary>
internal struct ABCDStruct
{
	/// <summary>
	/// Four unsigned 32-bit words kept together as one state value.
	/// </summary>
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
