/*
 * Empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace CYDAVIK.Sprites
{
	public class SpritesManagerCreator : MonoBehaviour
	{
	}
}
