/*
 * A ResultGraph that lays results out as ResultTableItem rows and then tints alternating rows with
 * m_altRowColor. Create instantiates its prefab under a given parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
	public class TableGraph : ResultGraph
	{
		public static readonly string PREFAB_NAME = "ResultTableGraph";
		[SerializeField] protected Color32 m_altRowColor = Color.white;

		public override void Initialize(Parameters items)
		{
			FillGraph(items);
		}


		public override void FillGraph(Parameters items)
		{
			// The generic base fill builds the rows first, so ColorizeRows sees them all.
			this.FillGraph<ResultTableItem>(items);
			ColorizeRows();
		}


		public static TableGraph Create(Transform parent)
		{
			GameObject graph = GameObject.Instantiate(ResultGraph.LoadFromResources(PREFAB_NAME));
			TableGraph tableGraph = graph.GetComponent<TableGraph>();

			graph.transform.SetParent(parent, false);

			return tableGraph;
		}


		protected virtual void ColorizeRows()
		{
			Transform itemsContainer = m_itemsContainer.transform;

			int numChildren = itemsContainer.childCount;
			// Rows at indices 0, 2, 4 and so on get m_altRowColor, while odd indices are left as
			// they are.
			for (int i = 0; i < numChildren; i++)
			{
				// Skip even rows.
				if (i % 2 != 0) { continue; }

				Image image = itemsContainer.GetChild(i).gameObject.GetComponent<Image>();
				if (image == null)
				{
					// A row without an Image gets one added, so it can be tinted.
					image = itemsContainer.GetChild(i).gameObject.AddComponent<Image>();
				}
				image.color = m_altRowColor;
			}
		}
	}
}
