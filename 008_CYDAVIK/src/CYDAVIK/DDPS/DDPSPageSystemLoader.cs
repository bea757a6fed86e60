/*
 * Starts a page load by calling LoadPrefab with no parent and no style definition.
 */
using UnityEngine;

namespace CYDAVIK.DDPS
{
	public class DDPSPageSystemLoader
	{
		public DDPSPageSystemLoader(){}

		public void LoadPage(DDPSPage p_page)
		{
			p_page.LoadPrefab();
		}
	}
}
