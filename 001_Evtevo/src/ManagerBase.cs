/*
 * Singleton base that collects registered T2 elements in a list shared with subclasses.
 */
using System.Collections.Generic;

public class ManagerBase<T1, T2> : Singleton<T1> where T1 : ManagerBase<T1, T2> {
    protected List<T2> _elements = new List<T2>();

    /// <summary>
    /// Goes through Instance and adds duplicates again.
    /// </summary>
    public static void Register (T2 instance) {
        Instance._elements.Add(instance);
    }
}
