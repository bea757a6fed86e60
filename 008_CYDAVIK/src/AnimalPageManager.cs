/*
 * Builds one animal's page. A JSON text asset from Resources, named by the animal id, is parsed
 * with Newtonsoft.Json into an Animal with its facts. The facts go to FactPlayer, and a background
 * prefab named after the id is handed to the background manager. Start opens the flamingo page,
 * and the next and previous buttons step through the current animal's m_animals list with
 * wraparound. Every load step runs synchronously, so all callbacks fire before InitPage returns.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class AnimalPageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If more than one manager exists, the last one to awaken is the one referenced
    /// here.
    /// </summary>
    public static AnimalPageManager instance;
    public AnimalBackgroundAnimationManager m_animalBGManager;
    public GameObject m_animalBGAnimPrefab;
    public Animal m_currentAnimal;
    /// <summary>
    /// Position within the current animal's m_animals list. It starts at 0 and only ChangeAnimal
    /// changes it.
    /// </summary>
    int m_currentAnimalIndex;
    
    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        InitPage("flamingo");
    }

    void InitPage(string animalId)
    {
        // Both are cleared before the reload, so if loading throws partway, the previous animal's
        // data is not left in place.
        m_currentAnimal = null;
        m_animalBGAnimPrefab = null;
        DownloadPageData(animalId, OnPageDataDownloaded);
    }

    void DownloadPageData(string p_animalID, System.Action<string> onDownloadedCallback)
    {
        // Resources.Load returns null for a missing asset, so an unknown id throws here when .text
        // is read.
        string test = Resources.Load<TextAsset>(p_animalID).text;
        OnPageDataDownloaded(test);
    }

    void OnPageDataDownloaded(string p_response)
    {
        
        var animalJson = JsonConvert.DeserializeObject<JsonAnimal>(p_response);
        // The array is sized from the JSON facts and filled in the same order, so fact i on the
        // page is fact i in the file.
        Fact[] jsonFacts = new Fact[animalJson.facts.Length];
        int i = 0;
        foreach(JsonFact jsonFact in animalJson.facts)
        {
            jsonFacts[i] = new Fact(jsonFact.text, jsonFact.voiceOver);
            i++;
        }
        // m_animals from the JSON is the list that ChangeAnimal later cycles through.
        m_currentAnimal = new Animal(animalJson.id, animalJson.name, animalJson.setting, animalJson.videoCameraButtonRO, animalJson.soundsButtonRO, animalJson.bookButtonRO, animalJson.artActivitiesButtonRO, animalJson.puzzlesButtonRO, animalJson.animals, jsonFacts);
        FactPlayer.instance.InitFactPlayer(m_currentAnimal.m_facts);
        DownloadAnimalBGAnimation(OnAnimalBGDownloaded);
    }

    void DownloadAnimalBGAnimation(System.Action onDownloadedCallback)
    {
        // For example, an id of flamingo loads the prefab "flamingo-bg-anim". A missing prefab
        // yields null, and that null is what InstantiateBGAnimation receives.
        m_animalBGAnimPrefab = Resources.Load<GameObject>(m_currentAnimal.m_id + "-bg-anim");
        onDownloadedCallback();
    }
    
    void OnAnimalBGDownloaded()
    {
        Debug.Log(m_animalBGAnimPrefab);
        m_animalBGManager.InstantiateBGAnimation(m_animalBGAnimPrefab);
    }

    public void OnAnimationButtonClick()
    {
        Debug.Log("onAnimationButtonClick");
        // The same button acts as a toggle: it pauses a playing background animation and resumes a
        // paused one.
        if (m_animalBGManager.IsPlaying())
        {
            m_animalBGManager.Pause();
        }
        else
        {
            m_animalBGManager.Play();
        }
    }

    void ChangeAnimal(bool isNext)
    {
        Debug.Log("ChangeAnimal");
        // An empty list leaves the current page unchanged.
        if (m_currentAnimal.m_animals.Length < 1)
        {
            return;
        }
        if (isNext)
        {
            m_currentAnimalIndex++;
            // Wraps forward. With 3 animals, index 2 becomes 3, which exceeds the last index 2, so
            // it resets to 0.
            if (m_currentAnimalIndex > m_currentAnimal.m_animals.Length-1)
            {
                m_currentAnimalIndex = 0;
            }
        }
        else
        {
            m_currentAnimalIndex--;
            // Wraps backward: index 0 becomes -1 and is set to the last index. The upper-bound
            // test also pulls back an index left too high by a longer list from an earlier animal.
            if (m_currentAnimalIndex < 0 || m_currentAnimalIndex > m_currentAnimal.m_animals.Length-1)
            {
                m_currentAnimalIndex = m_currentAnimal.m_animals.Length-1;
            }
        }
        // The newly loaded animal's list then replaces the one indexed here, while the index
        // itself carries over.
        InitPage(m_currentAnimal.m_animals[m_currentAnimalIndex]);
    }

    #region Buttons functions
    public void OnArtActivitiesButtonClick()
    {

    }

    public void OnBookButtonClick()
    {

    }

    public void OnFactsButtonClick()
    {

    }

    public void OnFarmBarnButtonClick()
    {

    }

    public void OnGamesButtonClick()
    {

    }

    public void OnMusicButtonClick()
    {

    }

    public void OnPuzzlesButtonClick()
    {

    }

    public void OnSoundsButtonClick()
    {

    }

    public void OnZooMapButtonClick()
    {

    }

    public void OnNextAnimalButtonClick()
    {
        ChangeAnimal(true);
    }

    public void OnPreviousAnimalButtonClick()
    {
        ChangeAnimal(false);
    }
    #endregion
}
