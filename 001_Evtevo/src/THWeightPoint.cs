/*
 * A doubly linked 2D point whose weight comes from the triangle it forms with its two neighbours.
 * Two static comparers order points either by that weight or by their stored index.
 */
using UnityEngine;

public class THWeightPoint : ITHList<THWeightPoint>
{
    private Vector2         position;
    private THWeightPoint   next;
    private THWeightPoint   prev;
    private int index;
    
    public THWeightPoint(Vector2 position, int index = -1)
    {
        this.position   = position;
        this.index      = index;
    }
    
    public Vector2 Position
    {
        get{
            return position;
        }
        set{
            position    = value;
        }
    }
    
    /// <summary>
    /// Needs both Prev and Next set. A reflex corner weighs half the absolute Area2 of the triangle
    /// with its neighbours, and any other corner weighs positive infinity, so it sorts after every
    /// reflex corner.
    /// </summary>
    public float Weight
    {
        get{
            Vector2 p0      = Prev.Position;
            Vector2 p1      = Position;
            Vector2 p2      = Next.Position;
            
            return  THMath.IsReflex(p0,p1,p2) ? 
                    Mathf.Abs(THMath.Area2(p0,p1,p2)/2) : 
                    float.PositiveInfinity;
        }
    }
    
    public THWeightPoint Next   
    { 
        get{return next;} 
        set{next    = value;}
    }
    public THWeightPoint Prev   
    { 
        get{return prev;} 
        set{prev    = value;}
    }
    
    public int Index 
    {
        get{
            return index;
        }

        set {
            index = value;
        }
    }

    public static int WeightPriority(THWeightPoint p1, THWeightPoint p2)
    {
        if(p1.Weight < p2.Weight)
            return -1;
        else
            return 1;
    }
    
    /// <summary>
    /// Index -1, the constructor default, sorts last: indices 3, -1 and 1 are ordered as 1, 3, -1.
    /// </summary>
    public static int IndexPriority(THWeightPoint p1, THWeightPoint p2)
    {
        if(p1.Index == -1)
            return 1;
        if(p2.Index == -1)
            return -1;
        
        if(p1.Index<p2.Index)
            return -1;
        else
            return 1;
    }
    
    /// <summary>
    /// Uses the same rule as Weight, but from three raw positions, so no linked neighbours are
    /// needed.
    /// </summary>
    public static float ComputeWeight(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        return  THMath.IsReflex(p1,p2,p3) ? 
                    Mathf.Abs(THMath.Area2(p1,p2,p3)/2) : 
                    float.PositiveInfinity;
    }
}
