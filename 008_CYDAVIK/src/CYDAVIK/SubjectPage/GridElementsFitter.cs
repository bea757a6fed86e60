using UnityEngine;

namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// Scene component of the activity grid, referenced by the builder; the grid's layout group
	/// does the fitting.
	/// </summary>
	public class GridElementsFitter : MonoBehaviour
	{
	}
}
