/// <summary>
/// Unbalanced binary search tree of ITHKey keys. A head sentinel holds the root as its Right child,
/// and one shared nullNode sentinel stands in for every empty child. All comparisons go through
/// CompareKeyTo with an extra argument p passed to each key's Value, so the order can depend on p,
/// as with edges keyed by their x at a given y. Every walk starts at the root and goes left when
/// the node's key is larger than k.
/// </summary>
public class THBinaryTree
{
	private THBinaryTreeNode head;
	private THBinaryTreeNode nullNode;

	public THBinaryTree()
	{
		head = new THBinaryTreeNode(null);
		nullNode = new THBinaryTreeNode(null);
		head.Right = nullNode;
		nullNode.Left = nullNode;
		nullNode.Right = nullNode;
	}

	public THBinaryTreeNode Find(ITHKey k, object p)
	{
		for (THBinaryTreeNode node = head.Right; node != nullNode; )
		{
			int compareResult = node.CompareKeyTo(k, p);
			if (compareResult == 0)
			{
				return node;
			}

			node = compareResult > 0 ? node.Left : node.Right;
		}

		// An absent key gives null, not the nullNode sentinel.
		return null;
	}

	public THBinaryTreeNode FindLeft(ITHKey k, object p)
	{
		THBinaryTreeNode node = head.Right;
		THBinaryTreeNode last = nullNode;
		while (node != nullNode)
		{
			int compareResult = node.CompareKeyTo(k, p);
			if (compareResult < 0)
			{
				last = node;
				node = node.Right;
			}
			else
			{
				node = node.Left;
			}
		}

		// Returns the node with the largest key below k. When no key is smaller, it returns the
		// nullNode sentinel rather than null.
		return last;
	}

	public bool Insert(ITHKey k, object p)
	{
		THBinaryTreeNode prevNode = head;
		for (THBinaryTreeNode node = head.Right; node != nullNode; )
		{
			prevNode = node;
			int compareResult = node.CompareKeyTo(k, p);
			if (compareResult == 0)
			{
				// A duplicate key leaves the tree unchanged and reports false.
				return false;
			}

			node = compareResult > 0 ? node.Left : node.Right;
		}

		THBinaryTreeNode newNode = new THBinaryTreeNode(k);

		// In an empty tree prevNode is head, whose null key compares as -1, so the new node
		// becomes head.Right, the root.
		if (prevNode.CompareKeyTo(k, p) > 0)
		{
			prevNode.Left = newNode;
		}
		else
		{
			prevNode.Right = newNode;
		}

		newNode.Left = nullNode;
		newNode.Right = nullNode;

		return true;
	}

	public bool Remove(ITHKey k, object p)
	{
		THBinaryTreeNode prevNode = head;
		THBinaryTreeNode node = head.Right;
		THBinaryTreeNode child = null;
		THBinaryTreeNode succParent = null;
		while (node != nullNode)
		{
			int compareResult = node.CompareKeyTo(k, p);
			if (compareResult == 0)
			{
				break;
			}

			prevNode = node;
			node = compareResult > 0 ? node.Left : node.Right;
		}

		if (node == nullNode)
		{
			return false;
		}

		if (node.Left == nullNode && node.Right == nullNode)
		{
			child = nullNode;
		}
		else if (node.Left == nullNode)
		{
			child = node.Right;
		}
		else if (node.Right == nullNode)
		{
			child = node.Left;
		}
		else
		{
			// With two children, the in-order successor (the leftmost node of the right subtree)
			// takes node's place. When the successor is not node's direct right child, its own
			// right subtree first moves up to its parent.
			child = node.Right;
			succParent = node;
			while (child.Left != nullNode)
			{
				succParent = child;
				child = child.Left;
			}

			child.Left = node.Left;
			if (succParent != node)
			{
				succParent.Left = child.Right;
				child.Right = node.Right;
			}
		}

		// Head's Left is never set, so removing the root falls through to head.Right.
		if (prevNode.Left == node)
		{
			prevNode.Left = child;
		}
		else
		{
			prevNode.Right = child;
		}

		return true;
	}

	public THBinaryTreeNode Min()
	{
		THBinaryTreeNode node = head.Right;
		if (node == nullNode)
		{
			return null;
		}

		while (node.Left != nullNode)
		{
			node = node.Left;
		}

		return node;
	}

};
