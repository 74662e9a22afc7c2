// The game's own sprite-tool enum (missing from the first commit), written from THTriangulator.

/// <summary>
/// Vertex classes of the monotone polygon split.
/// </summary>
public enum THVertexType
{
	Start,
	Split,
	End,
	Merge,
	RegularDown,
	RegularUp,
	Undefined
}
