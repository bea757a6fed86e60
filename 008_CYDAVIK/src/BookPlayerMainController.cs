using System;
using UnityEngine;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;

/// <summary>
/// Book player main controller.
/// </summary>
public class BookPlayerMainController : MonoBehaviour
{
	/// <summary>
	/// The books container.
	/// </summary>
	public GameObject m_BooksContainer;

	/// <summary>
	/// Content identifier of the book to open.
	/// </summary>
	public string m_CID;

	void Awake ()
	{
		// Parameters are passed only when the scene loader has them; OnActivityStart reads the CID
		// from SceneLoader when one is present.
		if (SceneLoader.instance != null && SceneLoader.instance.navigateParametersObject != null)
		{
			OnActivityStart (SceneLoader.instance.navigateParametersObject);
		}
		else
		{
			OnActivityStart (null);
		}
	}

	/// <summary>
	/// Reads the content identifier and starts loading the book.
	/// </summary>
	/// <param name="p_navigateParameters">Navigation parameters.</param>
	void OnActivityStart (SerializableObject p_navigateParameters)
	{
		if (SceneLoader.instance != null && SceneLoader.instance.navigateParameters.ContainsKey ("cid"))
		{
			m_CID = SceneLoader.instance.navigateParameters ["cid"];
		}
		else
		{
			// With no cid in the navigation parameters, a fixed default CID is used.
			m_CID = "21645";
		}

		Debug.Log ("OnActivityStart, CID = " + m_CID);
		// BookContentManager must exist before BookPlayer.Create, which uses its instance straight
		// away.
		BookContentManager.Create ();
		LoadBook ();
	}

	/// <summary>
	/// Loads the book.
	/// </summary>
	public void LoadBook ()
	{
		CYDAVIK.BookPlayer.V1.Book.BookPlayer.Create (m_CID, OnLoadSuccess, OnLoadError, OnBookUnload);
	}

	void OnLoadSuccess ()
	{
		Debug.Log ("BookLoaded with success");
	}

	void OnLoadError (Exception e)
	{
		Debug.LogException (e);
		// Hides the spinner that Initialize showed, so a failed load does not leave it on screen.
		CYDAVIK.BookPlayer.V1.Utils.LoadingSpinner.Hide ();
	}

	void OnBookUnload ()
	{
	}
}
