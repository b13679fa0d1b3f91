using UnityEngine;
using System;
#if NETFX_CORE
#endif

namespace I2.Loc
{
	/// <summary>
	/// Flags used by each language
	/// </summary>
	public enum	eLanguageDataFlags
	{
		DISABLED		= 1,
		KEEP_LOADED		= 2,
		NOT_LOADED		= 4 
	}
}
