/*
 * Spawns a random number of parts from the prefab list as children, launches each upward with
 * random physics settings, and destroys itself, parts included, after 10 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class DinamicParticle : MonoBehaviour 
{
	public List<GameObject> perfabParts;
	public int minEmit = 5;
	public int maxEmit = 5;

	// Use this for initialization
	void Start () 
	{
		int partCount = Random.Range(minEmit, maxEmit);
		if(perfabParts.Count>0)
		{
			for (int i = 0; i < partCount; i++) {
				// Mathf.Repeat cycles the list: with two prefabs, i = 0, 1, 2 picks 0, 1, 0. Each
				// prefab must carry a PointPhysics.
				GameObject part = Instantiate (perfabParts[(int)Mathf.Repeat(i,perfabParts.Count)], transform.position, Quaternion.identity);
				part.transform.parent = transform;
				PointPhysics physics = part.GetComponent<PointPhysics>();
				physics.AddForce(Vector3.up * Random.Range(20f,35f) + Vector3.right * Random.Range(-9f,9f));
				physics.gravityEffect = Random.Range(1f,2f);
				physics.bounce = Random.Range(0.1f,0.5f);
				physics.fractionI = Random.Range(0.1f,0.4f);
			}
		}
		
		Destroy(gameObject, 10);
	}
}
