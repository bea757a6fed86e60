/*
 * Carries the two dot indices of a committed line and whether the model accepted the connection.
 * When the connection was rejected, Execute logs a failure message; when it was accepted, it does
 * nothing. It always returns 0.
 */
namespace CYDAVIK.Art.V1.Dots {
  using Core.V1.Frameworks.MonoMVC;
	using UnityEngine;

	public class DotToDotEndDrawingOC : OutputCommand {
		public DotToDotEndDrawingOC() {}

		public DotToDotEndDrawingOC( int dotIndexFirst, int dotIndexSecond, bool isConnectedCorrect) {
			this.isConnectedCorrect = isConnectedCorrect;
			this.dotIndexSecond = dotIndexSecond;
			this.dotIndexFirst = dotIndexFirst;
		}

		public int dotIndexFirst { get; set; }
		public int dotIndexSecond { get; set; }

		public bool isConnectedCorrect { get; set; }

		public override string ToString() {
			return string.Format("{0}:{1},{2},{3}",
				this.GetType().Name,
				dotIndexFirst,
				dotIndexSecond,
				isConnectedCorrect);
		}

		protected override float Execute( View view ) {
			if (isConnectedCorrect) {

			} else {
				Debug.Log("Play connect Fail Effect");
			}

			return 0;
		}
	}
}
