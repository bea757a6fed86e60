/*
 * Holds an SVGAsset reference set in the Inspector; Start does nothing.
 */
using UnityEngine;

public class SVGTest : MonoBehaviour
{
    public SVGImporter.SVGAsset svg;
    void Start()
    {
    }
}
