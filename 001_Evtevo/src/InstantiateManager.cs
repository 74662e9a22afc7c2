/*
 * Supplies named parent transforms for spawned objects: one global root object is created on first
 * use, and each distinct container name gets one child object under it, cached and reused on later
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantiateManager : Singleton<InstantiateManager>
{
    private Transform _globalContainer;
    private readonly Dictionary<string, Transform> _containers = new Dictionary<string, Transform>();

    public static Transform GlobalContainer
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so a destroyed root is
            // created again.
            if (Instance._globalContainer == null)
            {
                Instance._globalContainer = new GameObject("GlobalInstantiateScriptContainer").transform;
            }
            return Instance._globalContainer;
        }
    }

    public Transform GetContainer(string containerName)
    {
        if (!_containers.ContainsKey(containerName))
        {
            var container = new GameObject(containerName).transform;
            container.parent = GlobalContainer;
            _containers.Add(containerName, container);
        }
        return _containers[containerName];
    }
}
