/*
 * Creates the version label. Create instantiates the prefab from UIMainManager.m_uiPrefabs,
 * parents it under the object named CONTAINER_NAME, has Initialize write VERSION_NUMBER into the
 * Text component on that object, and renames the instance to INSTANCE_NAME. It then returns the
 * UIVersionNumber component.
 */
using CYDAVIK.BookPlayerUI.V1.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIVersionNumber : MonoBehaviour
{
    public const string PREFAB_NAME = "version_prefab_bookplayer";
    private const string CONTAINER_NAME = "RootContainer_Bookplayer";
    private const string INSTANCE_NAME = "VersionNumber";
    private const string VERSION_NUMBER = "v0.0.24";

    public static UIVersionNumber Create(Transform p_parent)
    {
        GameObject goInstance = (GameObject) Instantiate(
            UIMainManager.m_uiPrefabs.m_uiVersionNumber);

        goInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false); 

        goInstance.GetComponent<UIVersionNumber>().Initialize();
             
        goInstance.name = INSTANCE_NAME;

        return goInstance.GetComponent<UIVersionNumber>();
    }
    
    public void Initialize()
    {
        GetComponent<Text>().text = VERSION_NUMBER;
    }
}
