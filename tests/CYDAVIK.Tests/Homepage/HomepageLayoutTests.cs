using CYDAVIK.StudentHomepage.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The homepage after login, with the host's own layout art (no test layout).</summary>
    public class HomepageLayoutTests
    {
        public HomepageLayoutTests() => EngineLoop.Reset();

        /// <summary>The homepage control builds the layout for the market and the learner's school (level 3: pre-K).</summary>
        [Fact]
        public void TheHomepageBuildsItsLayoutForTheLearnersSchool()
        {
            App.StartAsStudent();
            App.Run(() => StudentHomepageControl.instance != null && StudentHomepageControl.instance.IsReady, "the homepage payload");
            Assert.NotNull(StudentHomepageControl.homepageInstance);
            Assert.Equal(StudentHomepage.V1.StudentHomepage.School.PRE_K, StudentHomepageControl.homepageInstance.m_schoolType);
        }
    }
}
