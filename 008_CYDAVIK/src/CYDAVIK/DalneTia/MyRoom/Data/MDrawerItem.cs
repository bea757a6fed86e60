/*
 * Holds a named drawer entry that can be collapsed and that keeps a list of linked entries.
 */
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MDrawerItem
	{
		public bool isCollapsed;
		public string name;
		public List<MDrawerItem> linkedItems = new List<MDrawerItem>();
	}
}
