using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton mapping country codes to flag sprites, with defFlag as the fallback.
/// </summary>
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
				GameObject g = GameObject.Find("FlagResurces");
				if(g != null)
				{
					_p = g.GetComponent<FlagResurces>();
				}
			}

			if(_p == null)
			{
				GameObject g = (GameObject)Resources.Load("FlagResurces");
				_p = ((GameObject)GameObject.Instantiate(g)).GetComponent<FlagResurces>();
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
	/// Returns defFlag's sprite when the code is null or empty, unknown, or its entry has no
	/// sprite; matching is case-sensitive.
	/// </summary>
	public static Sprite CodeToSprite(string codeName)
	{
		// An entry whose countryCode is null makes this lookup throw.
		FlagClass f = instance.flags.Find(i => i.countryCode.Equals(codeName));
		if(f== null)
		{
			f = instance.defFlag;
		}

		if(codeName==null || string.IsNullOrEmpty(codeName))
		{
			f = instance.defFlag;
		}

		if(f.sprite== null)
		{
			f = instance.defFlag;
		}
		return f.sprite;
	}

	[System.Serializable]
	public class FlagClass
	{
		public string name;
		public string countryCode;
		public Sprite sprite;
	}
}
