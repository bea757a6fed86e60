/*
 * Builds the scene views of a drawing document when a StartActivityOC arrives. Each layer is shown
 * through the scene's LayerViewSet, made under this object when none exists, and each label
 * becomes a Text under the label parent. Labels from the previous document are destroyed first.
 * Difficulty commands go to an empty virtual hook for subclasses. A static instance is set in
 * Awake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Builds the views of a drawing document when the activity starts: a layer view for every
	/// layer (in the scene's LayerViewSet, made under this object when there is none) and a text
	/// for every label.
	/// </summary>
	public class DrawingViewBuilder : ViewBuilder, IMonoListener<StartActivityOC>, IMonoListener<SetLevelDifficultyOC>
	{
		/// <summary>
		/// Set by Awake; read through instance.
		/// </summary>
		private static DrawingViewBuilder m_instance;

		[SerializeField] protected GameObject m_layerPrefab;
		[SerializeField] protected GameObject m_labelParent;
		[SerializeField] protected GameObject m_defaulLabelPrefab;

		protected List<Text> m_labels = new List<Text>();

		/// <summary>
		/// Falls back to a scene search when Awake has not run yet or the instance was destroyed.
		/// </summary>
		public static DrawingViewBuilder instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = FindObjectOfType<DrawingViewBuilder>();
				}
				return m_instance;
			}
		}

		private void Awake()
		{
			m_instance = this;
		}

		protected virtual void OnDestroy()
		{
			// Clears only when this object is the registered instance, so destroying a second
			// builder leaves the first in place.
			if (m_instance == this)
			{
				m_instance = null;
			}
		}

		public virtual float HandleOC(StartActivityOC command)
		{
			BuildNewDocument(command.document);
			return 0f;
		}

		public virtual float HandleOC(SetLevelDifficultyOC command)
		{
			OnLevelDifficultyChanged(command.levelDifficulty);
			return 0f;
		}

		public virtual void OnLevelDifficultyChanged(int levelDifficulty)
		{
		}

		public virtual void BuildNewDocument(Document docBase)
		{
			// Documents of any other type are ignored and nothing is built.
			var doc = docBase as DrawingDocument;
			if (doc == null)
			{
				return;
			}
			// Reuses any LayerViewSet in the scene; the one made here is a RectTransform child so
			// its layer views are laid out in this object's UI space.
			var layerViewSet = FindObjectOfType<LayerViewSet>();
			if (layerViewSet == null)
			{
				var go = new GameObject("LayerViewSet", typeof(RectTransform));
				go.transform.SetParent(transform, false);
				layerViewSet = go.AddComponent<LayerViewSet>();
			}
			// A prefab already set on the LayerViewSet wins over this builder's.
			if (layerViewSet.layerPrefab == null)
			{
				layerViewSet.layerPrefab = m_layerPrefab;
			}
			// ShowLayer reuses a view when its id already exists, so rebuilding updates those
			// views in place.
			foreach (var layer in doc.layers.children.Values)
			{
				layerViewSet.ShowLayer(layer, doc.width, doc.height);
			}
			layerViewSet.activeLayerId = doc.selectedLayerId;
			// Old labels are destroyed before new ones are built; entries already destroyed
			// elsewhere are skipped.
			foreach (var label in m_labels)
			{
				if (label != null)
				{
					Destroy(label.gameObject);
				}
			}
			m_labels.Clear();
			// Without labels, a label prefab or a label parent, no labels are built.
			if (doc.labels != null && m_defaulLabelPrefab != null && m_labelParent != null)
			{
				foreach (var label in doc.labels.children.Values)
				{
					m_labels.Add(BuildNewLabel(label, doc.width, doc.height));
				}
			}
		}

		public virtual Text BuildNewLabel(Label label, int docWidth, int docHeight)
		{
			var labelInstance = Instantiate(m_defaulLabelPrefab);
			labelInstance.transform.SetParent(m_labelParent.transform, false);
			// Document pixels are shifted so the document's centre is the origin, with integer
			// halves: a label at (60, 40) in a 100 by 80 document lands at (10, 0).
			labelInstance.transform.localPosition = new Vector3(label.position.x - docWidth / 2, label.position.y - docHeight / 2, 0f);
			// Uses a Text found in the prefab's children, else adds one to the root.
			var text = labelInstance.GetComponentInChildren<Text>() ?? labelInstance.AddComponent<Text>();
			text.text = label.text;
			text.color = label.color;
			// Hidden labels are made inactive but still kept in m_labels.
			text.gameObject.SetActive(!label.isHided);
			return text;
		}
	}
}
