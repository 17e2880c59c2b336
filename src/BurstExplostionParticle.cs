/*
 * Spawns count randomly chosen particle prefabs one at a time, each at a random local offset
 * within plus or minus areaSize, waiting a random delayRange time between spawns; each copy lives
 * five seconds.
 */
using UnityEngine;
using System.Collections;

public class BurstExplostionParticle : MonoBehaviour 
{
	public GameObject[] particlesPerfabs;
	public Vector2 delayRange;
	public int count;
	public Vector2 areaSize;


	void Start () 
	{
		StartCoroutine(Process());
	}

	IEnumerator Process()
	{
		for(int i = 0; i < count; i++)
		{
			var g = Instantiate(particlesPerfabs[UnityEngine.Random.Range(0, particlesPerfabs.Length)], transform.TransformPoint((new Vector3(UnityEngine.Random.Range(-areaSize.x, areaSize.x), UnityEngine.Random.Range(-areaSize.y, areaSize.y)))), Quaternion.identity);
			Destroy(g, 5.0f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(delayRange.x, delayRange.y));
		}
		
		// Destroying itself last keeps the coroutine running until every spawn and pause is done.
		Destroy(gameObject);
	}
}
