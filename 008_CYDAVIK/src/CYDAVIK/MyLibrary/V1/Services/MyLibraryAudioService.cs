/*
 * Loads each clip once per relative path through the audio player controller, then replays it by
 * that path as its id until it is released. The first play builds a full URL from a domain root
 * read at construction and has the controller load and play a sound that is kept after playing.
 * Later plays reuse that sound by id. The set of loaded ids is the shared state: ReleaseAudio
 * drops one id, and the finalizer releases all that remain on the context the service was built
 * on.
 */
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using System.Collections.Generic;
using System.Threading;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.MyLibrary.V1.Services
{
    /// <summary>
    /// Fetches, plays and cleans up audio used in MyLibrary
    /// </summary>
    public class MyLibraryAudioService:IMyLibraryAudioService
    {
        private IWebServicesProviderWithCancel _webServicesProvider;
        private HashSet<string> _loadedAudioIds;
        private string[] _domainMap;
        private SynchronizationContext _mainContext;

        private MyLibraryAudioService(IWebServicesProviderWithCancel webServicesProvider)
        {
            _webServicesProvider = webServicesProvider;
            // Roots are read once here. LoadAndPlay picks one by the domain's integer value, so
            // positions 0, 1 and 2 map to the content root, the root and the real root.
            _domainMap = new string[] { _webServicesProvider.GetCdnContentRootUrl, _webServicesProvider.GetCdnRootUrl, _webServicesProvider.GetRealCdnRootUrl };
            _loadedAudioIds = new HashSet<string>();
            // This is null when the service is built on a thread without a context, and the
            // finalizer then releases nothing.
            _mainContext = SynchronizationContext.Current;
        }
        ~MyLibraryAudioService()
        {
            if (_mainContext == null)
                return;
            // The ids are copied so the posted callback does not read the set from another thread.
            var ids = new List<string>(_loadedAudioIds);
            // Posted from the finalizer thread to the context the service was created on.
            _mainContext.Post(_ =>
            {
                foreach(var id in ids)
                {
                    UnityAudioPlayerController.instance.ReleaseById(id);
                }
            }, null);
        }

        /// <summary>
        /// Play a library rollover sound
        /// </summary>
        /// <param name="relativePath"></param>
        public void PlayRolloverAudio(string relativePath, APIDomain domain)
        {
            LoadAndPlay(domain, relativePath, AudioGroupType.ROLLOVER_AUDIO);
        }

        public void ReleaseAudio(string relativePath)
        {
            if (_loadedAudioIds.Remove(relativePath))            
                UnityAudioPlayerController.instance.ReleaseById(relativePath);                
        }

        private void LoadAndPlay(APIDomain domain, string relativePath, AudioGroupType groupType)
        {
            // Add returns false for a known path, so only the first call loads. The id is the path
            // alone, so the domain is used only on that first call.
            if(_loadedAudioIds.Add(relativePath))
            {
                string domainStr = _domainMap[(int)domain] + "/";
                string fullPath = domainStr + relativePath;
                ConstructAndPlaySound(fullPath, groupType, relativePath, forceDestroyAfterPlay:false);
            }
            else
            {
                UnityAudioPlayerController.instance.PlaySoundById(relativePath);
            }               
        }

        private void ConstructAndPlaySound(string fullPath, AudioGroupType audioGroup, string uniqueId = null, string audioTag = null, bool forceDestroyAfterPlay = false)
        {
            SoundConfigParamObject config = new SoundConfigParamObject();

            config.m_isPlayOnLoad = false;
            config.m_isPlayOnAwake = false;
            // Sounds are destroyed after playing by default. A unique id or a tag keeps the sound,
            // and forceDestroyAfterPlay overrides both. From LoadAndPlay the id is set and force
            // is false, so the sound stays for PlaySoundById.
            config.m_destroyAfterPlaying = true;
            config.m_groupType = audioGroup;
            if (!string.IsNullOrEmpty(uniqueId))
            {
                config.m_uniqueId = uniqueId;
                config.m_destroyAfterPlaying = false;
            }
            if (!string.IsNullOrEmpty(audioTag))
            {
                config.m_tag = audioTag;
                config.m_destroyAfterPlaying = false;
            }
            if (forceDestroyAfterPlay)
            {
                config.m_destroyAfterPlaying = true;
            }

            config.m_pathToClip = fullPath;
            UnityAudioPlayerController.instance.PlaySound(config);

        }


    }
}
