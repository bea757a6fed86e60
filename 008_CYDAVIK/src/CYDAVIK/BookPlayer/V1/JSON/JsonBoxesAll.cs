/*
 * A box's X, Y, Width and Height held as strings, where JsonBox keeps them as integers.
 */
using System;
using Newtonsoft.Json;
using CYDAVIK.BookPlayer.V1.Book;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	public class JsonBoxesAll
	{
		public JsonBoxesAll ()
		{
		}

		public String Width {
			get;
			set;
		}
		public String X {
			get;
			set;
		}
		public String Height {
			get;
			set;
		}
		public String Y {
			get;
			set;
		}
	}
}
