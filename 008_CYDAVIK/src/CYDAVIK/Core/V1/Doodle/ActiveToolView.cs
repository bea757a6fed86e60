/*
 * Moves an on-screen tool image with the pointer, and swaps, mirrors and tints that image in
 * response to tool, hand and color commands. Pointer down places the view and opens a stroke, drag
 * makes it follow only while that stroke is open, and pointer up closes it; each of these is
 * ignored while isBlocked is set. SelectToolContainerOC chooses which prefab list SelectToolOC
 * later indexes, so the container should be chosen first, otherwise the default prefab is used.
 * The hand flag, color and hot spot are kept between tools, so a newly built tool inherits the
 * current mirroring and tint.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class ActiveToolView : MonoBehaviour, IMonoListener<SwapHandOC>, IMonoListener<SelectToolContainerOC>, IMonoListener<SelectToolOC>, IMonoListener<SelectColorOC>
	{
		/// <summary>
		/// Indexed by the container id from SelectToolContainerOC; an id outside this list clears
		/// the current container.
		/// </summary>
		[SerializeField] private List<ActiveToolPrefabsContainer> m_toolPrefabContainers;
		[SerializeField] private bool m_needHideWhenFingerUp;
		[SerializeField] private GameObject m_defaultToolPrefab;
		/// <summary>
		/// When true the view's origin sits on the pointer; when false the view is shifted so that
		/// its hot spot sits there instead.
		/// </summary>
		[SerializeField] bool m_isTapCenter = true;

		/// <summary>
		/// Set in Awake and cleared in OnDestroy; a later instance's Awake replaces an earlier one.
		/// </summary>
		public static ActiveToolView instance { get; private set; }
		public bool isBlocked { get; set; }
		public bool isTapCenter { get { return m_isTapCenter; } set { m_isTapCenter = value; } }

		/// <summary>
		/// Falls back to this object's own transform while no tool has set a hot spot, which makes
		/// the shift in StartDraw and DrawWhenDrag zero.
		/// </summary>
		public Transform hotSpot
		{
			get
			{
				if (m_hotSpot == null)
				{
					return gameObject.transform;
				}

				return m_hotSpot;
			}
		}

		protected Vector3 m_startPosition;
		protected Vector3 m_currentPosition;
		private Transform m_myTransform;
		private bool m_pointerDown;
		private bool m_isLeftHand;
		private GameObject m_changeableToolObject;
		private ActiveToolPrefabsContainer m_currentToolsContainer;
		private Material m_toolMaterial;
		private Color m_toolColor;
		private Transform m_hotSpot;
		public Camera m_mainCamera;

		private void Awake()
		{
			instance = this;

		}

		private void OnDestroy()
		{
			m_toolPrefabContainers = null;
			m_defaultToolPrefab = null;
			m_myTransform = null;
			m_changeableToolObject = null;
			m_currentToolsContainer = null;
			m_toolMaterial = null;
			m_hotSpot = null;
			instance = null;
		}

		public void SetActiveHideWhenFingerUp(bool state)
		{
			m_needHideWhenFingerUp = state;
		}

		public void SetCamera(Camera mainCamera)
		{
			m_mainCamera = mainCamera;
		}

		protected virtual void StartDraw(PointerEventData data)
		{

			Vector3 worldMousePosition = Vector3.zero;
			// Without a camera, the screen pixel position is used directly as the world position.
			if(m_mainCamera != null)
			{
				Vector3 screenPosition = new Vector3(data.position.x, data.position.y);
				worldMousePosition = m_mainCamera.ScreenToWorldPoint(screenPosition);
			}
			else
			{
				worldMousePosition = data.position;
			}
			
			if (m_isTapCenter == true)
			{
				m_myTransform = gameObject.transform;
				m_myTransform.position = worldMousePosition;
				m_startPosition = m_myTransform.position;
			}
			else
			{
				m_myTransform = gameObject.transform;
				m_myTransform.position = worldMousePosition;
				// The hot spot is this object or one of its descendants, so shifting by pointer
				// minus hot spot lands the hot spot on the pointer. For example, pointer (5,5) and
				// hot spot (7,4) give an offset of (-2,1); the view moves to (3,6) and the hot
				// spot to (5,5).
				Vector3 offset = m_myTransform.position - hotSpot.position;
				m_myTransform.position += offset;
				m_startPosition = m_myTransform.position;
			}

			m_pointerDown = true;

			// Shows a tool that the previous EndDraw hid, when hide-on-finger-up is enabled.
			if (m_needHideWhenFingerUp == true && m_changeableToolObject != null)
			{
				m_changeableToolObject.SetActive(true);
			}
		}

		protected virtual void DrawWhenDrag(PointerEventData data)
		{
			// Drag events without an accepted pointer down are ignored, which also keeps
			// m_myTransform from being used before StartDraw assigns it.
			if (m_pointerDown == false)
			{
				return;
			}
			Vector3 worldMousePosition = Vector3.zero;
			if(m_mainCamera != null)
			{
				Vector3 screenPosition = new Vector3(data.position.x, data.position.y);
				worldMousePosition = m_mainCamera.ScreenToWorldPoint(screenPosition);
			}
			else
			{
				worldMousePosition = data.position;
			}

			if (m_isTapCenter == true)
			{
				m_myTransform.position = worldMousePosition;
			}
			else
			{
				m_myTransform.position = worldMousePosition;
				Vector3 offset = m_myTransform.position - hotSpot.position;
				m_myTransform.position += offset;
			}
		}

		protected virtual void EndDraw(PointerEventData data)
		{
			// Hides the tool between strokes; StartDraw shows it again.
			if (m_needHideWhenFingerUp == true && m_changeableToolObject)
			{
				m_changeableToolObject.SetActive(false);
			}

			m_pointerDown = false;
		}

		public virtual void OnPointerDown(PointerEventData data)
		{
			if (isBlocked == true)
			{
				return;
			}

			StartDraw(data);
		}

		public virtual void OnDrag(PointerEventData data)
		{
			if (isBlocked == true)
			{
				return;
			}

			DrawWhenDrag(data);
		}

		public virtual void OnPointerUp(PointerEventData data)
		{
			if (isBlocked == true)
			{
				return;
			}

			EndDraw(data);
		}

		public virtual float HandleOC(SelectToolContainerOC command)
		{
			// Any id outside the list, including a negative one, clears the container, so
			// SelectToolOC falls back to the default prefab.
			if (command.selectedToolContainer.id >= 0 && command.selectedToolContainer.id < m_toolPrefabContainers.Count)
			{
				m_currentToolsContainer = m_toolPrefabContainers[command.selectedToolContainer.id];
			}
			else
			{
				m_currentToolsContainer = null;
			}

			return 0.0f;
		}

		public virtual float HandleOC(SwapHandOC command)
		{
			m_isLeftHand = command.isLeftHand;
			if (m_changeableToolObject != null)
			{
				// An x scale of -1 mirrors the tool horizontally for the left hand.
				m_changeableToolObject.transform.localScale = new Vector3(m_isLeftHand ? -1 : 1, 1, 1);
			}

			return 0.0f;
		}

		public virtual float HandleOC(SelectColorOC command)
		{
			// The color is stored even when there is no material, so the next tool built by
			// SelectToolOC picks it up.
			m_toolColor = command.newColor;
			if (m_toolMaterial != null)
			{
				m_toolMaterial.SetColor("_Color", command.newColor);
			}
			
			return 0.0f;
		}

		public virtual float HandleOC(SelectToolOC command)
		{
			// Keeps the old tool's visibility, so a tool hidden between strokes stays hidden after
			// a swap.
			bool isActive = true;
			if (m_changeableToolObject != null)
			{
				isActive = m_changeableToolObject.activeSelf;
				Destroy(m_changeableToolObject);
				m_changeableToolObject = null;
			}

			GameObject toolPrefab;
			if (m_currentToolsContainer == null)
			{
				toolPrefab = m_defaultToolPrefab;
			}
			else if (command.activeTool.id >= 0 && command.activeTool.id < m_currentToolsContainer.m_activeToolPrefabContainer.Count)
			{
				toolPrefab = m_currentToolsContainer.m_activeToolPrefabContainer[command.activeTool.id];
			}
			else
			{
				toolPrefab = m_defaultToolPrefab;
			}

			// With no prefab, the handler returns with no tool object, because the previous one
			// has already been destroyed.
			if (toolPrefab == null)
			{
				return 0.0f;
			}

			m_changeableToolObject = GameObject.Instantiate(toolPrefab);
			m_changeableToolObject.transform.SetParent(gameObject.transform);
			m_changeableToolObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_changeableToolObject.transform.localScale = new Vector3(m_isLeftHand ? -1 : 1, 1, 1);

			Image viewConnectedImage = m_changeableToolObject.GetComponentInChildren<Image>();
			if (viewConnectedImage != null)
			{
				Material tempMaterial = viewConnectedImage.material;
                tempMaterial.shader = Shader.Find(tempMaterial.shader.name);
                // Copying the material keeps tint changes on this tool instead of on the material
                // shared with other images.
                m_toolMaterial = new Material(viewConnectedImage.material);
				viewConnectedImage.material = m_toolMaterial;
				if (m_toolMaterial != null)
				{
					m_toolMaterial.SetColor("_Color", m_toolColor);
				}
			}

			// A child named HotSpot marks the drawing point; without one, the tool's own origin is
			// used, which sits at local zero.
			Transform hotSpotOnObject = m_changeableToolObject.transform.Find("HotSpot");
			if (hotSpotOnObject == null)
			{
				m_hotSpot = m_changeableToolObject.transform;
			}
			else
			{
				m_hotSpot = hotSpotOnObject;
			}

			if (isActive == false)
			{
				m_changeableToolObject.SetActive(false);
			}

			return 0.0f;
		}
	}

	[System.Serializable]
	public class ActiveToolPrefabsContainer
	{
		/// <summary>
		/// Prefabs indexed by the tool id from SelectToolOC.
		/// </summary>
		public List<GameObject> m_activeToolPrefabContainer;
	}
}
