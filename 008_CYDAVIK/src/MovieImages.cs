/*
 * A single, lazily created instance holding sprites keyed by string; the private constructor
 * leaves Get as the only way to obtain it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovieImages
{
	private static MovieImages m_instance;

	private MovieImages()
	{
		images = new Dictionary<string, Sprite>();
	}

	public Dictionary<string, Sprite> images
	{
		get;
		set;
	}

	public static MovieImages Get()
	{
		if (m_instance == null)
		{
			m_instance = new MovieImages();
		}
		return m_instance;
	}
}
