/*
 * Scene singleton holding an Edit flag and a serialized list of records for prefab instances. Each
 * record keeps the instance, its parent, its source prefab and a position; in the inspector only
 * the instance field is editable.
 */
using System.Collections.Generic;
using UnityEngine;

public class GraphicPrefabManager : Singleton<GraphicPrefabManager>
{
    [System.Serializable]
    public class GraphicPrefabsHolder
    {
        public GameObject PrefabInstance;

        [InspectorReadOnly]
        public Transform Parent;

        [InspectorReadOnly]
        public GameObject Prefab;

        [InspectorReadOnly]
        public Vector3 Position;
    }

    public bool Edit { get; set; }

    public List<GraphicPrefabsHolder> GraphicPrefabInstances = new List<GraphicPrefabsHolder>();
}
