/*
 * Three scene-wide component searches that apply the same filter to every Transform returned by
 * Resources.FindObjectsOfTypeAll. The filter optionally keeps only root objects, drops objects
 * flagged DontSave or HideAndDontSave unless findHidden is set, and skips negative instance IDs in
 * the editor. The searches differ only in what they collect from each remaining object. The first
 * collects components of a Component type T. The second collects MonoBehaviours assignable to any
 * T, interfaces included. The third returns those MonoBehaviours paired with their GameObject.
 * Each call allocates a new list in the order the Transforms were returned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneObjectHelperIngame
{
    public static List<T> GetAllObjectsInScene<T>(bool findHidden = false, bool bOnlyRoot = false) where T : Component
    {
        var objectsInSceneList = new List<T>();
        // FindObjectsOfTypeAll also returns inactive objects, so disabled parts of the scene are
        // searched too.
        var objectsInScene = (Transform[])Resources.FindObjectsOfTypeAll(typeof (Transform));

        foreach (var gameObj in objectsInScene)
        {
            if (bOnlyRoot && gameObj.parent != null)
                continue;

            // Any overlap with these flag bits excludes the object, because the mask test is
            // non-zero. findHidden true disables this test entirely.
            if ((gameObj.hideFlags & (HideFlags.DontSave | HideFlags.HideAndDontSave)) != 0 && findHidden == false)
                continue;

            // check project/scene assets
            if (Application.isEditor && gameObj.GetInstanceID() < 0)
                continue;

            // Unity's overloaded null check drops entries that compare equal to null before they
            // are added.
            var componentsOfType = gameObj.GetComponents<T>().Where(o => o != null);
            objectsInSceneList.AddRange(componentsOfType);
        }

        return objectsInSceneList;
    }

    /// <summary>
    /// T is unconstrained so interfaces can be searched. Only MonoBehaviours are inspected, so
    /// built-in components never match.
    /// </summary>
    public static List<T> GetAllScriptObjectsInScene<T>(bool findHidden = false, bool bOnlyRoot = false)
    {
        var objectsInSceneList = new List<T>();
        var objectsInScene = (Transform[])Resources.FindObjectsOfTypeAll(typeof (Transform));

        foreach (var gameObj in objectsInScene)
        {
            if (bOnlyRoot && gameObj.parent != null)
                continue;

            if ((gameObj.hideFlags & (HideFlags.DontSave | HideFlags.HideAndDontSave)) != 0 && findHidden == false)
                continue;

            // check project/scene assets
            if (Application.isEditor && gameObj.GetInstanceID() < 0)
                continue;

            objectsInSceneList.AddRange(gameObj.GetComponents<MonoBehaviour>().OfType<T>());
        }

        return objectsInSceneList;
    }

    public static List<KeyValuePair<T, GameObject>> GetAllScriptObjectsWithGameObjectsInScene<T>(bool findHidden = false, bool bOnlyRoot = false)
    {
        var objectsInSceneList = new List<KeyValuePair<T, GameObject>>();
        var objectsInScene = (Transform[])Resources.FindObjectsOfTypeAll(typeof(Transform));

        foreach (var gameObj in objectsInScene)
        {
            if (bOnlyRoot && gameObj.parent != null)
                continue;

            if ((gameObj.hideFlags & (HideFlags.DontSave | HideFlags.HideAndDontSave)) != 0 && findHidden == false)
                continue;

            // check project/scene assets
            if (Application.isEditor && gameObj.GetInstanceID() < 0)
                continue;

            var co = gameObj.gameObject;

            // co is taken per Transform, so each pair links the component to the GameObject it was
            // found on.
            objectsInSceneList.AddRange(gameObj.GetComponents<MonoBehaviour>().OfType<T>().Select(o => new KeyValuePair<T, GameObject>(o, co)));
        }

        return objectsInSceneList;
    }
}
