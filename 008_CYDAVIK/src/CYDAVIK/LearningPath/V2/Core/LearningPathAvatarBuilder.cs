/*
 * Builds the learning-path avatar for a parent object. It loads a gender-specific prefab,
 * instantiates it, tints its colour-change material from the hair and skin colours encoded in a
 * sprite sheet name, and places it under the parent. It then resolves the ILearningPathAvatar
 * wrapper from the container and initialises it. Prefab lookup takes one of two routes, depending
 * on the concrete type of the injected resource manager.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.DalneTia.Models;
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Utils;
using UnityEngine;
using System.Text.RegularExpressions;
using System.IO;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class LearningPathAvatarBuilder : ILearningPathAvatarBuilder
    {
        [Inject]
        private IAssetResolver _assetResolver;

        [Inject]
        private IAssetFactory _assetFactory;

        [Inject]
        private ILearningPathResourceManager _resourceManager;

        [Inject]
        private IAvatarMotionControllerResolver _motionControllerResolver;

        /// <summary>
        /// Received through the private constructor; used to resolve the avatar wrapper and passed
        /// on to it in Init.
        /// </summary>
        private readonly IContainer _container;

        // path morpheme
        private const string RAFT = "raft";
        private const string AVATAR = "avatar";
        private const string BALLOON = "balloon";
        private const string SKATE = "skate";
        private const string COLD = "cold";
        private const string ROCKET = "rocket";
        private const string WINTER = "winter";
        private const string SWIMMING = "swimming";

        private LearningPathAvatarBuilder(IContainer container)
        {
            _container = container;
        }

        public ILearningPathAvatar BuildAvatar( GameObject parent,  string spriteSheet,  string environment )
        {
            string path;
            GameObject prefab;
            // Exact runtime type comparison, so a subclass of LearningPathResourceManager takes
            // the Resources path below instead.
            if(_resourceManager.GetType() == typeof(LearningPathResourceManager))
            {
                // Any gender other than FEMALE falls back to the "Boy" prefab.
                var suffix = UserDataManager.instance.GetUserGender() == UserDataPayload.Gender.FEMALE ? "Girl" : "Boy";
                path = $"Avatar{suffix}";
                prefab = _resourceManager.LoadEnvironmentAsset<GameObject>(path);
            }
            else
            {
                // Spaces are stripped before the path is built: environment "Snowy Peak" for a
                // female user gives "LearningPath/Avatar/SnowyPeak/AvatarGirl".
                path = ParsePath(environment.Replace(" ", string.Empty));
                prefab = _assetResolver.FromResources<GameObject>(path);
            }

            Debug.Log( LogColorExtensions.LC_MAGENTA( $"AvatarMotionControllerResolver.BuildAvatar - path: {path}" ) );
            // A missing prefab is logged with both inputs and yields null, so callers must handle
            // a null avatar.
            if(prefab == null)
            {
                Debug.LogError($"LearningPathAvatarBuilder.BuildAvatar - sprite: {spriteSheet} environment: {environment}");
                return null;
            }

            GameObject avatar = _assetFactory.Instantiate( prefab );

            var colorChangeMatString = "AvatarColorChange";
            ParseColors(spriteSheet, out Color hairColor, out Color skinColor);

            // Only a MeshRenderer on the root object is tinted; avatars without one keep their
            // default colours.
            var mr = avatar.GetComponent<MeshRenderer>();
            if(mr != null)
            {
                // These are shared materials, so the tint reaches every renderer that uses the
                // same material asset, not just this instance.
                foreach(var sharedMaterial in mr.sharedMaterials)
                {
                    if(sharedMaterial.name.Equals(colorChangeMatString))
                    {
                        sharedMaterial.SetColor("_TintBG", skinColor);
                        sharedMaterial.SetColor("_TintAR", hairColor);
                    }
                }
            }
            
            Transform t = avatar.transform;   
            t.SetParent( parent.transform );
            // Reset to a local pose under the parent with z pushed to -100, which keeps the avatar
            // at a fixed depth offset from the parent.
            t.localPosition = new Vector3( 0f, 0f, -100f );
            t.localScale = Vector3.one;
            t.localRotation = Quaternion.identity;

            // The key picks which motion controller binding the avatar gets: "animator" when an
            // Animator component is present, otherwise "non_animator".
            var controller = avatar.GetComponent<Animator>() == null ? "non_animator" : "animator";
            // The wrapper is resolved against the instantiated object and must be initialised with
            // the controller key before it is returned.
            ILearningPathAvatar avatarInstance = _container.Resolve<ILearningPathAvatar>( avatar );
            avatarInstance.Init( controller, _container );

            return avatarInstance;
        }

        /// <summary>
        /// \w also matches underscores, so a trailing suffix after the skin value stays in the skin
        /// group, e.g. "hair_3a2b1c_skin_f0c8a0_v2" gives skin "f0c8a0_v2".
        /// </summary>
        private static readonly Regex _pattern = new Regex("hair_(?<hairColor>\\w+)_skin_(?<skinColor>\\w+)");

        private void ParseColors(string spriteSheet, out Color hairColor, out Color skinColor)
        {
            // Folders and extension are dropped first: "Sheets/avatar_hair_3a2b1c_skin_f0c8a0.png"
            // becomes "avatar_hair_3a2b1c_skin_f0c8a0", giving hair "3a2b1c" and skin "f0c8a0".
            spriteSheet = Path.GetFileNameWithoutExtension(spriteSheet);
            Match match = _pattern.Match(spriteSheet);
            string hairColorHex = match.Groups["hairColor"].Value;
            string skinColorHex = match.Groups["skinColor"].Value;
            // A "#" is prepended so the captured hex digits parse as an HTML colour, e.g.
            // "#3a2b1c".
            ColorUtility.TryParseHtmlString("#" + hairColorHex, out hairColor);
            ColorUtility.TryParseHtmlString("#" + skinColorHex, out skinColor);
            Debug.Log(hairColor + " " + skinColor);
        }

        private string ParsePath(string environment)
        {
            // Placeholder {0} receives the space-free environment name, and {1} receives "Girl" or
            // "Boy".
            var path = "LearningPath/Avatar/{0}/Avatar{1}";
            path = string.Format( path, environment, UserDataManager.instance.GetUserGender() == UserDataPayload.Gender.FEMALE ? "Girl" : "Boy" );
            return path;
        }
    }
}
