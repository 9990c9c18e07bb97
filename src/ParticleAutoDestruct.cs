/*
 * Destroys its GameObject once its particle system is no longer alive; without a ParticleSystem it
 * does nothing.
 */
using UnityEngine;

public class ParticleAutoDestruct : MonoBehaviour
{

	private ParticleSystem ps;


	void Start ()
	{
		ps = GetComponent<ParticleSystem>();
	}


	void Update ()
	{
		if (ps && !ps.IsAlive())
			Destroy(this.gameObject);
	}
}
