/*
 * Keeps one LayerView per layer id as children of this object and updates them from output
 * commands: added layers are shown, deleted ones destroyed, textures and rects replaced,
 * visibility refreshed. The active layer is only an id stored here. A static instance is set in
 * Awake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The layer views of the open document, as children in drawing order (last on top). It
	/// follows the layer commands: added, deleted, selected and re-textured layers.
	/// </summary>
	public class LayerViewSet : MonoBehaviour, IMonoListener<AddLayerOC>, IMonoListener<DeleteLayerOC>, IMonoListener<SelectLayerOC>,
		IMonoListener<UpdateLayerTextureOC>, IMonoListener<UpdateLayersListOC>
	{
		/// <summary>
		/// Set by Awake; read through instance, which falls back to a scene search.
		/// </summary>
		private static LayerViewSet m_instance;

		[SerializeField] private GameObject m_layerPrefab;

		/// <summary>
		/// Size of the document last passed to ShowLayer; UpdateLayerTextureOC has no size of its
		/// own and uses these, which stay 0 until a layer has been shown.
		/// </summary>
		private int m_documentWidth;
		private int m_documentHeight;

		public static LayerViewSet instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = FindObjectOfType<LayerViewSet>();
				}
				return m_instance;
			}
		}

		public List<LayerView> layers
		{
			// Builds a new list on every read, inactive views included.
			get { return GetAllLayers(); }
		}

		public int activeLayerId { get; set; }

		public GameObject layerPrefab
		{
			get { return m_layerPrefab; }
			set { m_layerPrefab = value; }
		}

		private void Awake()
		{
			m_instance = this;
		}

		private void OnDestroy()
		{
			if (m_instance == this)
			{
				m_instance = null;
			}
		}

		public List<LayerView> GetAllLayers()
		{
			return new List<LayerView>(GetComponentsInChildren<LayerView>(true));
		}

		public LayerView GetLayerViewById(int id)
		{
			// Searches inactive views too; a linear scan where the first match wins if ids repeat,
			// and an unknown id gives null.
			foreach (var view in GetComponentsInChildren<LayerView>(true))
			{
				if (view.id == id)
				{
					return view;
				}
			}
			return null;
		}

		public LayerView GetActiveLayerView()
		{
			return GetLayerViewById(activeLayerId);
		}

		/// <summary>
		/// Makes the active layer's texture transparent.
		/// </summary>
		public void ClearActiveLayerTexture()
		{
			var view = GetActiveLayerView();
			if (view != null && view.texture != null)
			{
				// A new Color array is all transparent black and covers every pixel, as SetPixels
				// needs; Apply uploads the change.
				view.texture.SetPixels(new Color[view.texture.width * view.texture.height]);
				view.texture.Apply();
			}
		}

		/// <summary>
		/// Shows the layer, reusing the view of that id when there is one.
		/// </summary>
		public LayerView ShowLayer(Layer layer, int documentWidth, int documentHeight)
		{
			// The size is stored even when a view is reused, so later texture updates place views
			// against this document.
			m_documentWidth = documentWidth;
			m_documentHeight = documentHeight;
			var view = GetLayerViewById(layer.id);
			if (view == null)
			{
				GameObject go;
				if (m_layerPrefab != null)
				{
					go = Instantiate(m_layerPrefab);
				}
				else
				{
					go = new GameObject("layer", typeof(RectTransform));
				}
				go.transform.SetParent(transform, false);
				// Keeps a LayerView on the prefab, else adds one.
				view = go.GetComponent<LayerView>() ?? go.AddComponent<LayerView>();
			}
			view.SetLayer(layer, documentWidth, documentHeight);
			return view;
		}

		public void Clear()
		{
			foreach (var view in GetAllLayers())
			{
				// Detaching first matters because Destroy takes effect only at the end of the
				// frame; without it the view would still be found as a child until then.
				view.transform.SetParent(null);
				Destroy(view.gameObject);
			}
		}

		public float HandleOC(AddLayerOC command)
		{
			ShowLayer(command.layer, command.documentWidth, command.documentHeight);
			return 0f;
		}

		public float HandleOC(DeleteLayerOC command)
		{
			var view = GetLayerViewById(command.layerId);
			if (view != null)
			{
				// Detached before Destroy for the same reason as in Clear.
				view.transform.SetParent(null);
				Destroy(view.gameObject);
			}
			return 0f;
		}

		public float HandleOC(SelectLayerOC command)
		{
			// Only the id changes; no view is touched.
			activeLayerId = command.layerId;
			return 0f;
		}

		public float HandleOC(UpdateLayerTextureOC command)
		{
			var view = GetLayerViewById(command.layerId);
			if (view != null)
			{
				view.texture = command.texture;
				// Places the view against the size cached by the last ShowLayer.
				view.SetRect(command.rect, command.textureRect, m_documentWidth, m_documentHeight);
			}
			return 0f;
		}

		public float HandleOC(UpdateLayersListOC command)
		{
			// Only the visibility of views that already exist changes; layers without a view are
			// skipped and views missing from the list stay as they are.
			activeLayerId = command.selectedLayerId;
			if (command.layers != null)
			{
				foreach (var layer in command.layers.children.Values)
				{
					var view = GetLayerViewById(layer.id);
					if (view != null)
					{
						view.gameObject.SetActive(!layer.isHided);
					}
				}
			}
			return 0f;
		}
	}
}
