// Replacement for I2 Localization: ResourceManager (assets by Resources path) and TermsPopupAttribute.
using UnityEngine;

namespace I2.Loc
{
	public class ResourceManager
	{
		static ResourceManager mInstance;

		public static ResourceManager pInstance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new ResourceManager();
				}
				return mInstance;
			}
		}

		public T LoadFromResources<T>(string Path) where T : Object
		{
			return Resources.Load<T>(Path);
		}
	}

	/// <summary>
	/// Marks a string field as holding a term; it only changes how the editor shows the field.
	/// </summary>
	public class TermsPopupAttribute : PropertyAttribute
	{
		public string Filter;

		public TermsPopupAttribute()
		{
		}

		public TermsPopupAttribute(string filter)
		{
			Filter = filter;
		}
	}
}
