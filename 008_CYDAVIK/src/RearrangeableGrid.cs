/*
 * Runs a drag-to-reorder grid. It pads the layout with filler nodes, swaps a grabbed node for a
 * ghost placeholder, and glides nodes into their new slots. Start works out how many cells fit and
 * adds fillers. SetGrabbedNode inserts the ghost, and SetNewGrabbedNodePosition moves the ghost
 * and re-glides every app or activity object. ReleaseGrabbedNode glides the node onto the ghost,
 * and SetReleasedNode then puts it back in the layout and asks RearrangeView to save. grabbedNode
 * and _isGliding are the state that ScrollArea and the grab button read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.OfflineExperience;

public class RearrangeableGrid : MonoBehaviour
{
	[SerializeField] private Transform ghostNode;
	[SerializeField] private CYDAVIK.OfflineExperience.PageViewToggle.FillerNode fillerNodePrefab;
	/// <summary>
	/// The grid is padded to at least this many cells, even when fewer fit on screen.
	/// </summary>
	[SerializeField] private int minimumNodeCount = 9;
	[SerializeField] private Transform contentParent;
    [SerializeField] private float nodeReleaseGlideSpeed = 20;
    [SerializeField] private float nodeReorderingGlideSpeed = 20;

	int nodeCount;
	Vector2 m_gridSize;
	CYDAVIK.OfflineExperience.PageViewToggle.ScrollArea[] scrollAreas;
	CYDAVIK.OfflineExperience.PageViewToggle.GridNode grabbedNode; //The currently grabbed node
	bool isInitialized = false; // Prevent functions being called before grid has a chance to initialize
    bool _isGliding = false;
    /// <summary>
    /// Holds the coroutines of the current reorder glide so that a newer hover can stop them.
    /// </summary>
    List<Coroutine> glidingList;
    int glidingCount = 0;

    public bool IsGliding
    {
        get { return _isGliding; }
    }

    void Start()
	{
		Initialize ();
	}

    void Initialize()
	{
		scrollAreas = GetComponentsInChildren<CYDAVIK.OfflineExperience.PageViewToggle.ScrollArea> ();
		for (int i = 0; i < scrollAreas.Length; i++) 
		{
			scrollAreas [i].gameObject.SetActive (false);
		}

		CYDAVIK.OfflineExperience.PageViewToggle.GridNode[] nodes = GetComponentsInChildren<CYDAVIK.OfflineExperience.PageViewToggle.GridNode> ();
		nodeCount = nodes.Length;
		
		m_gridSize = CalculateGridSize ();
		
        int minNodes = (int)m_gridSize.x * (int)m_gridSize.y;
        // Pads up to the larger of the visible cell count and minimumNodeCount. A 3 by 2 grid
        // gives 6, so with a minimum of 9 and 4 real nodes, 5 fillers are added; a negative result
        // adds none.
        int numFillerNodesToAdd = (minNodes > minimumNodeCount ? minNodes : minimumNodeCount) - nodeCount;
        
        AddFillerNodes (numFillerNodesToAdd);

        glidingList = new List<Coroutine>();

        isInitialized = true;
		
	}

	void AddFillerNodes(int spaces)
	{
		for (int i = 0; i < spaces; i++) 
		{
			// Fillers are appended after the real nodes, which is what the index clamp in
			// SetNewGrabbedNodePosition relies on.
			GameObject filler = Instantiate (fillerNodePrefab.gameObject);
			filler.transform.SetParent (GetComponentInChildren<GridLayoutGroup> ().transform);
			filler.transform.SetAsLastSibling ();

			//Necessary when adding node at runtime
			filler.transform.localScale = Vector3.one; 
		}
	}

	public void DeleteAllNodes()
	{
		// Destroys every child of the layout, fillers included. Unity's Destroy takes effect at
		// the end of the frame, so the children can still be found until then.
		foreach (Transform child in GetComponentInChildren<GridLayoutGroup> ().transform) {
			Destroy (child.gameObject);
		}
	}

	/// <summary>
	/// Before Start has initialized the grid this does nothing. Afterwards it adds fillers for the
	/// new count but removes none that are already present.
	/// </summary>
	public void UpdateRearrangeableGrid(int nodes)
	{
		if (isInitialized) 
		{
			nodeCount = nodes;


			int minNodes = (int)m_gridSize.x * (int)m_gridSize.y;
			int numFillerNodesToAdd = (minNodes > minimumNodeCount ? minNodes : minimumNodeCount) - nodeCount;

			AddFillerNodes (numFillerNodesToAdd);
		}
	}

	Vector2 CalculateGridSize()
	{
		GridLayoutGroup gridLayout = GetComponentInChildren<GridLayoutGroup>();
		RectTransform layoutRect = gridLayout.transform.parent.GetComponent<RectTransform> ();

		// Rebuilds the layout now so the rect size read below reflects the current layout.
		LayoutRebuilder.ForceRebuildLayoutImmediate (layoutRect);

		float gridWidth = layoutRect.rect.width - gridLayout.padding.left - gridLayout.padding.right;
		// n cells need only n minus 1 gaps, so one spacing is added before dividing by cell plus
		// spacing. Width 500, padding 10 and 10, cell 100 and spacing 20 give (480 + 20) / 120 =
		// 4.17, which truncates to 4 columns.
		gridWidth += layoutRect.rect.width / gridLayout.cellSize.x >= 2 ? gridLayout.spacing.x : 0; 
		gridWidth /= gridLayout.cellSize.x + gridLayout.spacing.x;

		float gridHeight = layoutRect.rect.height - gridLayout.padding.top - gridLayout.padding.bottom;
		gridHeight += layoutRect.rect.height / gridLayout.cellSize.y >= 2 ? gridLayout.spacing.y : 0; 
		gridHeight /= gridLayout.cellSize.y + gridLayout.spacing.y;

		return new Vector2((int)gridWidth, (int)gridHeight);
	}

	/// <summary>
	/// Grid recognizes if a node is currently grabbed
	/// </summary>
	/// <returns><c>true</c>, if node grabbed was ised, <c>false</c> otherwise.</returns>
	public bool IsNodeGrabbed()
	{
		return grabbedNode != null;
	}

	/// <summary> Updates the grid with the grabbed node's new position in the grid
	/// Node changes do  not happen in realtime
	/// Only when the user hovers a different node does this happen, and the sending node will review the grid for changes
	/// </summary>
	/// <param name="node">Node.</param>
	public void SetNewGrabbedNodePosition(Transform node)
	{
	    //Prevent update if the node is the same as grabbed node
	    if (node == grabbedNode.transform) 
	        return;
	    
		// Reached only while a node is grabbed; with grabbedNode null, the comparison above throws
		// NullReferenceException.
		int siblingIndex = node.transform.GetSiblingIndex ();
        
		//Prevent index out of bound error if the hovered node is the filler node
		if (siblingIndex >= nodeCount)
			siblingIndex = nodeCount - 1;

		ghostNode.transform.SetSiblingIndex (siblingIndex);

        // Running glides are stopped before new ones start. Their completion callbacks then never
        // fire, which is why glidingCount is reset to zero instead of counting down.
        if(glidingList != null && glidingList.Count > 0)
        {
            foreach (Coroutine c in glidingList)
            {
                if(c != null)
                {
                    StopCoroutine(c);
                }
            }
        }
        glidingList.Clear();
        glidingCount = 0;
        CYDAVIK.OfflineExperience.RearrangeView view = FindObjectOfType<RearrangeView>();
        GameObject contentParent = view.ContentParent;
        RearrangeAppObject[] apps = contentParent.GetComponentsInChildren<RearrangeAppObject>();
        RearrangeActivityObject[] activities = contentParent.GetComponentsInChildren<RearrangeActivityObject>();
        _isGliding = true;

        if (apps.Length > 0)
        {
            foreach (RearrangeAppObject item in apps)
            {
                // AppPositions needs an entry for each sibling index under the content parent, and
                // each object glides to the slot matching its current index. The ghost below jumps
                // straight to its slot without gliding.
                Vector2 position = view.AppPositions[item.transform.GetSiblingIndex()];
                glidingCount++;
                Coroutine c = StartCoroutine(CYDAVIK.OfflineExperience.PageViewToggle.GlideToPosition.Send(item.GetComponent<RectTransform>(), position, nodeReorderingGlideSpeed, () =>
                {
                    glidingCount--;
                    if (glidingCount <= 0)
                    {
                        _isGliding = false;
                    }
                }));
                glidingList.Add(c);
            }

            Vector2 ghostNodePosition = view.AppPositions[ghostNode.transform.GetSiblingIndex()];
            ghostNode.GetComponent<RectTransform>().anchoredPosition = ghostNodePosition;
        }

        if (activities.Length > 0)
        {
            foreach (RearrangeActivityObject item in activities)
            {
                Vector2 position = view.ActivityPositions[item.transform.GetSiblingIndex()];
                glidingCount++;
                Coroutine c = StartCoroutine(CYDAVIK.OfflineExperience.PageViewToggle.GlideToPosition.Send(item.GetComponent<RectTransform>(), position, nodeReorderingGlideSpeed, () =>
                {
                    glidingCount--;
                    if (glidingCount <= 0)
                    {
                        _isGliding = false;
                    }
                }));
                glidingList.Add(c);
            }
            Vector2 ghostNodePosition = view.ActivityPositions[ghostNode.transform.GetSiblingIndex()];
            ghostNode.GetComponent<RectTransform>().anchoredPosition = ghostNodePosition;
        }
    }

	public void SetGrabbedNode(CYDAVIK.OfflineExperience.PageViewToggle.GridNode node)
	{
		grabbedNode = node;
		grabbedNode.SetGrabbedNode ();
		int siblingIndex = node.transform.GetSiblingIndex ();

		// The ghost takes the node's parent and sibling index so the layout keeps the gap. The
		// node moves under this grid, out of the layout, so it can follow the pointer.
		ghostNode.transform.SetParent(node.transform.parent);
        ghostNode.transform.localScale = Vector3.one;
		ghostNode.transform.SetSiblingIndex (siblingIndex);

		node.transform.SetParent (transform);



		// Scroll areas are active only during a grab, so they react to the pointer only then.
		for (int i = 0;i < scrollAreas.Length; i++) 
		{
			scrollAreas [i].gameObject.SetActive (true);
		}
	}
	public void ReleaseGrabbedNode()
	{
		// The node glides to the ghost's world position, and SetReleasedNode runs when it arrives.
		// _isGliding stays true meanwhile, so ScrollArea starts no scrolling.
		StartCoroutine (CYDAVIK.OfflineExperience.PageViewToggle.GlideToPosition.Send (grabbedNode.transform, ghostNode.transform.position, nodeReleaseGlideSpeed, SetReleasedNode));
		_isGliding = true;
	}

	void SetReleasedNode()
	{
		// The ghost's index is read before the ghost is detached. With the ghost at index 2 of 5
		// children, the node joins at index 5, drops to 4 when the ghost leaves, and
		// SetSiblingIndex(2) puts it where the ghost was.
		int siblingIndex = ghostNode.transform.GetSiblingIndex ();

		grabbedNode.transform.SetParent (ghostNode.transform.parent);
		ghostNode.transform.SetParent (null);

		grabbedNode.transform.SetSiblingIndex (siblingIndex);
		grabbedNode.ReleaseGrabbedNode ();
		grabbedNode = null;
		_isGliding = false;

		for (int i = 0;i < scrollAreas.Length; i++) 
		{
			scrollAreas [i].gameObject.SetActive (false);
		}

		RearrangeView view = FindObjectOfType<RearrangeView> ();
		// The order is saved only once the node is back in the layout.
		view.SaveChanges ();
		
	}
	public Transform GetContentParent()
	{
		return contentParent;
	}
}
