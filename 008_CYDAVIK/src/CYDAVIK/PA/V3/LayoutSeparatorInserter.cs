/*
 * Keeps one separator between each pair of real children in a layout group, checking every frame.
 * Real children are the total child count minus the separators this component created. When that
 * count rises, separators are added until there are count minus one of them. When it falls, the
 * separators from index count minus one onward are destroyed. For example, 3 children with none
 * tracked get 2 separators, giving child, separator, child, separator, child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V3
{
    /// <summary>
    /// Attach to layout group. Separators will be inserted between layout child elements
    /// </summary>
    [RequireComponent(typeof(LayoutGroup))]
    public class LayoutSeparatorInserter : MonoBehaviour
    {
        [SerializeField]
        private GameObject _separatorPrefab;

        private int _childCount;
        private List<GameObject> _separators = new List<GameObject>();

        private void Update()
        {
            var actualLayoutChildrenCount = transform.childCount - _separators.Count;

            if (actualLayoutChildrenCount > _childCount)
            {
                AddSeparators(actualLayoutChildrenCount - _separators.Count - 1);
            }
            else if (actualLayoutChildrenCount < _childCount)
            {
                RemoveSeparators(actualLayoutChildrenCount - 1);
            }

            _childCount = actualLayoutChildrenCount;
        }

        private void AddSeparators(int numberToAdd)
        {
            for (int i = 0; i < numberToAdd; i++)
            {
                var separator = Instantiate(_separatorPrefab, Vector3.zero, Quaternion.identity, transform);

                var separatorTransform = separator.transform;

                var localPosition = separatorTransform.localPosition;
                localPosition.z = 0f;
                separatorTransform.localPosition = localPosition;

                // Places the i-th new separator 2i + 2 slots from the end: with 4 children it
                // lands at index 2, then with 5 children at index 1.
                separatorTransform.SetSiblingIndex(transform.childCount - ((2 * (i + 1)) - 1) - 1);
                _separators.Add(separator);
            }
        }

        private void RemoveSeparators(int index)
        {
            index = Mathf.Max(index, 0);
            if (_separators.Count > index)
            {
                for (int i = _separators.Count - 1; i >= index; i--)
                {
                    var separator = _separators[i];
                    _separators.RemoveAt(i);
                    // DestroyImmediate removes it from the hierarchy at once, so the next child
                    // count already excludes it.
                    DestroyImmediate(separator);
                }
            }
        }
    }
}
