using System;
using System.Collections.Generic;

using MiniJSON;

/* Converter functions for passing complex types between
 * native and Unity code as JSON strings.
 */
public abstract class VALVATORValueConversion
{
	/// <summary>
	/// Converts a .NET array of strings into a string.
	/// </summary>
	/// <param name="array">Array of the strings.</param>
	public static string serializeStringArray(
        string[] array)
    {
        return Json.Serialize(array);
    }

    /// <summary>
    /// Deserializes a string into a .NET array of string. The function will
    /// return null if the deserialized value is null.
    /// </summary>
    /// <returns>The deserialized array.</returns>
    /// <param name="jsonString">String to be translated.</param>
    public static string[] deserializeAsStringArray(
        string jsonString)
    {
        // The cast throws if the JSON is not an array, and the element cast throws if an item is
        // not a string. JSON nulls become null entries.
        var list = (List<object>)Json.Deserialize(jsonString);

        if (list != null)
        {
            int count = list.Count;
            var array = new string[count];

            for (int i = 0; i < count; ++i)
            {
                array[i] = (string)list[i];
            }

            return array;
        }
        else
        {
            return null;
        }
    }
}
