using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves the Graphic's texture offset to a random point in [0,1) on the chosen axes so that
/// repeated tiles look different.
/// </summary>
public class RandomUguiMaterialTiling : MonoBehaviour 
{
    [SerializeField]
	private bool _xAxis = true;
    [SerializeField]
    private bool _yAxis = false;

    private Material _material;
    private Graphic _targetGraphic;

    private void Awake()
    {
        _targetGraphic = GetComponent<Graphic>();
        if (_targetGraphic != null )
        {
            // A copy of Graphic.material is made once in Awake and assigned to this Graphic; later offsets are
            // written to that copy.
            _material = new Material(_targetGraphic.material);
            _targetGraphic.material = _material;
        }
    }

    private void OnDestroy()
    {
        if (_material != null)
            Destroy(_material);
    }

    /// <summary>
    /// Does nothing when no Graphic was found in Awake.
    /// </summary>
    public void SetRNGTiling()
    {
        if (_material != null)
        {
            var orginalOffset = _material.mainTextureOffset;
            if(_xAxis)
                orginalOffset.x = Random.value;
            if(_yAxis)
                orginalOffset.y = Random.value;
            _material.mainTextureOffset = orginalOffset;
        }
    }

}
