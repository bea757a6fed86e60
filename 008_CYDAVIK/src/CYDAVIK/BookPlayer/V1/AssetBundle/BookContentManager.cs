/*
 * Loads and releases the book player's content: the book's asset bundle, its glossary bundle, UI
 * prefabs, streamed narration audio and textures. It also turns a server book payload into the
 * JsonBook model the player reads. Bundle loads ask the bundles endpoint for a manifest keyed by a
 * prefixed content id, point the manifest at the CDN root, and hand it to BundleLoadTool; when
 * that succeeds, the loaded bundle is stored in a field and the caller's callback runs. One
 * component instance is shared through the static instance property, and OnDestroy releases the
 * bundles and the current audio.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.Bundles.V2;
using CYDAVIK.Glossary.V1.Core;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using System.Linq;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.AssetBundle
{
    public class BookContentManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null before the component exists and
        /// after it is destroyed.
        /// </summary>
        public static BookContentManager instance { get; private set; }
        public delegate void OnLoadSuccess();

        public delegate void OnLoadedBookJson(JsonBook p_bookData);
        public delegate void OnLoadedAudio(AudioInfo p_bookData);
        public delegate void OnLoadedTexture(Texture p_texture);
        private OnLoadSuccess m_onLoeadedBookJsonCallback;
        private OnLoadedAudio m_onLoadedAudio;
        private OnLoadedTexture m_onLoadedTexture;

        private const string INSTANCE_NAME = "BookContentManager";
        private const string GET_BUNDLES = "unity_get_bundles";
        private const string UI_BUNDLE_NAME = "BookPlayerUI";
        private const string BOOK_PREFIX = "Book_";
        private const string GLOSSARY_PREFIX = "Glossary_";

        private bool m_hasGlossary = false;

        /// <summary>
        /// Shared by LoadBundle and LoadGlossaryBundle, so it holds whichever content id was passed
        /// last.
        /// </summary>
        private string m_jsonUrl;
        private string m_bundleUrl;
        private string m_currentBookPackage;
        private string m_cid;

        private float m_currentAudioDownloadProgress = 0;
        /// <summary>
        /// Mirrors the current AudioInfo's download progress. GetAudioClip resets it to 0 and
        /// UpdateDownloadProgress raises it.
        /// </summary>
        public float CurrentAudioDownloadProgress
        {
            get { return m_currentAudioDownloadProgress; }
            private set { m_currentAudioDownloadProgress = value; }
        }

        /// <summary>
        /// Replaced on every GetAudioClip call, so UnloadAudio and progress updates only affect the
        /// most recently requested clip.
        /// </summary>
        private AudioInfo m_currentAudio;
        private UnityEngine.AssetBundle m_bundle;
        public UnityEngine.AssetBundle BookBundle
        {
            get { return m_bundle; }
            set { m_bundle = value; }
        }

        private UnityEngine.AssetBundle m_glossaryBundle;
        public UnityEngine.AssetBundle GlossaryBundle
        {
            get { return m_glossaryBundle; }
            set { m_glossaryBundle = value; }
        }

        /// <summary>
        /// AddComponent runs Awake straight away, which assigns instance, so the component returned
        /// here is also the new singleton. Later calls return that same object until it is
        /// destroyed.
        /// </summary>
        public static BookContentManager Create()
        {
            if (instance == null)
            {
                var obj = new GameObject();
                obj.name = INSTANCE_NAME;
                obj.AddComponent<BookContentManager>();
                BookContentManager bcm = obj.GetComponent<BookContentManager>();
                return bcm;
            }
            return instance;
        }
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Yields until the WWW request finishes, then passes its assetBundle to the callback
        /// whatever the outcome of the request.
        /// </summary>
        private IEnumerator DownloadAssetBundle(string p_url, System.Action<UnityEngine.AssetBundle> p_callback)
        {
            var www = new WWW(p_url);
            yield return www;

            p_callback(www.assetBundle);
        }

        /// <summary>
        /// Requests the manifest for the bundle keyed "Book_" plus the id (id "42" gives "Book_42")
        /// and loads every bundle it lists; the book bundle is then fetched by the manifest key.
        /// Only the error path hides the spinner shown here.
        /// </summary>
        public void LoadBundle(string p_cid, OnLoadSuccess p_callback)
        {
            m_cid = p_cid;
            var data = new Dictionary<string, string>();
            string bookCid = BOOK_PREFIX + m_cid;
            string platform = Book.BookUtils.GetPlatformForAPI();

            // Builds the endpoint's arguments as a JSON array holding one bundle descriptor (key,
            // variant, platform), followed by the number 2.
            data.Add("arguments", "[[{\"bundle_key\":\"" + bookCid + "\", \"variant\":\"sdpi\", \"platform\":\"" + platform + "\"}],2]");

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetBundlesPayloadBookPlayer>>(GET_BUNDLES, data, (response) =>
            {
                // The response is indexed by the same prefixed key used in the request, in both
                // the bundle-info and bundle-path maps.
                var mani = response.m_payload.m_bundleInfo[bookCid].m_manifest;
                string rootCdnUrl = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
                // The manifest URL is the CDN root, a "/" separator, and the path the server
                // returned for this bundle.
                mani.Url = rootCdnUrl + "/" + response.m_payload.m_bundlePaths[bookCid];
                var okCallback = new System.Action(() =>
                {
                    // Stored before p_callback runs, so the callback can already read BookBundle
                    // and call GetTexture.
                    m_bundle = BundleLoadTool.Instance.GetAssetBundle(mani.Key);
                    p_callback();
                });
                var errorCallback = new System.Action(() =>
                {
                    Debug.LogError("Failed loading book player bundle");
                    LoadingSpinner.Hide();
                });

                Bundles.V2.BundleLoadTool.Instance.LoadAllBundles(mani, okCallback, errorCallback, null, false);
            });

            LoadingSpinner.Show();
        }

        /// <summary>
        /// Both checks let this run during teardown and repeat without effect. Clearing m_bundle
        /// makes a second call do nothing.
        /// </summary>
        public void UnloadBundle()
        {
            if (BundleLoadTool.Instance != null && m_bundle != null)
            {
                BundleLoadTool.Instance.UnloadBundle(m_bundle.name);
                m_bundle = null;
            }
        }

        public void UnloadAudio()
        {
            // Destroys the GameObject of the 2D sound registered under the current audio id. Each
            // part of the chain is checked first because any link may be missing.
            if (m_currentAudio != null && m_currentAudio.Id != null &&
                UnityAudioPlayerController.instance.GetSound2D(m_currentAudio.Id) != null &&
                (UnityAudioPlayerController.instance.GetSound2D(m_currentAudio.Id)).gameObject != null)
                UnityEngine.Object.Destroy(UnityAudioPlayerController.instance.GetSound2D(m_currentAudio.Id).gameObject);

            // Frees assets that nothing references any more, such as the clip the destroyed sound
            // object held.
            UnityEngine.Resources.UnloadUnusedAssets();
        }

        // ---  GLOSSARY ---

        public void LoadGlossaryBundle(string p_cid, OnLoadSuccess p_callback)
        {
            m_cid = p_cid;
            var data = new Dictionary<string, string>();
            string glossaryCid = GLOSSARY_PREFIX + m_cid;
            string platform = Book.BookUtils.GetPlatformForAPI();

            data.Add("arguments", "[[{\"bundle_key\":\"" + glossaryCid + "\", \"variant\":\"sdpi\", \"platform\":\"" + platform + "\"}],2]");

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetBundlesPayloadBookPlayer>>(GET_BUNDLES, data, (response) =>
            {
                var mani = response.m_payload.m_bundleInfo[glossaryCid].m_manifest;
                mani.Url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + response.m_payload.m_bundlePaths[glossaryCid];
                var okCallback = new System.Action(() =>
                {
                    m_glossaryBundle = BundleLoadTool.Instance.GetAssetBundle(mani.Key);
                    p_callback();
                });
                var errorCallback = new System.Action(() =>
                {
                    Debug.LogError("Failed loading book player bundle");
                    LoadingSpinner.Hide();
                });

                Bundles.V2.BundleLoadTool.Instance.LoadAllBundles(mani, okCallback, errorCallback, null, false);
            });

            LoadingSpinner.Show();
        }

        /// <summary>
        /// Unloads by the bundle's name through BundleLoadTool and leaves m_glossaryBundle set.
        /// </summary>
        public void UnloadGlossaryBundle()
        {
            if (m_glossaryBundle != null)
            {
                BundleLoadTool.Instance.UnloadBundle(m_glossaryBundle.name);
            }
        }

        // ---  UI ---

        public void LoadUIBundles(System.Action p_callback)
        {
            // Clearing first keeps slots filled by an earlier run from counting toward
            // IsEverythingLoaded.
            UIMainManager.ClearUiPrefabs();
            LoadUIBundle("mainui_prefab_bookplayerUI", (obj) => UIMainManager.m_uiPrefabs.m_uiMainManager = obj, p_callback);
            LoadUIBundle("footer_prefab_bookplayerUI", (obj) => UIMainManager.m_uiPrefabs.m_uiFooterManager = obj, p_callback);
            LoadUIBundle("audioslider_prefab_bookplayerUI", (obj) => UIMainManager.m_uiPrefabs.m_uiAudioSlider = obj, p_callback);
            LoadUIBundle("settingspanelui_prefab_bookplayerUI", (obj) => UIMainManager.m_uiPrefabs.m_uiSettingsPanelManager = obj, p_callback);
            LoadUIBundle("backbutton_prefab_bookplayerUI", (obj) => UIMainManager.m_uiPrefabs.m_uiBackButtonManager = obj, p_callback);
            LoadUIBundle("version_prefab_bookplayer", (obj) => UIMainManager.m_uiPrefabs.m_uiVersionNumber = obj, p_callback);
            LoadUIBundle("animationManager_prefab_bookplayer", (obj) => UIMainManager.m_uiPrefabs.m_uiAnimationManager = obj, p_callback);
            LoadUIBundle("bookcontainer_prefab_bookplayer", (obj) => UIMainManager.m_uiPrefabs.m_uiBookPlayer = obj, p_callback);
            LoadUIBundle("background_prefab_bookplayer", (obj) => UIMainManager.m_uiPrefabs.m_uiBookPlayerBackground = obj, p_callback);
            LoadUIBundle("pageflipanimator_prefab_bookplayer", (obj) => UIMainManager.m_uiPrefabs.m_uiPageFlipAnimator = obj, p_callback);
            LoadUIBundle("highlightPlayer_prefab_bookPlayer", (obj) => UIMainManager.m_uiPrefabs.m_uiHighlightPlayer = obj, p_callback);
            LoadUIBundle("highlight_prefab_bookplayer", (obj) => UIMainManager.m_uiPrefabs.m_uiHighlight = obj, p_callback);
            LoadUIBundle("repeatbutton_prefab_bookplayerUI", (obj) => UIMainManager.m_uiPrefabs.m_uiRepeatButtonManager = obj, p_callback);
        }

        /// <summary>
        /// Same pattern as LoadUIBundles, for the two glossary prefabs and GlossaryManager's
        /// registry.
        /// </summary>
        public void LoadGlossaryUIBundles(System.Action p_callback)
        {
            GlossaryManager.ClearUiPrefabs();

            LoadGlossaryUIBundle("glossarypanel_prefab_bookplayer", (obj) => GlossaryManager.m_uiPrefabs.m_uiGlossaryPanel = obj, p_callback);
            LoadGlossaryUIBundle("glossarycell_prefab_bookplayer", (obj) => GlossaryManager.m_uiPrefabs.m_uiGlossaryCell = obj, p_callback);
        }

        public void LoadSpinner(System.Action p_callback)
        {
            // Loads the spinner prefab from Resources by the path "BookPlayerUI/" plus the prefab
            // name, not from a downloaded bundle. That is why the bundle name is empty.
            BundleStorage.instance.GetUnityObject<UnityEngine.Object>(string.Empty, (success, obj, request) =>
            {
                if(success)
                {
                    UIMainManager.m_uiLoadingSpinner = obj;
                    p_callback();
                }
                else
                {
                    // On failure p_callback is never invoked.
                    Debug.LogError("Unable to load: " + LoadingSpinner.PREFAB_NAME + " prefab");
                }
            }, UI_BUNDLE_NAME + "/" + LoadingSpinner.PREFAB_NAME, null, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }
        /// <summary>
        /// A failed load only logs, and the completion check still runs afterwards, so a failure
        /// does not throw.
        /// </summary>
        private void LoadUIBundle(string prefabName, System.Action<UnityEngine.Object> p_callback, System.Action p_allLoadedCallback)
        {
            BundleStorage.instance.GetUnityObject<UnityEngine.Object>(UI_BUNDLE_NAME, (success, obj, request) =>
            {
                if (success)
                {
                    p_callback(obj);
                }
                else
                {
                    Debug.LogError("Unable to load: " + prefabName + " prefab");
                }

                // Evaluated after every completion, success or failure, so the final check is made
                // by whichever load finishes last.
                if(UIMainManager.m_uiPrefabs.IsEverythingLoaded())
                {
                    p_allLoadedCallback();
                }
            }, prefabName, null, false, false, AssetSourceType.REGULAR);
        }

        /// <summary>
        /// Same as LoadUIBundle, but reads from the GlossaryUI bundle and checks GlossaryManager's
        /// registry.
        /// </summary>
        private void LoadGlossaryUIBundle(string prefabName, System.Action<UnityEngine.Object> p_callback, System.Action p_allLoadedCallback)
        {
            BundleStorage.instance.GetUnityObject<UnityEngine.Object>("GlossaryUI", (success, obj, request) =>
            {
                if (success)
                {
                    p_callback(obj);
                }
                else
                {
                    Debug.LogError("Unable to load: " + prefabName + " prefab");
                }

                if (GlossaryManager.m_uiPrefabs.IsEverythingLoaded())
                {
                    p_allLoadedCallback();
                }
            }, prefabName, null, false, false, AssetSourceType.REGULAR);
        }

        // ---  BOOK JSON ---

        public void GetBookJson(BookPayload p_payload, OnLoadedBookJson p_callback)
        {
            JsonBook bookData = new JsonBook();

            bookData.Book = p_payload.engine_info.content_info.name;
            bookData.Name = p_payload.engine_info.content_info.name;

            // The comparison ignores case, so "FFFFFF" and "ffffff" both fall through to the fixed
            // replacement colour used for both page and book colour.
            if (p_payload.engine_info.content_info.book_color.ToLower() != "ffffff")
            {
                bookData.Pagecolor = p_payload.engine_info.content_info.book_color;
                bookData.Color = p_payload.engine_info.content_info.book_color;
            }
            else
            {
                string backgroundColor = "bae9ff"; 
                bookData.Pagecolor = backgroundColor;
                bookData.Color = backgroundColor;
            }
                

            bookData.Highlight = p_payload.engine_info.content_info.highlight_color;

            bookData.BookPlate = p_payload.engine_info.content_info.book_plate;
            bookData.Brightness = p_payload.engine_info.content_info.highlight_brightness;

            // Always enabled, whatever the payload says.
            bookData.BackCoverEnabled = true;

            bookData.Snd = new JsonSnd();
            bookData.Snd.FileName = p_payload.engine_info.content_info.sound_path.mp3;

			// A slow-narration file is set only when a slow path exists and its mp3 field contains
			// ".mp3". Otherwise SlowFile keeps its default.
			if (p_payload.engine_info.content_info.sound_slow_path != null &&
			    p_payload.engine_info.content_info.sound_slow_path.mp3.Contains (".mp3")) {
				bookData.Snd.SlowFile = p_payload.engine_info.content_info.sound_slow_path.mp3;
			}

            var pages = new List<JsonPage>();
            // Zero-based index of the page being converted. Each highlight stores it as a string,
            // so highlights on the first page get "0".
            var pageCounter = 0;
            foreach (Page page in p_payload.engine_info.content_info.pages)
            {
                var jsonPage = new JsonPage();
                jsonPage.ImgUrl = page.image_path;
                jsonPage.Text_ImgUrl = page.image_text_path;

                //highlight
                //make dummy object - so the player doesn't freak out
                var hilightJsonPage = new JsonHilight[1][];
                // Hilight is a jagged array with exactly one inner array per page. A page without
                // highlight ranges keeps this empty inner array.
                JsonHilight[] parentJsonPage = new JsonHilight[0];
                hilightJsonPage[0] = parentJsonPage;

                if (page.highlight.Count > 0) //if we actually have hilight ranges
                {
                    Array.Resize<JsonHilight>(ref parentJsonPage, page.highlight.Count); //one array per page which has the highlights - empty by default
                    var counter = 0;
                    foreach (HighlightData highlight in page.highlight)
                    {
                        var jsonHilight = new JsonHilight();

                        JsonBox[] rectangles = new JsonBox[0]; //array of boxes in this highlight
                        // The boxes array is sized to the highlight's box count and filled in
                        // payload order. Three boxes give Boxes.Length == 3.
                        Array.Resize<JsonBox>(ref rectangles, highlight.boxes.Count);

                        var boxCounter = 0;
                        foreach (var box in highlight.boxes)
                        {
                            var jsonBox = new JsonBox(); //describes a single rectangle in the highlight
                            jsonBox.X = box.x;
                            jsonBox.Y = box.y;
                            jsonBox.Width = box.width;
                            jsonBox.Height = box.height;

                            rectangles[boxCounter] = jsonBox;
                            boxCounter++;
                        }

                        jsonHilight.Boxes = rectangles;
                        jsonHilight.SndLen = highlight.sound_length;
                        jsonHilight.SndPos = highlight.sound_position;
                        jsonHilight.Page = pageCounter.ToString();

                        parentJsonPage[counter] = jsonHilight;
                        counter++;
                    }
                }

                jsonPage.Hilight = hilightJsonPage;
                // Needed after the resize above. Without it every page would carry an empty
                // highlight list.
                jsonPage.Hilight[0] = parentJsonPage;  //we always have something here - so the player doesn't crash 

                //break position
                if (page.break_position != null && page.break_position > 0)
                {
                    jsonPage.BreakPos = page.break_position;
                }
                else
                {
                    jsonPage.BreakPos = null;
                }



                //animations
                List<JsonAnimation> animations = new List<JsonAnimation>();
                // Animation fields are copied one by one. A page with no animations gets an empty
                // array, not null.
                if (page.animations.Count > 0)
                {
                    foreach (BookPayloadAnimation bookPayLoadAnimation in page.animations)
                    {

                        var jsonAnimation = new JsonAnimation();
                        jsonAnimation.id = bookPayLoadAnimation.id;
                        jsonAnimation.animation_path = bookPayLoadAnimation.animation_path;
                        jsonAnimation.x = bookPayLoadAnimation.x;
                        jsonAnimation.y = bookPayLoadAnimation.y;
                        jsonAnimation.height = bookPayLoadAnimation.height;
                        jsonAnimation.width = bookPayLoadAnimation.width;
                        jsonAnimation.playpos = bookPayLoadAnimation.playpos;
                        jsonAnimation.duration = bookPayLoadAnimation.duration;
                        jsonAnimation.playOnHover = bookPayLoadAnimation.playOnHover;
                        jsonAnimation.playOnClick = bookPayLoadAnimation.playOnClick;

                        animations.Add(jsonAnimation);
                    }
                }

                jsonPage.Animations = animations.ToArray();

                pages.Add(jsonPage);

                pageCounter++;
            }

            bookData.Pages = pages.ToArray();

            p_callback(bookData);
        }

        /// <summary>
        /// Ignores progress values of 0 or below and any call made before GetAudioClip has created
        /// an AudioInfo. The value is written to both the AudioInfo and the public property.
        /// </summary>
        private void UpdateDownloadProgress(float progress)
        {
            if (progress > 0 && m_currentAudio != null)
            {
                m_currentAudio.DownloadedProgress = progress;
                CurrentAudioDownloadProgress = progress;
            }
        }

        public void GetAudioClip(string p_audioName, OnLoadedAudio p_callback)
        {
            var config = new SoundConfigParamObject();
            string rootCdnUrl = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl);
            // Root and name are joined with no separator (unlike the bundle URLs), so the
            // separator must already be part of one of them.
            string audioPath = rootCdnUrl + p_audioName;
            Debug.Log("Audio path: " + audioPath);
            config.m_pathToClip = audioPath;
            config.m_isPlayOnAwake = false;
            config.m_downloadProgressCallback += UpdateDownloadProgress;
            // The clip is streamed and does not play on load, so progress reports arrive through
            // UpdateDownloadProgress while it downloads.
            config.m_isStreamed = true;
            config.m_groupType = AudioGroupType.VIDEO_AUDIO;

            CurrentAudioDownloadProgress = 0;

            // Created before PreloadSound so that progress callbacks fired during the download
            // update this new object.
            m_currentAudio = new AudioInfo();

            UnityAudioPlayerController.instance.PreloadSound(config, (success, id) =>
            {
                // The id is assigned, and the callback runs, whatever the success flag says.
                m_currentAudio.Id = id;

                p_callback(m_currentAudio);
            });
        }


        /// <summary>
        /// When no book bundle is loaded, the method returns without invoking p_callback. Otherwise
        /// the texture is loaded synchronously by asset name.
        /// </summary>
        public void GetTexture(string str, OnLoadedTexture p_callback)
        {
            if (BookBundle == null)
                return;

            p_callback(BookBundle.LoadAsset<Texture>(str));
        }

        public bool IsLowEndDevice()
        {
            // Both limits must hold: systemMemorySize is in megabytes and maxTextureSize in
            // pixels. 512 MB with a 2048 maximum gives true; 1024 MB gives false.
            if (SystemInfo.systemMemorySize <= 512 && SystemInfo.maxTextureSize < 4096)
                return true;
            else return false;
        }

        /// <summary>
        /// Releases the book bundle, the glossary bundle and the current audio, then clears
        /// instance so Create builds a new component.
        /// </summary>
        private void OnDestroy()
        {
            UnloadBundle();
            UnloadGlossaryBundle();
            UnloadAudio();

            instance = null;
        }
    }
}
