using UnityEngine;

public class THMath
{
    public THMath()
    {
    }

    public static int Mod(int a,int n)
    {
        // Result is always in [0, n), e.g. Mod(-1,5)=4; n must not be 0.
        return (a % n + n) % n;
    }

    public static float Mod(float a, float n)
    {
        return (a % n + n) % n;
    }

    /// <summary>
    /// Twice the signed area of the triangle; the sign gives the turn direction.
    /// </summary>
    static public float Area2(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // Area = (b-a)x(c-a)
        var b           = p2 - p1;
        var c           = p3 - p1;
        var cp          = Vector3.Cross(b,c);
        return cp.z;
    }

    // Polygon

    // A triangle is convex if cross product of first and last angle is negative
    // b-a , c-a
    static public bool IsConvex(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        var b           = p2 - p1;
        var c           = p3 - p1;
        var area        = Vector3.Cross(b,c).z;
        // ES<0 # CW
        if (Mathf.Approximately(area,0) || area < 0)
            return true;
        else
            return false;
    }

    // Opposite of convex, but also true for zero
    static public bool IsReflex(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        var b           = p2 - p1;
        var c           = p3 - p1;
        var area        = Vector3.Cross(b,c).z;
        // ES<0 # CW
        if (Mathf.Approximately(area,0) || area > 0)
            return true;
        else
            return false;
    }

    static public bool IsCollinear(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // Exact comparison with zero, so points that are nearly collinear are not treated as
        // collinear.
        return Area2(p1,p2,p3) == 0;
    }



    // Triangle
    // True if p3 is left of p1->p2
    static public bool IsLeft(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // Negative area counts as left here, which is the reverse of the usual sign convention.
        return Area2(p1,p2,p3) < 0;
    }

    static public bool IsLeftOrOn(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        return Area2(p1,p2,p3) <= 0;
    }

    /// From O'Rourke

    /// p4 ---- p3 ------ p2 ---- p1
    ///  \      .\      .  
    ///   \    . \    .   
    ///    \  .  \  .    
    ///     \.   \.      
    ///     p1---p2

    // 1) Check proper intersection and return true if edges strictly intersect (each crosses strickly to the left of the other
    // 2) If the first test fails, check if any of the vertices are intersecting (this includes collinear case)

    static public bool Intersect(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        if (IntersectProp(p1,p2,p3,p4))
            return true;
        if (IntersectImprop(p1,p2,p3,p4))
            return true;
        return false;
    }

    static public bool IntersectProp(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Any collinear triple rules out a proper crossing; IntersectImprop handles those cases.
        if (IsCollinear(p1,p2,p3) || IsCollinear(p1,p2,p4) || IsCollinear(p3,p4,p1) || IsCollinear(p3,p4,p2))
            return false;

        return ((!IsLeft(p1,p2,p3)) ^ (!IsLeft(p1,p2,p4)))
               && ((!IsLeft(p3,p4,p1)) ^ (!IsLeft(p3,p4,p2)));
    }

    static public bool IntersectImprop(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        return IsBetween(p1,p2,p3) || IsBetween(p1,p2,p4) || IsBetween(p3,p4,p1) || IsBetween(p3,p4,p2);

    }

    static public bool IsBetween(Vector2 p1, Vector2 p2, Vector2 p3)
    {
        if (IsCollinear(p1,p2,p3) == false)
            return false;

        // The test uses x unless the segment is vertical, in which case it uses y.
        if (p1.x != p2.x)
            return (p1.x <= p3.x && p3.x <= p2.x) || (p1.x >= p3.x && p3.x >= p2.x);
        return (p1.y <= p3.y && p3.y <= p2.y) || (p1.y >= p3.y && p3.y >= p2.y);
    }
    

    // p1-p2 line is a diagonal lying in the interior
    bool IsDiagonal(Vector2 p1, Vector2 p2, THList<THPoint> trianglePoints)
    {
        trianglePoints.ResetIndex();
        var tp          = trianglePoints.Current;
        var tpInital    = tp;
        do
        {
            var p1New   = trianglePoints.Current.Position;
            var p2New   = trianglePoints.Next.Position;
            // Edges that share an endpoint with p1-p2 are skipped, since touching at a vertex is
            // not a crossing.
            if ((p1New != p1 && p2New != p1) && (p1New != p2 && p2New != p2) && Intersect(p1,p2,p1New,p2New))
                return false;
            tp          = trianglePoints.MoveNext(tp);
        }
        while (tp != tpInital);
        return true;
    }

    // p1-p2 line is a diagonal lying in the interior of the cone of p1
    bool IsInCone(THPoint tp1, THPoint tp2)
    {
        // Handle general case
        var p1          = tp1.Position;
        var p2          = tp2.Position;
        var p1Next      = tp1.Next.Position;
        var p1Prev      = tp1.Prev.Position;
        if (IsLeftOrOn(p1,p1Next,p1Prev))
            return IsLeft(p1,p2,p1Prev) && IsLeft(p2,p1,p1Next);
        else
            return !(IsLeftOrOn(p1,p2,p1Next) && IsLeftOrOn(p2,p1,p1Prev));
    }

    // p1-p2 is an internal diagonal of P
    bool IsInternalDiagonal(THPoint tp1, THPoint tp2, THList<THPoint> trinaglePoints)
    {
        return IsInCone(tp1,tp2) && IsInCone(tp2,tp1) && IsDiagonal(tp1.Position,tp2.Position,trinaglePoints);
    }

}
