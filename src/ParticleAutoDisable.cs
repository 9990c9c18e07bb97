/*
 * Deactivates rather than destroys its GameObject once its particle system is no longer alive;
 * without a ParticleSystem it does nothing.
 */
using UnityEngine;

public class ParticleAutoDisable : MonoBehaviour
{

	private ParticleSystem ps;


	void Start ()
	{
		ps = GetComponent<ParticleSystem>();
	}


	void Update ()
	{
		if (ps && !ps.IsAlive())
			gameObject.SetActive(false);
	}
}
