/*
 * Wraps single values and lists read from JSON config nodes in small holders that remember whether
 * the read succeeded, so callers can lay remote config over local defaults. Subclasses call the
 * protected ReadValue and ReadValues helpers in their constructors. Each helper always replaces
 * the target holder with a fresh one, and sets initialised only when the entry is found and
 * parses. Later a caller passes its own default by ref to GetValue or GetValues. That default is
 * overwritten only when the holder is initialised and Main.CDNManager.m_OnlyUseLocalConfigurations
 * is false.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;
using System.Globalization;

using I2.Loc.SimpleJSON;

public class cCDNDataConverter
{
    /// <summary>
    /// Shared by every holder: true only when a ReadValue or ReadValues call found and parsed the
    /// entry. The parameterless constructors leave it false.
    /// </summary>
    [System.Serializable]
    public class baseValue
    {
        public bool initialised;
    }
    [System.Serializable]
    public class stringValue : baseValue
    {
        public string value;
        public stringValue()
        {
            value = string.Empty;
        }
        public stringValue(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Leaves refValue as the caller set it unless the holder was read and remote values are
        /// allowed. So a call with a local default of "x" still yields "x" when the entry was
        /// missing.
        /// </summary>
        public void GetValue(ref string refValue)
        {
            if (initialised &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                refValue = value;
            }
        }
    }
    [System.Serializable]
    public class intValue : baseValue
    {
        public int value;
        public intValue()
        {
            value = 0;
        }
        public intValue(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// Same rule as the string holder: with refValue preset to 10 and a stored 25, the result
        /// is 25 when the holder is initialised and remote values are allowed, and 10 otherwise.
        /// </summary>
        public void GetValue(ref int refValue)
        {
            if (initialised &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                refValue = value;
            }
        }
    }
    [System.Serializable]
    public class floatValue : baseValue
    {
        public float value;
        public floatValue()
        {
            value = 0f;
        }
        public floatValue(float value)
        {
            this.value = value;
        }

        public void GetValue(ref float refValue)
        {
            if (initialised &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                refValue = value;
            }
        }
    }
    [System.Serializable]
    public class boolValue : baseValue
    {
        public bool value;
        public boolValue()
        {
            value = false;
        }
        public boolValue(bool value)
        {
            this.value = value;
        }

        public void GetValue(ref bool refValue)
        {
            if (initialised &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                refValue = value;
            }
        }
    }
    [System.Serializable]
    public class enumValue : baseValue
    {
        public string value;
        public enumValue()
        {
            value = string.Empty;
        }
        public enumValue(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// Looks up the stored text among T's enum member names, ignoring case, and assigns the
        /// first match, so "fast" would pick a member named Fast. No match, a non-enum T, an unread
        /// holder or the local-only flag all leave refValue unchanged.
        /// </summary>
        public void GetValue<T>(ref T refValue)
            where T : struct, IConvertible
        {
            Type enumType = typeof(T);
            if (initialised &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations &&
                enumType.IsEnum)
            {
                T[] enums = (T[])Enum.GetValues(enumType);
                for (int i = 0; i < enums.Length; ++i)
                {
                    T eValue = enums[i];
                    if (String.Equals(value, eValue.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        refValue = eValue;
                        break;
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class intList : baseValue
    {
        public List<int> values;
        public intList()
        {
            values = null;
        }
        public intList(List<int> values)
        {
            this.values = values;
        }

        /// <summary>
        /// Hands back the stored list object itself, not a copy, so changes the caller makes
        /// through refValues also change this holder's values. A null stored list leaves refValues
        /// unchanged.
        /// </summary>
        public void GetValues(ref List<int> refValues)
        {
            if (initialised &&
                (values != null) &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                refValues = values;
            }
        }
        /// <summary>
        /// The result always has values.Count elements, all copied from the stored list. With 5
        /// values and a 3-long refValues, the result is 5 long and holds all 5 values.
        /// </summary>
        public void GetValues(ref int[] refValues)
        {
            if (initialised &&
                (values != null) &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                // refValues is replaced by a new array holding every stored value.
                int[] currValues = new int[values.Count];
                for (int i = 0; i < values.Count; ++i)
                {
                    currValues[i] = values[i];
                }
                refValues = currValues;
            }
        }
    }
    [System.Serializable]
    public class floatList : baseValue
    {
        public List<float> values;
        public floatList()
        {
            values = null;
        }
        public floatList(List<float> values)
        {
            this.values = values;
        }

        public void GetValues(ref List<float> refValues)
        {
            if (initialised &&
                (values != null) &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                refValues = values;
            }
        }
        /// <summary>
        /// Builds a fresh array sized to the stored list, so the length of the caller's array never
        /// matters and later edits to the result do not reach the stored list.
        /// </summary>
        public void GetValues(ref float[] refValues)
        {
            if (initialised &&
                (values != null) &&
                !Main.CDNManager.m_OnlyUseLocalConfigurations)
            {
                float[] currValues = new float[values.Count];
                for (int i = 0; i < values.Count; ++i)
                {
                    currValues[i] = values[i];
                }
                refValues = currValues;
            }
        }
    }

    /// <summary>
    /// Stores the node's text as it is. The holder is initialised whenever the lookup yields a
    /// node, because there is no parsing step that could fail.
    /// </summary>
    protected void ReadValue(ref stringValue saveData, JSONNode jSON, string entry)
    {
        // Resetting first means a missing entry leaves a new, uninitialised holder rather than
        // whatever saveData held before.
        saveData = new stringValue();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            saveData = new stringValue(node.Value);
            saveData.initialised = true;
        }
    }

    protected void ReadValue(ref intValue saveData, JSONNode jSON, string entry)
    {
        saveData = new intValue();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            int value = 0;
            try
            {
                // int.Parse uses the current culture and rejects fractions, so "12" gives 12.
                // "12.5", or a value past int.MaxValue, is logged instead, and the holder stays
                // uninitialised at 0.
                value = int.Parse(node.Value);
                saveData = new intValue(value);
                saveData.initialised = true;
            }
            catch (FormatException)
            {
                Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
            }
            catch (OverflowException)
            {
                Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
            }
        }
    }

    protected void ReadValue(ref floatValue saveData, JSONNode jSON, string entry)
    {
        saveData = new floatValue();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            float value = 0;
            try
            {
                // The invariant culture makes "1.5" parse as 1.5 on every device locale, including
                // locales whose own culture expects a comma.
                value = float.Parse(node.Value, CultureInfo.InvariantCulture);
                saveData = new floatValue(value);
                saveData.initialised = true;
            }
            catch (FormatException)
            {
                Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
            }
            catch (OverflowException)
            {
                Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
            }
        }
    }

    protected void ReadValue(ref boolValue saveData, JSONNode jSON, string entry)
    {
        saveData = new boolValue();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            bool value = false;
            try
            {
                // bool.Parse accepts "true" or "False" in any letter case. Anything else, such as
                // "1", is logged and leaves the holder uninitialised.
                value = bool.Parse(node.Value);
                saveData = new boolValue(value);
                saveData.initialised = true;
            }
            catch (FormatException)
            {
                Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
            }
            catch (OverflowException)
            {
                Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
            }
        }
    }
    protected void ReadValue(ref enumValue saveData, JSONNode jSON, string entry)
    {
        saveData = new enumValue();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            // Enum text is kept unparsed here and matched against member names only later in
            // enumValue.GetValue, which knows the target enum type.
            saveData = new enumValue(node.Value);
            saveData.initialised = true;
        }
    }

    /// <summary>
    /// Collects each array element that parses as an int; elements that fail are logged and
    /// skipped, so ["1","x","3"] yields [1,3] and the holder is still initialised. When AsArray
    /// gives null, the holder stays uninitialised with a null list.
    /// </summary>
    protected void ReadValues(ref intList saveData, JSONNode jSON, string entry)
    {
        saveData = new intList();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            JSONArray array = node.AsArray;
            if (array != null)
            {
                List<int> values = new List<int>();
                for (int i = 0; i < array.Count; ++i)
                {
                    try
                    {
                        int value = int.Parse(array[i].Value);
                        values.Add(value);
                    }
                    catch (FormatException)
                    {
                        Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
                    }
                    catch (OverflowException)
                    {
                        Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
                    }
                }
                // An empty JSON array still produces an initialised holder with an empty list,
                // which GetValues then hands out.
                saveData = new intList(values);
                saveData.initialised = true;
            }
        }
    }

    protected void ReadValues(ref floatList saveData, JSONNode jSON, string entry)
    {
        saveData = new floatList();
        JSONNode node = jSON[entry];
        if (node != null)
        {
            JSONArray array = node.AsArray;
            if (array != null)
            {
                List<float> values = new List<float>();
                for (int i = 0; i < array.Count; ++i)
                {
                    try
                    {
                        // Same element-by-element rule as the int list, with invariant-culture
                        // parsing so that "0.25" reads as 0.25 on any locale.
                        float value = float.Parse(array[i].Value, CultureInfo.InvariantCulture);
                        values.Add(value);
                    }
                    catch (FormatException)
                    {
                        Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
                    }
                    catch (OverflowException)
                    {
                        Debug.LogError("Unable to read -" + entry + "- from jSON save data file, value read: " + node.Value);
                    }
                }
                saveData = new floatList(values);
                saveData.initialised = true;
            }
        }
    }

    /// <summary>
    /// Returns the entry as a JSONArray for callers that walk raw arrays themselves, or null when
    /// the lookup gives no node.
    /// </summary>
    protected JSONArray GetArray(JSONNode jSON, string entry)
    {
        JSONNode node = jSON[entry];
        if (node != null)
        {
            return node.AsArray;
        }
        return null;
    }
}
