/*
 * Shows the learning path's name, level, progress percent and the user's avatar in the progress
 * bar. Init copies these values from the environment data into the view through the Title and
 * PathLevel properties and SetProgress. It then asks the injected icon manager for the avatar
 * image, and the image reaches the view later through GetAvatarIconImageCallback.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class LearningPathUIProgressBarViewController : LearningPathViewControllerBase<ILearningPathUIProgressBarView>, ILearningPathUIProgressBarViewController
    {
        [Inject]
        IIconManager _iconManager;

        #region ViewController

        public void Init(ILearningPathEnvironment data)
        {
            Title = data.PathName;
            PathLevel = data.PathLevel;

            SetProgress(data.UserInfo.Percent);

            string userArtFileName = data.UserInfo.Avatar;
            // The avatar path is rewritten to name a transparent PNG variant: "a/b_avatar_1.jpg"
            // becomes "a/b_transparentavatar150_1.png".
            userArtFileName = userArtFileName.Replace(".jpg", ".png")
                                             .Replace("_avatar_", "_transparentavatar150_");
            // Only the part from the last "/" onward is kept, with the slash included, so the
            // example above gives "/b_transparentavatar150_1.png". The path must contain a "/" for
            // this step to work.
            userArtFileName = userArtFileName.Substring(userArtFileName.LastIndexOf("/", System.StringComparison.Ordinal));
            IIconManagerRequest request = new UserArtTextureRequest(userArtFileName, GetAvatarIconImageCallback);
            _iconManager.GetIcon(request);
        }

        public string Title
        {
            get { return View.Title; }
            set { View.Title = value; }
        }

        public int PathLevel
        {
            get { return View.Level; }
            set { View.Level = value; }
        }

        public void SetProgress(int progress)
        {
            View.LevelProgress = progress;
        }

        public override void OnViewSetup(IOC.V1.UI.IView view)
        {
            base.OnViewSetup(view);
        }

        #endregion ViewController

        #region ProgressIconManager

        /// <summary>
        /// The icon manager calls this with the loaded texture, and it replaces the view's image.
        /// The path argument is ignored.
        /// </summary>
        void GetAvatarIconImageCallback(string path, Texture2D tex)
        {
            View.Image = tex;
        }

        #endregion ProgressIconManager
    }
}
