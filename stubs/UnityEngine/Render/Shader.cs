// Stand-in for the Unity engine: Shader, a named asset, and the property-name-to-id table
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		/// <summary>The same name always gives the same id for the life of the process.</summary>
		public static int PropertyToID(string name)
		{
			lock (s_Ids)
			{
				int id;
				if (!s_Ids.TryGetValue(name, out id))
				{
					id = s_Ids.Count + 1;
					s_Ids.Add(name, id);
				}
				return id;
			}
		}
	}
}
