/*
 * Maps country codes to flag sprites through a persistent singleton that is found by name or
 * spawned from a Resources prefab, falling back to a default flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlagResurces : MonoBehaviour
{
	static FlagResurces _p;

	public FlagClass defFlag = new FlagClass();
	public List<FlagClass> flags = new List<FlagClass>();

	#region Static

	public static FlagResurces instance
	{
		get
		{
			if (_p == null)
			{
				GameObject found = GameObject.Find("FlagResurces");
				if(found != null)
				{
					_p = found.GetComponent<FlagResurces>();
				}
			}

			if(_p == null)
			{
				GameObject prefab = (GameObject)Resources.Load("FlagResurces");
				_p = GameObject.Instantiate(prefab).GetComponent<FlagResurces>();
				_p.name = "FlagResurces";
			}
			return _p;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	#endregion

	/// <summary>
	/// Falls back to defFlag when the code is null or empty, matches no entry, or matches an entry
	/// without a sprite. If defFlag has no sprite either, null is returned.
	/// </summary>
	public static Sprite CodeToSprite(string codeName)
	{
		FlagClass flag = instance.flags.Find(i => i.countryCode.Equals(codeName));
		if(flag== null)
		{
			flag = instance.defFlag;
		}

		if(codeName==null || string.IsNullOrEmpty(codeName))
		{
			flag = instance.defFlag;
		}

		if(flag.sprite== null)
		{
			flag = instance.defFlag;
		}
		return flag.sprite;
	}

	[System.Serializable]
	public class FlagClass
	{
		public string name;
		public string countryCode;
		public Sprite sprite;
	}
}
