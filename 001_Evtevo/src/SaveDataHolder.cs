/*
 * Key-value store for one component's save data, with separate dictionaries for bool, int, float
 * and string values. A Vector3 is stored as three floats under its key plus "_X", "_Y" and "_Z".
 * Serialize writes the four maps to a BinaryWriter, and Deserialize rebuilds them in the same
 * order. Copy gives an independent holder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveDataHolder
{
    private Dictionary<string, bool> _settingsBool = new Dictionary<string, bool>();

    private Dictionary<string, int> _settingsInt = new Dictionary<string, int>();

    private Dictionary<string, float> _settingsFloat = new Dictionary<string, float>();

    private Dictionary<string, string> _settingsString = new Dictionary<string, string>();

    /// <summary>
    /// Each Add overwrites an existing entry of the same type. The same key can live in several
    /// type maps at once.
    /// </summary>
    public void Add(string key, bool value)
    {
        _settingsBool[key] = value;
    }

    public void Add(string key, int value)
    {
        _settingsInt[key] = value;
    }

    public void Add(string key, float value)
    {
        _settingsFloat[key] = value;
    }

    public void Add(string key, string value)
    {
        _settingsString[key] = value;
    }

    /// <summary>
    /// A key "rotation" becomes three float entries: "rotation_X", "rotation_Y" and "rotation_Z".
    /// </summary>
    public void Add(string key, Vector3 vec)
    {
        _settingsFloat[key + "_X"] = vec.x;
        _settingsFloat[key + "_Y"] = vec.y;
        _settingsFloat[key + "_Z"] = vec.z;
    }

    /// <summary>
    /// Getters throw KeyNotFoundException for a missing key; callers can check first with
    /// ContainsKey.
    /// </summary>
    public void Get(string key, out bool value)
    {
        value = _settingsBool[key];
    }

    public void Get(string key, out int value)
    {
        value = _settingsInt[key];
    }

    public void Get(string key, out float value)
    {
        value = _settingsFloat[key];
    }

    public void Get(string key, out string value)
    {
        value = _settingsString[key];
    }

    public bool GetBool(string key)
    {
        return _settingsBool[key];
    }

    public int GetInt(string key)
    {
        return _settingsInt[key];
    }

    public float GetFloat(string key)
    {
        return _settingsFloat[key];
    }

    public string GetString(string key)
    {
        return _settingsString[key];
    }

    public Vector3 GetVector3(string key)
    {
        return new Vector3(_settingsFloat[key + "_X"], _settingsFloat[key + "_Y"], _settingsFloat[key + "_Z"]);
    }

    /// <summary>
    /// Copies every entry into fresh dictionaries, so changes to the copy leave this holder
    /// untouched. The values are bools, numbers and strings, so nothing further needs copying.
    /// </summary>
    public SaveDataHolder Copy()
    {
        SaveDataHolder saveDataHolder = new SaveDataHolder();
        foreach (string key in _settingsBool.Keys)
        {
            saveDataHolder._settingsBool.Add(key, _settingsBool[key]);
        }
        foreach (string key in _settingsInt.Keys)
        {
            saveDataHolder._settingsInt.Add(key, _settingsInt[key]);
        }
        foreach (string key in _settingsFloat.Keys)
        {
            saveDataHolder._settingsFloat.Add(key, _settingsFloat[key]);
        }
        foreach (string key in _settingsString.Keys)
        {
            saveDataHolder._settingsString.Add(key, _settingsString[key]);
        }
        return saveDataHolder;
    }

    public bool ContainsKey(string key)
    {
        // True if the key exists in any type map, or as the "_X" part of a Vector3.
        return _settingsBool.ContainsKey(key) || _settingsInt.ContainsKey(key) || _settingsFloat.ContainsKey(key) || _settingsString.ContainsKey(key) || _settingsFloat.ContainsKey(key + "_X");
    }

    /// <summary>
    /// Writes the maps in the order bool, float, int, string, each as an Int32 count followed by
    /// key and value pairs. A holder with only "destroyed" = true gives count 1, the key string,
    /// the bool, then three zero counts.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        writer.Write(_settingsBool.Count);
        foreach (string key in _settingsBool.Keys)
        {
            writer.Write(key);
            writer.Write(_settingsBool[key]);
        }
        writer.Write(_settingsFloat.Count);
        foreach (string key in _settingsFloat.Keys)
        {
            writer.Write(key);
            writer.Write(_settingsFloat[key]);
        }
        writer.Write(_settingsInt.Count);
        foreach (string key in _settingsInt.Keys)
        {
            writer.Write(key);
            writer.Write(_settingsInt[key]);
        }
        writer.Write(_settingsString.Count);
        foreach (string key in _settingsString.Keys)
        {
            writer.Write(key);
            writer.Write(_settingsString[key]);
        }
    }

    /// <summary>
    /// Must read in exactly the order Serialize writes: bool, float, int, string. Vector3 parts
    /// come back as plain float entries, which GetVector3 reassembles.
    /// </summary>
    public static SaveDataHolder Deserialize(BinaryReader reader)
    {
        SaveDataHolder saveDataHolder = new SaveDataHolder();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString();
            bool value = reader.ReadBoolean();
            saveDataHolder.Add(key, value);
        }
        count = reader.ReadInt32();
        for (int j = 0; j < count; j++)
        {
            string key = reader.ReadString();
            float value = reader.ReadSingle();
            saveDataHolder.Add(key, value);
        }
        count = reader.ReadInt32();
        for (int k = 0; k < count; k++)
        {
            string key = reader.ReadString();
            int value = reader.ReadInt32();
            saveDataHolder.Add(key, value);
        }
        count = reader.ReadInt32();
        for (int l = 0; l < count; l++)
        {
            string key = reader.ReadString();
            string value = reader.ReadString();
            saveDataHolder.Add(key, value);
        }
        return saveDataHolder;
    }
}
