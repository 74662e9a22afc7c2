/*
 * Gives a parent transform one shared child trigger collider, either a sphere or a box, carrying a
 * TriggerRelay, so several scripts on the same object reuse it. The child is found by a fixed
 * name. When it is missing, it is created on the PlayerTrigger layer. When it exists, it is
 * returned as is, and an error is logged if the requested size differs from its collider.
 */
using UnityEngine;
using System;

public static class ColliderObjectCreator
{
    public static TriggerRelay CreateChildTriggerSphere(Transform parent, float radius)
    {
        // Lookup by name is how later calls find the child made by the first call; Find searches
        // direct children only.
        var t = parent.Find("__TriggerRelaySphere__");

        // check if there is an existing relay sphere, if so just add trigger methods
        if (t == null)
        {
            GameObject g = new GameObject("__TriggerRelaySphere__");

            g.layer = LayerMask.NameToLayer("PlayerTrigger");
            // Unlike the box child, the sphere child is hidden in the hierarchy, not editable and
            // never saved with the scene.
            g.hideFlags = HideFlags.NotEditable | HideFlags.DontSave | HideFlags.HideInHierarchy;

            // World position is set before parenting, so the child stays at the parent's origin.
            g.transform.position = parent.position;
            g.transform.parent = parent;

            SphereCollider c = g.AddComponent<SphereCollider>();
            c.radius = radius;
            c.isTrigger = true;
            var trigger = g.AddComponent<TriggerRelay>();

            return trigger;
        }

        TriggerRelay relay = t.GetComponent<TriggerRelay>();

        // The existing radius is kept, so the first caller's radius wins and a different request
        // only logs an error. The cast expects the child's collider to be a SphereCollider.
        if (Math.Abs(((SphereCollider)t.collider).radius - radius) > float.Epsilon)
        {
            Debug.LogError("Multiple Player Inside / Touch scripts with different radius on same GameObject!", parent);
        }

        return relay;
    }

    public static TriggerRelay CreateChildTriggerBox(Transform parent, float width, float height, float centerX = 0, float centerZ = 0)
    {

        var t = parent.Find("__TriggerRelayBox__");

        // check if there is an existing relay box, if so just add trigger methods
        if (t == null)
        {
            GameObject g = new GameObject("__TriggerRelayBox__");

            g.layer = LayerMask.NameToLayer("PlayerTrigger");

            g.transform.position = parent.position;
            g.transform.parent = parent;
            // Setting local scale and rotation after parenting lines the box up with the parent's
            // axes, so width runs along local X and height along local Z.
            g.transform.localScale = Vector3.one;
            g.transform.localRotation = Quaternion.identity;

            BoxCollider c = g.AddComponent<BoxCollider>();
            c.center = new Vector3(centerX, 0, centerZ);
            // The box is one unit tall in Y; only X and Z are configurable.
            c.size = new Vector3(width, 1, height);
            c.isTrigger = true;

            var trigger = g.AddComponent<TriggerRelay>();

            return trigger;
        }

        TriggerRelay relay = t.GetComponent<TriggerRelay>();
        BoxCollider existingBox = (BoxCollider)t.collider;

        // A difference larger than float.Epsilon in any of the four values logs the error, but the
        // existing box is still returned unchanged.
        if(Math.Abs(width - existingBox.size.x) > float.Epsilon || Math.Abs(height - existingBox.size.z) > float.Epsilon
            || Math.Abs(centerX - existingBox.center.x) > float.Epsilon || Math.Abs(centerZ - existingBox.center.z) > float.Epsilon)
        {
            Debug.LogError("Multiple Player Inside / Touch scripts with different box sizes on same GameObject!", parent);
        }

        return relay;
    }
}
