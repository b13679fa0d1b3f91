using System;
using UnityEngine;

/// <summary>
/// Enum flag that lets you select binary flags from the editor.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute {

	public int columnCount;
	/// <summary>
	/// The argument is stored as columnCount even though the parameter is named rowCount.
	/// </summary>
	public EnumFlagAttribute (int rowCount) {
		this.columnCount = rowCount;
	}
}
