/*
 * Links one video button's image and label to its ButtonStructure. The image receives the
 * downloaded icon, and the structure's url is used by GetVideosIds.
 */
using UnityEngine.UI;

public class MovieButtonInfo
{
	private Image m_image;
	private ButtonStructure m_buttonStruct;
	private Text m_text;

	public MovieButtonInfo(Image img, Text txt, ButtonStructure btnStruct)
	{
		areaImage = img;
		areaText = txt;
		buttonStruct = btnStruct;
	}

	public Image areaImage
	{
		get
		{
			return m_image;
		}
		set
		{
			m_image = value;
		}
	}

	public ButtonStructure buttonStruct
	{
		get
		{
			return m_buttonStruct;
		}
		set
		{
			m_buttonStruct = value;
		}
	}

	public Text areaText
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value;
		}
	}
}
