/*
 * Extends a drawing document with the dot list, the level table and the index of the next dot to
 * reach. The start and end drawing commands advance currentDotIndex, and a difficulty change
 * resets it to 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class DotToDotDocument : DrawingDocument {
        public DotInfoContainer dots { get; set; }
        public LevelInfoContainer levels { get; set; }
        public int currentDotIndex { get; set; }

        public LevelInfo GetLevelInfo(int levelIndex) {
            LevelInfo levelInfo = levels.GetById(levelIndex);
            return levelInfo;
        }

        public void ResetCurrentDotIndex() {
            currentDotIndex = 0;
        }
    } 
}
