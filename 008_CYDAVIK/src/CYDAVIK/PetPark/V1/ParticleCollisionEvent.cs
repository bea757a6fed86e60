/*
 * Callback carrying the GameObject of the particle system involved in a collision.
 */
namespace CYDAVIK.PetPark.V1
{
	using UnityEngine;

	public delegate void ParticleCollisionEvent(GameObject particleSystem);
}
