using UnityEngine;

public class DynamicObject : MonoBehaviour 
{
	public GameObject particlePerfab;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Spawns debris that is destroyed after 6 s, then removes this object.
	/// </summary>
	void OnHit(Vector3 velocity)
	{
		if(particlePerfab!=null && particlePerfab)
		{
		GameObject debris = Instantiate(particlePerfab, transform.position, transform.rotation);
		Destroy(debris,6);
		}
		
		Destroy(gameObject);
	}
}
