/*
 * Triangulates a polygon with holes into a flat index array in three passes that must run in
 * order. MakeMonotone sweeps the vertices in THPoint.PlaneSweepPriority order, keeps the edges
 * crossed by the sweep in a THBinaryTree and records diagonals. Partition walks the boundary edges
 * plus those diagonals to cut the shape into monotone pieces. TriangulatePartitions turns each
 * piece into triangles. The edges, diagonals, edgeMap and monotones fields carry state from one
 * pass to the next, and Partition empties the edges list as it goes.
 */
using UnityEngine;
using System.Collections.Generic;

public class THTriangulator 
{
    private THPolygon           polygon;
    /// <summary>
    /// Outer boundary points followed by each hole's points. The handlers rely on edges having the
    /// same order, so edge i is the edge leaving point i.
    /// </summary>
    private THList<THPoint>     points;
    private THList<THPoint>     holePoints;
    private THList<THEdge>      edges;
    
    /// <summary>
    /// All points, sorted once by PlaneSweepPriority; MakeMonotone visits them in this order.
    /// </summary>
    private List<THPoint>       priorityQueue;
    /// <summary>
    /// Sweep status: the edges currently crossed by the sweep, searched with FindLeft to get the
    /// edge directly left of a vertex.
    /// </summary>
    private THBinaryTree        tree;
    /// <summary>
    /// Maps a point index to the outgoing edges at that point that are still to be walked: the
    /// original boundary edge plus every diagonal starting there. AddDiagonal fills it and
    /// GetNextEdge drains it.
    /// </summary>
    private Dictionary<int,List<THEdge>> edgeMap; 
    
    private List<THEdge>        diagonals;
    private List<THList<THPoint>>   monotones;
    /// <summary>
    /// Flat triangle list, three point indices per triangle.
    /// </summary>
    private List<int>           triangles;
    
    public THTriangulator(THPolygon polygon) 
    {
        this.polygon =  polygon;
        CreatePointsAndEdges();
        CreatePriorityQueue();
        tree        = new THBinaryTree();
        edgeMap     = new Dictionary<int, List<THEdge>>();
        diagonals   = new List<THEdge>();
        monotones   = new List<THList<THPoint>>();
        triangles   = new List<int>();
    }

    public int[] Triangulate()
    {
        MakeMonotone();
        Partition();
        TriangulatePartitions();
        return triangles.ToArray();
    }

    public void MakeMonotone()
    {
        // Each vertex is classified and handled once, in sweep order; Undefined vertices are
        // skipped.
        for(int i=0; i<priorityQueue.Count; i++)
        {
            THPoint v = priorityQueue[i];
            THVertexType type = GetVertexType(v);
            
            switch(type){
                case THVertexType.Start:
                    HandleStartVertex(v);
                break;
                
                case THVertexType.Split:
                    HandleSplitVertex(v);
                break;
                
                case THVertexType.End:
                    HandleEndVertex(v);
                break;
                
                case THVertexType.Merge:
                    HandleMergeVertex(v);
                break;
                
                case THVertexType.RegularDown:
                    HandleRegularVertexDown(v);
                break;
                
                case THVertexType.RegularUp:
                    HandleRegularVertexUp(v);
                break;
                
                default:
                break;
            }
        }
    }

    /// <summary>
    /// Classifies a vertex by comparing it with its two neighbours through THPoint's ordering
    /// operators. For turning points, the z of the cross product of the incoming edge (pr to p) and
    /// the outgoing edge (p to n) picks the case.
    /// </summary>
    private THVertexType GetVertexType(THPoint v)
    {
        THPoint p       = v;
        THPoint n       = points.Get(p).Next;
        THPoint pr      = points.Get(p).Prev;

        // regular point, has exactly one edge above and one below
        // and the internal area is below
        if(p>n && pr >p)
            return THVertexType.RegularDown;

        // regular point, has exactly one edge above and one below
        // and the internal area is above
        if(p>pr && n>p)
            return THVertexType.RegularUp;

        // check if this vertex has exactly one edge above and one edge below
        // if there is any other edge joined to this edge then it is either the 
        // start vertex or the end vertex

        bool reflex=false;
        // A positive z is a counter-clockwise turn at p. For example, pr (0,0), p (1,0) and n
        // (1,1) give (1,0)x(0,1), so z = 1. The code calls this case reflex and uses it to tell
        // End from Merge and Start from Split.
        float res   = Vector3.Cross(p.Position-pr.Position, n.Position-p.Position).z;

        if(res>0)
            reflex  = true;

        // Both neighbours on the same side of p make it a turning point: both greater gives End or
        // Merge, and both smaller gives Start or Split.
        if(pr > p && n > p)
            return (reflex ? THVertexType.End : THVertexType.Merge);

        if(pr < p && n < p)
            return (reflex ? THVertexType.Start : THVertexType.Split);

        // Reached when the comparisons fit none of the cases above, for example a neighbour that
        // is neither greater nor smaller than p.
        return THVertexType.Undefined;
    }

    /// <summary>
    /// For a start vertex, the edge joined to it should be inserted into the tree
    /// and its helper should be set as the vertex itself.
    /// </summary>
    private void HandleStartVertex(THPoint v)
    {
        int vi          = points.IndexOf(v);
        THEdge e        = edges.Get(vi);
        
        e.Helper        = v;
        tree.Insert(e, v.Position.y);
    }

    /// <summary>
    /// If the end vertex's left is a merge vertex then add a diagonal between the end vertex
    /// and the left vertex
    /// </summary>
    private void HandleEndVertex(THPoint v)
    {
        int vi              = points.IndexOf(v);
        // Prev of the edge leaving v is the edge arriving at v, which ends here and leaves the
        // sweep.
        THEdge e            = edges.Get(vi).Prev;
        THVertexType hType  = GetVertexType(e.Helper);
        
        // A helper that is a merge vertex still needs a connection, and a diagonal to v provides
        // it. Diagonals are always added in both directions so Partition can walk them from either
        // end.
        if(hType == THVertexType.Merge)
        {
            AddDiagonal(v, e.Helper);
            AddDiagonal(e.Helper, v);
        }
        
        tree.Remove(e, v.Position.y);   
    }

    /// <summary>
    /// If the split vertex is left of v do the following
    ///     Add a diagonal to e(v).helper
    ///     e(v).helper = v
    ///     
    /// then insert new edge to the tree with this vertex as its halper
    /// </summary>
    private void HandleSplitVertex(THPoint v)
    {
        int vi              = points.IndexOf(v);
        // FindLeft returns the sweep edge nearest to the left of v at height v.y. Joining v to
        // that edge's helper splits the region in two.
        THEdge left         = (THEdge)tree.FindLeft(new THFloatKey(v.Position.x), v.Position.y).Key;
        
        AddDiagonal(v, left.Helper);
        AddDiagonal(left.Helper, v);
        // Both the left edge and v's own new edge now take v as their helper, so later merge
        // checks can find it.
        left.Helper         = v;
        edges.Get(vi).Helper= v;
        tree.Insert(edges.Get(vi), v.Position.y);
    }

    /// <summary>
    /// merge the current vertex
    /// </summary>
    private void HandleMergeVertex(THPoint v)
    {
        int vi                  = points.IndexOf(v);
        // A merge vertex first closes the edge arriving at it, as an end vertex does, and then
        // becomes the helper of the edge on its left, as a regular up vertex does. A pending merge
        // helper on either side gets a diagonal first.
        THEdge edge             = edges.Get(vi).Prev;
        THVertexType hType      = GetVertexType(edge.Helper);
        
        if(hType == THVertexType.Merge)
        {
            AddDiagonal(v, edge.Helper);
            AddDiagonal(edge.Helper, v);
        }
        
        tree.Remove(edge, v.Position.y);

        THEdge left     = (THEdge)tree.FindLeft(new THFloatKey(v.Position.x), v.Position.y).Key;
        hType           = GetVertexType(left.Helper);

        if(hType == THVertexType.Merge)
        {
            AddDiagonal(v, left.Helper);
            AddDiagonal(left.Helper, v);
        }
        
        left.Helper     = v;
    }

    private void HandleRegularVertexDown(THPoint v)
    {
        int vi              = points.IndexOf(v);
        // The arriving edge leaves the tree and is replaced by the edge leaving v, with v as its
        // helper.
        THEdge edge         = edges.Get(vi).Prev;
        THVertexType hType  = GetVertexType(edge.Helper);
        if(hType == THVertexType.Merge)
        {
            AddDiagonal(v, edge.Helper);
            AddDiagonal(edge.Helper, v);
        }
        
        tree.Remove(edge, v.Position.y);
        edges.Get(vi).Helper= v;
        tree.Insert(edges.Get(vi), v.Position.y);
    }

    private void HandleRegularVertexUp(THPoint v)
    {
        // Only the edge left of v is touched: a pending merge helper gets a diagonal to v, and
        // then v becomes that edge's helper.
        THEdge left     = (THEdge)tree.FindLeft(new THFloatKey(v.Position.x), v.Position.y).Key;
        THVertexType lType  = GetVertexType(left.Helper);
        
        if(lType == THVertexType.Merge)
        {
            AddDiagonal(v, left.Helper);
            AddDiagonal(left.Helper, v);
        }
        
        left.Helper = v;
    }

    private void AddDiagonal(THPoint v1, THPoint v2)
    {
        // Links the diagonal between the boundary edge with index one below v1's (the edge
        // arriving at v1) and the edge leaving v2, then registers it under v1's index.
        THEdge diagonal     = new THEdge(v1, v2); 
        diagonal.Prev       = edges.Get(points.IndexOf(v1)-1);
        diagonal.Next       = edges.Get(points.IndexOf(v2));
        diagonal.IsDiagonal = true;
        diagonals.Add(diagonal);

        int v1Index = points.IndexOf(v1);
        
        // The first time a key is used, the original boundary edge leaving v1 is added to the
        // list, so GetNextEdge can choose between it and every diagonal from v1.
        if(!edgeMap.ContainsKey(v1Index))
        {
            edgeMap.Add(points.IndexOf(v1), new List<THEdge>());
            edgeMap[v1Index].Add(edges.Get(points.IndexOf(v1)));
        }
        edgeMap[v1Index].Add(diagonal);
    }
    
    /// <summary>
    /// Picks the outgoing edge at the current edge's end point with the largest signed angle from
    /// the current direction, so a positive cross z (a left turn) wins. The chosen edge is removed
    /// so each candidate is walked once. Without an edgeMap entry, the plain successor edge.Next is
    /// used.
    /// </summary>
    private THEdge GetNextEdge(THEdge edge)
    {
        THEdge nextEdge = null;
        int idx         = points.IndexOf(edge.EndPos);
        
        if(edgeMap.ContainsKey(idx))
        {
            float max       = float.NegativeInfinity;
            
            foreach(THEdge possibleEdge in edgeMap[idx])
            {
                Vector2 edge1   = edge.EndPos.Position - edge.StartPos.Position;
                Vector2 edge2   = possibleEdge.EndPos.Position-possibleEdge.StartPos.Position;
                
                float angle     = Vector2.Angle(edge1,edge2);
                
                float res       = Vector3.Cross(edge1, edge2).z;
                
                angle   *= Mathf.Sign(res);    
                
                // If the angle between the edges is zero then the edge 
                // direction is opposite. Ex: 90 and 270 are opposite so 
                // specify this as -1
                if(Mathf.Approximately(res, 0))
                {
                    angle *=-1;
                }
                
                if(angle>max)
                {
                    nextEdge    = possibleEdge;
                    max         = angle;
                }
            }
            
            edgeMap[idx].Remove(nextEdge);
            
            // Dropping empty keys makes later lookups at this point fall back to edge.Next.
            if(edgeMap[idx].Count == 0)
                edgeMap.Remove(idx);
        }

        return nextEdge != null ? nextEdge : edge.Next;
    }

    private void Partition()
    {
        // Without holes, the outer boundary holds all points and the walk starts at edge 0.
        // Otherwise it starts at the first hole edge, which follows the outer edges.
        int edgeStart   = (polygon.LinkedPointsReverse.Size == points.Size) ? 
                            0 : 
                            polygon.LinkedPointsReverse.Size;
        do
        {
            THList<THPoint> monotone    = new THList<THPoint>();
            
            THEdge edge     = edges.Get(edgeStart);
            THPoint start   = edge.StartPos;
            
            monotone.Add(edge.StartPos);
            edges.Remove(edge);
            // Follows edges until one ends back at start, collecting each start point into one
            // closed piece.
            while(true)
            {
                edge    = GetNextEdge(edge);
                // The index is taken before removal. Removing an edge at or before edgeStart
                // shifts later entries down, so edgeStart moves back by one to stay inside the
                // shrinking list.
                if(!edge.IsDiagonal && edgeStart > 0 && edges.IndexOf(edge)<=edgeStart)
                    edgeStart--;

                // Diagonals are not in edges; they are used up from edgeMap instead.
                if(!edge.IsDiagonal)
                    edges.Remove(edge);
                
                monotone.Add(edge.StartPos);
                
                if(edge.EndPos == start)
                    break;
            } 
            
            // Pieces with fewer than three points cannot form a triangle and are dropped. The
            // outer loop runs until every boundary edge has been walked.
            if(monotone.Size>=3)
                monotones.Add(monotone);
        }while(edges.Size>0);
    }

    private void TriangulatePartitions()
    {
        foreach(THList<THPoint> monotone in monotones)
        {
            monotone.ResetIndex();

            THPoint first = monotone.Current;
            THPoint cur; 
            
            // Find left and right side
            // ------------------------
            do
            {
                cur         = monotone.MoveNext();
                // A point that is less than its successor along the piece is marked as right
                // chain, and every other point as left chain. This must run before sorting, while
                // the points still follow the boundary order.
                cur.IsLeft  = (cur < monotone.Next) ? false : true;
            }while(cur != first);

            // Sort points in the monotone
            // ---------------------------
            monotone.Sort(THPoint.PlaneSweepPriority);
            monotone.ResetIndex();

            // Do the triangulation
            // --------------------
            first                   = monotone.Current;
            Stack<THPoint> stack    = new Stack<THPoint>();
            // MoveNext advances and wraps around, which the loop above relies on to stop at first.
            // The next two points seed the stack, and the walk ends when it comes back to first.
            stack.Push(monotone.MoveNext());
            stack.Push(monotone.MoveNext());
            cur                     = monotone.MoveNext();


            while(cur != first)
            {
                THPoint top = stack.Peek();

                // When cur is on the other chain from the stack top, it sees every stacked point,
                // so each consecutive stacked pair forms a triangle with cur. The old top and cur
                // then seed the new stack.
                if(cur.IsLeft != top.IsLeft)
                {
                    while(stack.Count>1)
                    {
                        THPoint t1  = stack.Pop();
                        THPoint t2  = stack.Peek();
                        
                        triangles.Add(cur.Index);    
                        triangles.Add(t1.Index);    
                        triangles.Add(t2.Index);
                    }
                    // Drops the last remaining point, which has no partner left.
                    stack.Pop();
                    stack.Push(top);
                    stack.Push(cur);
                }
                else
                {
                    while(stack.Count>1)
                    {
                        THPoint t1  = stack.Pop();
                        THPoint t2  = stack.Peek();
                        // t1 is popped only so t2 can be peeked; pushing it back keeps the stack
                        // unchanged until the triangle test passes.
                        stack.Push(t1);
                        
                        // The sign of z, checked against t1's chain, tells whether the triangle
                        // cur, t2, t1 lies inside the piece. When it does not, the loop stops and
                        // cur is pushed.
                        float res   =  Vector3.Cross(t1.Position-cur.Position,t2.Position-cur.Position).z;

                        if( (res>0 && !t1.IsLeft) || 
                            (res<0 && t1.IsLeft) )
                        {
                            // The vertex order here is cur, t2, t1, the reverse of the
                            // opposite-chain case.
                            triangles.Add(cur.Index);
                            triangles.Add(t2.Index);
                            triangles.Add(t1.Index);
                            stack.Pop();
                        }
                        else
                        {
                            break;
                        }
                    }
                    stack.Push(cur);
                }
                cur     = monotone.MoveNext();
            }
            
            // After the walk, cur is back at first, which is joined to every consecutive pair left
            // on the stack.
            while(stack.Count >= 2)
            {
                triangles.Add(cur.Index);
                triangles.Add(stack.Pop().Index);
                triangles.Add(stack.Peek().Index);
            }
        }
    }

    private void CreatePointsAndEdges()
    {
        points      = new THList<THPoint>();
        edges       = new THList<THEdge>();

        // The outer boundary comes first, then each hole, in reversed linked order. Hole points
        // are added with the current point count as a second argument, while edges are appended as
        // they are.
        points.AddRange(polygon.LinkedPointsReverse);
        edges.AddRange(polygon.LinkedEdgesReverse);
            
        foreach(THPolygonHole hole in polygon.Holes)
        {
            points.AddRange(hole.LinkedPointsReverse, points.Size);
            edges.AddRange(hole.LinkedEdgesReverse);
        }
    }

    private void CreatePriorityQueue()
    {
        priorityQueue           = new List<THPoint>();
        foreach(THPoint p in points.List)
        {
            priorityQueue.Add(p);
        }
        // The same comparer later orders each monotone piece in TriangulatePartitions.
        priorityQueue.Sort(THPoint.PlaneSweepPriority);
    }
    
    public bool Validate()
    {
        // Only checks that the polygon has at least three edge points; Triangulate does not call
        // it.
        if(polygon.EdgePoints.Length >= 3)
            return true;
            
        return false;
    }

    /// <summary>
    /// Draws the state left by the last run: the boundary edges still in edges in white, diagonals
    /// in red and each monotone piece outline in green.
    /// </summary>
    public void OnDrawGizmos()
    {
        if(edges!=null && diagonals!=null)
        {
            Gizmos.color    = Color.white;
            foreach(THEdge e in edges.List)
            {
                Gizmos.DrawLine(e.StartPos.Position, e.EndPos.Position);
            }
            
            Gizmos.color    = Color.red;
            foreach(THEdge e in diagonals)
            {
                Gizmos.DrawLine(e.StartPos.Position, e.EndPos.Position);
            }
        }
        
        if(monotones!=null)
        {
            Gizmos.color    = Color.green;
            foreach(THList<THPoint> monotone in monotones)
            {
                for(int i=0; i<monotone.Size; i++)
                {
                    Gizmos.DrawLine(monotone.Get(i).Position, monotone.Get(i+1).Position);
                }
            }
        }
    }
    
}
