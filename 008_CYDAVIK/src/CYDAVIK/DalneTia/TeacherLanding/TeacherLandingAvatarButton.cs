/*
 * Runs one avatar button on the teacher landing page, which shows a teacher or a student with a
 * name and an image. The image is either a downloaded avatar or a default figure chosen by gender.
 * One of the InitAvatarButton overloads has to run before a click, because OnButtonClicked passes
 * the stored info to TeacherLandingPage.ChangeUser and then sends an analytics click. Only teacher
 * buttons show a selection mark. The last clicked button object is kept in a static field that
 * every instance shares.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.StudentHomepage.V1;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	[ButtonHandlerClass("TeacherLandingAvatarButton")]
	public class TeacherLandingAvatarButton : ButtonHandler 
	{
		[SerializeField]
		private GameObject m_avatarObject;

		[SerializeField]
		private UnityEngine.UI.Image m_avatarImage;
		
		[SerializeField]
		private GameObject m_defaultBoy;

		[SerializeField]
		private GameObject m_defaultGirl;

		[SerializeField]
		private GameObject m_selectedObj;

		[SerializeField]
		private UnityEngine.UI.Text m_nameUIText;
		
		[SerializeField]
		private TMPro.TextMeshProUGUI m_name;
		
		private bool m_isTeacher;
		/// <summary>
		/// Initialization sets only the info field that matches m_isTeacher; the other one stays
		/// unset.
		/// </summary>
		private TeacherInfo m_teacherInfo;
		private StudentInfo m_studentInfo;
		
		/// <summary>
		/// A downloaded sprite whose texture is at most this many pixels in both width and height
		/// is ignored, and the current image stays.
		/// </summary>
		private readonly int m_spriteMinSize = 8;

		/// <summary>
		/// Being static, this is shared by every instance; it holds the sender of the most recent
		/// click.
		/// </summary>
		private static UnityEngine.GameObject m_currentUserObject;
		
		/// <summary>
		/// Initialize the user button with information from the teacher
		/// </summary>
		/// <param name="p_userData">User data.</param>
		public void InitAvatarButton(TeacherInfo p_userData)
		{
			m_teacherInfo = p_userData;

			if (m_name != null)
			{
				m_name.text = p_userData.m_username;		
			}

			if (m_nameUIText != null)
			{
				m_nameUIText.text = p_userData.m_username;
			}
			
			m_isTeacher = true;
			
			// Marks this button as selected when its teacher id matches the current user's id.
			if (m_teacherInfo.m_id == UserDataManager.instance.GetCurrentUser().m_id)
			{
				m_selectedObj.SetActive(true);
			}

			//populate avatar, gender
			if (!String.IsNullOrEmpty(p_userData.m_avatar))
			{
				// With an avatar path, both default figures are hidden and the image is requested
				// from the CDN root plus "/" plus the path. The sprite arrives later in
				// OnAvatarDownloaded.
				m_defaultGirl.SetActive(false);
				m_defaultBoy.SetActive(false);
				
				m_avatarObject.SetActive(true);
				
				WebServicesWrapper.instance.GetAsset<Sprite>(
					new LoadWebAssetRequest<Sprite>
					{
						m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + "/" + p_userData.m_avatar,
						m_callback = OnAvatarDownloaded
					}
				); 
			}
			else
			{
				// Without an avatar, a gender of exactly "F" or "female" (case-sensitive) shows
				// the girl figure, and any other value shows the boy.
				bool isGirl = p_userData.m_gender.Equals("F") || p_userData.m_gender.Equals("female");
				m_defaultGirl.SetActive(isGirl);
				m_defaultBoy.SetActive(!isGirl);
			}
		}
		
		/// <summary>
		/// Initialize the user button with information from the student
		/// </summary>
		/// <param name="p_userData">User data.</param>
		public void InitAvatarButton(StudentInfo p_userData)
		{
			m_studentInfo = p_userData;

			if (m_name != null)
			{
				m_name.text = p_userData.m_username;		
			}

			if (m_nameUIText != null)
			{
				m_nameUIText.text = p_userData.m_username;
			}

			m_isTeacher = false;

			//populate avatar, gender
			if (!String.IsNullOrEmpty(p_userData.m_avatar))
			{
				m_defaultGirl.SetActive(false);
				m_defaultBoy.SetActive(false);
				
				m_avatarObject.SetActive(true);
				
				WebServicesWrapper.instance.GetAsset<Sprite>(
					new LoadWebAssetRequest<Sprite>
					{
						m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + "/" + p_userData.m_avatar,
						m_callback = OnAvatarDownloaded
					}
				); 
			}
			else
			{
				bool isGirl = p_userData.m_gender.Equals("F") || p_userData.m_gender.Equals("female");
				m_defaultGirl.SetActive(isGirl);
				m_defaultBoy.SetActive(!isGirl);
			}
		}

		public void Select(bool state, GameObject sender = null)
		{
			// Student buttons ignore this call, so only teacher buttons get a selection mark.
			if (m_isTeacher)
			{
				// Every TeacherLandingAvatarButton under the parent is unmarked first, and then
				// this one takes the requested state.
				GameObject teacherView = transform.parent.gameObject;
				TeacherLandingAvatarButton[] items = teacherView.GetComponentsInChildren<TeacherLandingAvatarButton>();
			
				foreach (TeacherLandingAvatarButton item in items) 
				{
					item.m_selectedObj.SetActive(false);
				}

				m_selectedObj.SetActive(state);
				if (sender != null) 
				{
					m_currentUserObject = sender;
				}
				else
				{
					Debug.Log("Null object selected");
				}
			}
		}
		
		private void OnAvatarDownloaded(bool success, Sprite avatar, LoadWebAssetRequest<Sprite> request)
		{
			if (success)
			{
                // Example: a 4x4 texture is dropped, while an 8x16 one is kept because one of its
                // sides is larger than 8.
                if (avatar.texture.width > m_spriteMinSize || avatar.texture.height > m_spriteMinSize)
                {
                    m_avatarImage.sprite = avatar;
                }
			}
			else
			{
				// A failure is only logged: the avatar object is already active and the default
				// figures are hidden, so the image stays as it was.
				if (m_isTeacher)
				{
					Debug.Log("Avatar image not found for " + m_teacherInfo.m_username + " | of id " + m_teacherInfo.m_id + " | and url " + m_teacherInfo.m_avatar);
				}
				else
				{
					Debug.Log("Avatar image not found for " + m_studentInfo.m_username + " | of id " + m_studentInfo.m_id + " | and url " + m_studentInfo.m_avatar);
				}
			}
		}
		
		public override void OnButtonClicked( GameObject sender ) 
		{
			// The page is looked up on each click and used below without a null check, so it has
			// to exist in the scene.
			TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();

			if(m_currentUserObject != null)
			{
				// The previously clicked button is deselected through its Select, and then the
				// static reference moves to this sender.
				m_currentUserObject.GetComponent<TeacherLandingAvatarButton>().Select(false, sender);
				m_currentUserObject = sender;
			}else
			{
				m_currentUserObject = sender;
			}
			// Teacher buttons mark themselves selected before changing user, while student buttons
			// only change user.
			if (m_isTeacher)
			{
				Select(true, sender);
				teacherLandingPage.ChangeUser(m_teacherInfo);
			}
			else
			{
				teacherLandingPage.ChangeUser(m_studentInfo);
			}

			TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
			// Reports the page's linked-account state and whether this button was for a teacher,
			// after ChangeUser has run.
			analytics.SendAnalyticsAvatarClicked(teacherLandingPage.IsLinkedAccount(), m_isTeacher);
		}
	}
}
