/*
 * Tree node holding an ITHKey and two child links; CompareKeyTo compares this key's value with
 * k's, both evaluated at p.
 */
using System.Collections;

public class THBinaryTreeNode
{
	private THBinaryTreeNode left;
	private THBinaryTreeNode right;
	private ITHKey key;

	public THBinaryTreeNode(ITHKey key)
	{
		this.key = key;
	}

    public THBinaryTreeNode Left
    {
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
    }

    public THBinaryTreeNode Right
    {
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
    }

    public ITHKey Key
    {
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
    }

    public int CompareKeyTo(ITHKey k, object p)
    {
		// A null key, as in the sentinels, always compares as smaller (-1). Otherwise this key
		// must be an IComparer, and a positive result means this key is larger than k.
		return key == null ? -1 : ((IComparer)key).Compare(key.Value(p), k.Value(p));
    }
}
