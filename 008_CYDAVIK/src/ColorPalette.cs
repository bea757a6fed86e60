using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Calss that hold the data of different color palettes per environment at the moment holding only identifier for palette an palette color and the material it needs to be applied to
/// </summary>
[System.Serializable]
public struct EnvironmentColors
{
    //-----------------------
    // Editor Fields
    [SerializeField]
    [JsonProperty("name")]
    private string environmentName;

    [SerializeField]
    [JsonProperty("color_palette")]
    private List<ColorPalettes> colorPalette;

    [JsonIgnore]
    public string EnvironmentName { get { return environmentName; } }

    [JsonIgnore]
    public List<ColorPalettes> ColorPalette { get { return colorPalette; } }
}

/// <summary>
/// Holds a collection color palette data
/// </summary>
[System.Serializable]
public struct ColorPalettes
{
    //------------------
    // Editor Fields
    [SerializeField]
    [JsonProperty("name")]
    private string paletteName;

    [SerializeField]
    [JsonProperty("colors")]
    private Color32[] paletteColors;

    /// <summary>
    /// Materials are not read from JSON, so they must be assigned in the editor.
    /// </summary>
    [SerializeField]
    [JsonIgnore]
    private Material paletteMaterial;

    [SerializeField]
    [JsonProperty("color_channels")]
    private string[] colorChannels;
    
    [JsonIgnore]
    public string PaletteName { get { return paletteName; } }

    [JsonIgnore]
    public Color32[] PaletteColors { get { return paletteColors; } }

    [JsonIgnore]
    public Material PaletteMaterial { get { return paletteMaterial; } }

    [JsonIgnore]
    public string[] ColorChannels { get { return colorChannels; } }
}

/// <summary>
/// Holds a collection of palette data for the target game objects it needs to be applied to
/// </summary>
public class ColorPalette : MonoBehaviour
{
    //-----------------------
    // Editor Fields

    [SerializeField]
    [JsonIgnore]
    public Environments m_environment;

    [SerializeField]
    [JsonProperty("environmentColors")]
    public List<EnvironmentColors> m_environmentColors = new List<EnvironmentColors>();

	private void Awake()
	{
        // The enum value is used as a list index, so m_environmentColors must have one entry per
        // Environments value, in enum order.
        SetEnvironmentColors((int)m_environment);
	}

	public void SetEnvironmentColors(int i)
    {
        // Sets each colour on the material's channel of the same index, so ColorChannels needs at
        // least as many entries as PaletteColors, and PaletteMaterial must be assigned. Setting
        // the shared material changes every object that uses it.
        foreach (ColorPalettes a in m_environmentColors[i].ColorPalette)
        {
            for (int c = 0; c < a.PaletteColors.Length; c++)
            {
                a.PaletteMaterial.SetColor(a.ColorChannels[c], a.PaletteColors[c]);
            }
        }
    }
 }
