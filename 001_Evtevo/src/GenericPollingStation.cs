/*
 * Keeps one cached value for each member of three enum types, with bool, float and Vector3 values,
 * and serves them through Get and Set overloads chosen by the key's type. Init must run first: it
 * builds the three dictionaries with the given comparers and creates an entry for every enum
 * member up front. A value is either pushed with Set or pulled from a function registered with
 * SetDataUpdateFunction. On Get, that function runs only if the entry was not written in the
 * current frame, or on every Get when the entry is marked Direct.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GenericPollingStation<TBoolEnum, TFloatEnum, TVector3Enum>
    where TBoolEnum : struct
    where TFloatEnum : struct
    where TVector3Enum : struct
{
    private Dictionary<TBoolEnum, Checkable<bool>> _dataBool;
    private Dictionary<TFloatEnum, Checkable<float>> _dataFloat;
    private Dictionary<TVector3Enum, Checkable<Vector3>> _dataVector3;


    /// <summary>
    /// Each enum must have distinct member values, since Add throws on a key already present;
    /// calling Init again starts from empty dictionaries, dropping stored values and registered
    /// functions.
    /// </summary>
    public void Init(IEqualityComparer<TBoolEnum> comparerBool, IEqualityComparer<TFloatEnum> comparerFloat, IEqualityComparer<TVector3Enum> comparerVector3)
    {
        _dataBool = new Dictionary<TBoolEnum, Checkable<bool>>(comparerBool);
        _dataFloat = new Dictionary<TFloatEnum, Checkable<float>>(comparerFloat);
        _dataVector3 = new Dictionary<TVector3Enum, Checkable<Vector3>>(comparerVector3);

        foreach (var i in Enum.GetValues(typeof (TBoolEnum)))
        {
            _dataBool.Add((TBoolEnum) i, new Checkable<bool>());
        }
        foreach (var i in Enum.GetValues(typeof(TFloatEnum)))
        {
            _dataFloat.Add((TFloatEnum)i, new Checkable<float>());
        }
        foreach (var i in Enum.GetValues(typeof(TVector3Enum)))
        {
            _dataVector3.Add((TVector3Enum)i, new Checkable<Vector3>());
        }
    }



    public void Set(TBoolEnum key, bool data, MonoBehaviour script)
    {
        // Before Init the dictionary is null and this throws. Writing stamps the current frame, so
        // a non-Direct update function for this key is skipped by Get for the rest of the frame.
        _dataBool[key].Value = data;
    }

    public void Set(TFloatEnum key, float data, MonoBehaviour script)
    {
        _dataFloat[key].Value = data;
    }

    public void Set(TVector3Enum key, Vector3 data, MonoBehaviour script)
    {
        _dataVector3[key].Value = data;
    }



    public float Get(TFloatEnum key, MonoBehaviour script = null)
    {
        return GetCheckableValueFloat(_dataFloat[key]);
    }

    public bool Get(TBoolEnum key, MonoBehaviour script = null)
    {
        return GetCheckableValueBool(_dataBool[key]);
    }

    public Vector3 Get(TVector3Enum key, MonoBehaviour script = null)
    {
        return GetCheckableValueVector3(_dataVector3[key]);
    }



    /// <summary>
    /// Replaces any earlier function for the key; passing null makes the entry a plain stored value
    /// again. With direct true the function runs on every Get instead of once per frame.
    /// </summary>
    public void SetDataUpdateFunction(TFloatEnum key, Func<float> updateMethod, bool direct = false)
    {
        _dataFloat[key].UpdateFunction = updateMethod;
        _dataFloat[key].Direct = direct;
    }
    public void SetDataUpdateFunction(TBoolEnum key, Func<bool> updateMethod, bool direct = false)
    {
        _dataBool[key].UpdateFunction = updateMethod;
        _dataBool[key].Direct = direct;
    }
    public void SetDataUpdateFunction(TVector3Enum key, Func<Vector3> updateMethod, bool direct = false)
    {
        _dataVector3[key].UpdateFunction = updateMethod;
        _dataVector3[key].Direct = direct;
    }



    public void InpsectorDraw(string name, Action additionalDraw = null)
    {
    }


    #region Helper

    /// <summary>
    /// Example: a non-Direct entry read three times in frame 100 calls UpdateFunction on the first
    /// read, since its stamp is from an older frame; that write stamps 100, so the next two reads
    /// return the cached result.
    /// </summary>
    private static float GetCheckableValueFloat(Checkable<float> checkable)
    {
        if (checkable.UpdateFunction != null)
        {
            if (checkable.Direct || checkable.NeedsUpdate())
            {
                checkable.Value = checkable.UpdateFunction();
            }
        }
        return checkable;
    }

    private static bool GetCheckableValueBool(Checkable<bool> checkable)
    {
        if (checkable.UpdateFunction != null)
        {
            if (checkable.Direct || checkable.NeedsUpdate())
            {
                checkable.Value = checkable.UpdateFunction();
            }
        }
        return checkable;
    }

    private static Vector3 GetCheckableValueVector3(Checkable<Vector3> checkable)
    {
        if (checkable.UpdateFunction != null)
        {
            if (checkable.Direct || checkable.NeedsUpdate())
            {
                checkable.Value = checkable.UpdateFunction();
            }
        }
        return checkable;
    }

    #endregion

    #region Helper Class

    /// <summary>
    /// One entry: its last value, the frame in which it was written, and an optional function that
    /// produces fresh values.
    /// </summary>
    private class Checkable<T>
    {
        public List<MonoBehaviour> Getter;
        public List<MonoBehaviour> Setter;
        /// <summary>
        /// Contains the update Method to the DataPoint
        /// </summary>
        public Func<T> UpdateFunction;

        private int _lastCheckedFrame;
        private T _value;


        /// <summary>
        /// should be the last updated value
        /// </summary>
        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _lastCheckedFrame = Time.frameCount;
            }
        }

        public bool Direct { get; set; }


        /// <summary>
        /// Tests if the getdata needs to be updated
        /// </summary>
        /// <returns>Update needed Boolean</returns>
        public bool NeedsUpdate()
        {
            return _lastCheckedFrame != Time.frameCount;
        }


        public void AddGetter(MonoBehaviour mb)
        {
            Getter.Remove(mb);
            Getter.Insert(0, mb);
        }

        public void AddSetter(MonoBehaviour mb)
        {
            Setter.Remove(mb);
            Setter.Insert(0, mb);
        }

        /// <summary>
        /// Lets an entry be returned wherever a T is expected; it reads the stored field and never
        /// calls the update function.
        /// </summary>
        public static implicit operator T(Checkable<T> d)
        {
            return d._value;
        }
    }

    #endregion
}

/// <summary>
/// Equality and hash are both the key's integer value, so two keys match exactly when their numbers
/// do; the unbox to int requires the enum's underlying type to be int.
/// </summary>
internal class MyEnumComparer<T> : IEqualityComparer<T> where T : struct
{
    public static readonly MyEnumComparer<T> Instance = new MyEnumComparer<T>();

    public bool Equals(T x, T y)
    {
        return (int) (ValueType) x == (int) (ValueType) y;
    }

    public int GetHashCode(T obj)
    {
        return (int) (ValueType) obj;
    }
}
