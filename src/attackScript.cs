using UnityEngine;

// On the creature's attack ParticleSystem: every machine its particles touch loses damageValue.
public class attackScript : MonoBehaviour {
	[System.NonSerialized] public int damageValue;

	void OnParticleCollision(GameObject other) {
		other.GetComponent<enemyClass>().life -= damageValue;
	}
}
