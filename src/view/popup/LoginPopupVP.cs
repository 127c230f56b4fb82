/*
 * Drives the account-linking popup for Facebook, Google Play and email. Awake takes the close
 * button from the shared PopupBack. Start sets localized placeholders on the mail inputs and wires
 * the buttons that open and close the mail login and register subpanels. The three *PanelControl
 * methods each switch a provider's login and logout buttons, image and description text to match
 * the user state passed in or held by GameManager. OnDestroy stops coroutines and clears the
 * button listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using view.common;
using model.data;
#pragma warning disable 0108
namespace view.popup
{
    public class LoginPopupVP : MonoBehaviour,IViewPresenter
    {			
		[HideInInspector]
		public Button closeBtn;
		public PopupBack popupBack;      
		[Space(5)]
		public Button fbLoginBtn;
        public Button mailLoginBtn;
        public Button mailRegisterBtn;
        public Button gameCenterLoginBtn;
		public Button googleLoginBtn;
		public Button fbLogutBtn;
		public Button googleLogoutBtn;
        public Button mailUpdateBtn;

        public Button loginPanelLoginBtn;
        public Button loginPanelLostPassBtn;
        public Button registerPanelSaveBtn; 

        public InputField loginPanelMailInput;
        public InputField loginPanelPassInput;
        public InputField registerPanelMailInput;
        public InputField registerPanelPassInput;
        public InputField registerPanelConfirmPassInput;
				
		[Space(5)]
		public Transform gameCenterPanel;
		public Transform googlePanel;
		public Transform fbPanel;
		public Transform mailPanel;
        public Transform loginMailPanel;
        public Transform registerMailPanel;

        [Space(5)]
        public Text facebookDescTxt;
        public Text mailDescTxt;
        public Text gameCenterDescTxt;
        public Text googleDescTxt;
        public Image facebookImg;
        public Image gameCenterImg;
        public Image googleImg;
        public ProfilePhoto facebookPhoto;

        void Awake()
        {
            // The close button lives on the shared PopupBack, and copying it in Awake means it is
            // set before OnDestroy clears its listeners.
            closeBtn = popupBack.closeBtn;            
        }

        // Use this for initialization
        void Start()
        {
            loginPanelMailInput.placeholder.GetComponent<Text>().text   = "ENTER_MAIL".Translate();
            loginPanelPassInput.placeholder.GetComponent<Text>().text   = "ENTER_PASSWORD".Translate();

            registerPanelMailInput.placeholder.GetComponent<Text>().text            = "ENTER_MAIL".Translate();
            registerPanelPassInput.placeholder.GetComponent<Text>().text            = "ENTER_PASSWORD".Translate();
            registerPanelConfirmPassInput.placeholder.GetComponent<Text>().text     = "ENTER_PASSWORD".Translate();

            mailLoginBtn.onClick.AddListener(() => {
                loginMailPanel.gameObject.SetActive(true);
            });

            mailRegisterBtn.onClick.AddListener(() => {
                registerMailPanel.gameObject.SetActive(true);
            });

            // The update button opens the same register panel, so changing an address goes through
            // the registration form.
            mailUpdateBtn.onClick.AddListener(()=>{
                registerMailPanel.gameObject.SetActive(true);
            });

            // Each subpanel closes through a child named "backLock". If no child has that name,
            // FindChild returns null and GetComponent throws here in Start.
            registerMailPanel.FindChild("backLock").GetComponent<Button>().onClick.AddListener(() => {
                registerMailPanel.gameObject.SetActive(false);
            });

            loginMailPanel.FindChild("backLock").GetComponent<Button>().onClick.AddListener(() => {
                loginMailPanel.gameObject.SetActive(false);
            });
        }

        void OnDestroy()
        {
            // Stopping coroutines first keeps a running loadUserImage from writing to an image
            // after the popup is gone.
            StopAllCoroutines();

			closeBtn.onClick.RemoveAllListeners();
            
            fbLoginBtn.onClick.RemoveAllListeners();

            mailLoginBtn.onClick.RemoveAllListeners();
            mailRegisterBtn.onClick.RemoveAllListeners();
           
            gameCenterLoginBtn.onClick.RemoveAllListeners();
            googleLoginBtn.onClick.RemoveAllListeners();
            fbLogutBtn.onClick.RemoveAllListeners();
            googleLogoutBtn.onClick.RemoveAllListeners();

            loginPanelLoginBtn.onClick.RemoveAllListeners();
            loginPanelLostPassBtn.onClick.RemoveAllListeners();

            registerPanelSaveBtn.onClick.RemoveAllListeners();
            
            mailUpdateBtn.onClick.RemoveAllListeners();
        }

		
        /// <summary>
        /// A null or empty fbId means no linked Facebook account: only the login button shows, with
        /// the not-logged text, and the method returns early. Otherwise the user's name fills the
        /// description, the logout button and photo show, and the photo loads from the fb_image_url
        /// of the club that getClubByUserId finds for user.id.
        /// </summary>
        public void facebookPanelControl(User user,string fbId)
        {            
			if(string.IsNullOrEmpty(fbId))
			{
				fbLoginBtn.gameObject.SetActive(true);
				fbLogutBtn.gameObject.SetActive(false);
				facebookPhoto.gameObject.SetActive(false);

                facebookDescTxt.text = "LOGIN_NOT_LOGGED".Translate();
				
				return;
			}

			DebugUtil.LogJS("LoginPopupVP facebookControl:: ",DebugTags.CHECK_POINT);
			facebookDescTxt.text = user.name;

			fbLoginBtn.gameObject.SetActive(false);
			fbLogutBtn.gameObject.SetActive(true);

			facebookPhoto.gameObject.SetActive(true);

			var myClub = GameManager.instance.clubProxy.getClubByUserId(user.id);

            facebookPhoto.loadFromURL(myClub.fb_image_url);
        }

        /// <summary>
        /// Does nothing unless socialManager reports Google Play as available, and then the panel
        /// keeps its previous state. Otherwise google_auth on the signed-in user chooses between
        /// the login state and the logout state; the logout state shows a welcome line followed by
        /// google_name on a new line.
        /// </summary>
        public void playGamesPanelControl()
        {            
			DebugUtil.LogJS("LoginPopupVP playGamesPanelControl init google_id:: "+GameManager.instance.userProxy.myUser.google_id,DebugTags.CHECK_POINT);

			if(GameManager.instance.socialManager.isPlatformAvailable(SocialPlatforms.GooglePlay))
			{
				if(!GameManager.instance.userProxy.myUser.google_auth)
				{
					googleLoginBtn.gameObject.SetActive(true);
					googleLogoutBtn.gameObject.SetActive(false);

                    googleDescTxt.text = "LOGIN_NOT_LOGGED".Translate();
					googleImg.gameObject.SetActive(false);
				}
				else
				{
					googleLoginBtn.gameObject.SetActive(false);
					googleLogoutBtn.gameObject.SetActive(true);

                    googleDescTxt.text = "WELCOME".Translate() + " \n" + GameManager.instance.userProxy.myUser.google_name;
					googleImg.gameObject.SetActive(true);
				}
			}
        }

        /// <summary>
        /// If the signed-in user has a non-empty email, the panel shows the address with only the
        /// update button. If the email is empty, it shows the no-mail text with the login and
        /// register buttons.
        /// </summary>
        public void mailPanelControl(User user)
        {
            if (GameManager.instance.userProxy.myUser.email.Length > 0)
            {
                mailDescTxt.text = "YOUR_EMAIL".Translate() + " \n " + user.email;
                mailUpdateBtn.gameObject.SetActive(true);

                mailLoginBtn.gameObject.SetActive(false);
                mailRegisterBtn.gameObject.SetActive(false);      
            }
            else
            {
                mailDescTxt.text = "LOGIN_NO_REGISTERED_MAIL".Translate();
                mailUpdateBtn.gameObject.SetActive(false);

                mailLoginBtn.gameObject.SetActive(true);
                mailRegisterBtn.gameObject.SetActive(true);     
            }     
        }

        /// <summary>
        /// Polls user.image every 0.1 s, up to 50 times (about 5 seconds). If the image is still
        /// null, it ends without touching img. Otherwise it wraps the whole texture in a sprite
        /// whose pivot is the bottom-left corner (Vector2.zero).
        /// </summary>
        IEnumerator loadUserImage(Image img,ILocalUser user)
        {
            int secuCount = 0;          
            while (user.image == null && secuCount < 50)
            {
                secuCount++;
                yield return new WaitForSeconds(0.1f);
            }

            if(user.image == null)
            {
                yield break;
            }

            img.sprite = Sprite.Create (
                user.image,
                new Rect(0, 0, user.image.width, user.image.height),
                Vector2.zero
            );
        }
    }
}
