using System.Linq;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.StudentHomepage.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The learning path, opened from the homepage's My Learning Path tile.</summary>
    public class LearningPathTests
    {
        public LearningPathTests()
        {
            EngineLoop.Reset();
            Tiles.Layout<MyLearningPathButtonBehaviour>(StudentHomepageButtonType.MY_LEARNING_PATH, "LearningPath", LinkType.NATIVE);
        }

        /// <summary>The tile opens the learning path, which hides the shell's panel and asks the server where its 2017 UI bundle
        /// for this platform lies.</summary>
        [Fact]
        public void TheTileOpensTheLearningPathWhichAsksForItsUiBundle()
        {
            var server = Tiles.Start("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }");
            Tiles.Tap();
            App.RunTo("LearningPath");
            Assert.NotNull(Object.FindObjectOfType<LearningPathPageContext>());
            App.Run(() => server.Requests.Any(r => r.Path == "api/unity_get_bundles"), "the bundle request");
            Assert.Equal("[[{\"bundle_key\":\"learningpath_ui_en-us\",\"platform\":\"android\",\"variant\":\"2017\"}],2]",
                server.Requests.First(r => r.Path == "api/unity_get_bundles").Form["arguments"]);
        }
    }
}
