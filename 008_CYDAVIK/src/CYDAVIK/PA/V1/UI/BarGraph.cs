/*
 * Shows results as a bar chart. Create instantiates the cached bar-graph prefab under a parent.
 * Initialize and FillGraph both rebuild the bars by passing the parameters to the generic filler,
 * with ResultBarItem as the row type.
 */
using System;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
  public class BarGraph : ResultGraph
  {
    public static readonly String PREFAB_NAME = "BarGraph";

    public override void Initialize(Parameters items)
    {
        FillGraph(items);
    }

    public override void FillGraph(Parameters items)
    {
        FillGraph<ResultBarItem>(items);
    }

    public static BarGraph Create(Transform parent)
    {
      GameObject go = Instantiate(LoadFromResources(BarGraph.PREFAB_NAME));
      var target = go.GetComponent<BarGraph>();
      go.transform.SetParent(parent, false);

      return target;
    }
  }
}
