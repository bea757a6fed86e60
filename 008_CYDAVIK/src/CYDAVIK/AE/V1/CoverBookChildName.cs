/*
 * Puts the current user's first name into a text object at a fixed child path when Start calls
 * Init. GetResult returns null, so this screen gives no answer.
 */
using UnityEngine;
using TMPro;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.AE.V1
{
  public class CoverBookChildName : CustomQuestionLogic
  {

    TextMeshProUGUI ChildNameTextObject;
    readonly string ChildNameObjectName = "ImageContainer/mask_image/image/ChildNameText";

    private void Start()
    {
      Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Init()
    {
      base.Init();
      ChildNameTextObject = transform.Find(ChildNameObjectName).GetComponent<TextMeshProUGUI>();
      ChildNameTextObject.text = UserDataManager.instance.GetCurrentUser().m_firstname;

    }

    public override string GetResult()
    {
      return null;
    }


  }

}
