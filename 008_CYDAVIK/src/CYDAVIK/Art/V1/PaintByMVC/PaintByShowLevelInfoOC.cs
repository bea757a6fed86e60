/*
 * Output command that carries a level's info and the document width and height; its Execute does
 * no view work and returns 0, so these values are only held on the command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByShowLevelInfoOC : OutputCommand
    {
		public PaintByShowLevelInfoOC()
		{
		}

		public PaintByShowLevelInfoOC( PaintByLevelInfo paintByLevelInfo, int width, int height ) 
		{
			this.paintByLevelInfo = paintByLevelInfo;
			this.width = width;
			this.height = height;
		}

		public PaintByLevelInfo paintByLevelInfo { get; set; }
		public int width { get; set; }
		public int height{ get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
