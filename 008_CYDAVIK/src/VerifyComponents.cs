using UnityEngine;

/// <summary>
/// Used for simplifying the creation of non-standard gameobject/prefab types. For example,
/// A ScrollRect gameobject has various sub-components that must be created first. It is useful
/// to have a standard way to create any component.
/// In the ScrollRect example, instead of using this component, a class could be made that implements
/// a static interface where it checks whether a ScrollRect gameobject already exists, and creates
/// the ScrollRect and all of its sub-components if it doesn't.
/// </summary>
[ExecuteInEditMode]
public class VerifyComponents : MonoBehaviour 
{
	/// <summary>
	/// A path to the json file containing a list of required components that should
	/// exist in the gameobject in the case of ScrollRect.
	/// </summary>
	public string m_requiredComponentsJson;

	/// <summary>
	/// The gameobject that contains the various components defined in the componentXML,
	/// or in the case of a ScrollerRect-type of object, this the ScrollRect gameobject.
	/// Specifically, for each component path listed in the component XML, run through
	/// the components hierarchy and add non-existing gameobjects.
	/// </summary>
	public GameObject m_verifyGameobject;
	
	/// <summary>
	/// A generic prefab representing our desired component. For example, the ScrollRect.
	/// </summary>
	protected GameObject m_prefab;
	
	/// <summary>
	/// A generic container that will be inserted via script behind the scenes.
	/// </summary>
	protected GameObject m_targetGameObject;
}
