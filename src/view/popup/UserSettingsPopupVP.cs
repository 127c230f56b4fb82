/*
 * Shows and saves the user's settings. init copies GameManager's userSettings into three sliders
 * and the quality index, and adds click triggers so each slider flips between 0 and 1. It also
 * wires the contact button to open a mail, shows the dev label and current language, then calls
 * updateDescs. updateDescs rewrites the status texts and saves, so every toggle is stored at once.
 * OnDestroy clears the listeners and triggers.
 */
using UnityEngine;
using view.common;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using model.data;

namespace view.popup
{
	public class UserSettingsPopupVP : MonoBehaviour
	{
		[HideInInspector]
		public Button closeBtn;
		[HideInInspector]
		public string[] qualityStrs;
		[HideInInspector]
		public int quality;
		public PopupBack popupBack;
		public ScrollRect scrollView;
		public Slider musicSlider;
		public Slider notifSlider;
		public Slider soundSlider;
		public Text langDescTxt,vibrationDescTxt,musicDescTxt,soundDescTxt;
		public Text versionTxt,devTxt;
		public Image langIconImg;
		public Text langTitleTxt,qualityTitleTxt,userIdTxt;
		public Button changeLangBtn,changeQualityBtn;	
		public SimpleBtn contactBtn;	
		
		UserSettings userSettings;
		void Awake()
		{
			closeBtn = popupBack.closeBtn;
			// The order of this array matters: updateDescs uses quality as an index into it, so 0,
			// 1 and 2 map to the LOW, MEDIUM and HIGH keys and any other value throws.
			qualityStrs = new string[]{"LOW","MEDIUM","HIGH"};

		}

		public void init()
		{
			// init must run before any slider click or updateDescs call, because both use the
			// userSettings assigned here.
			userSettings = GameManager.instance.userSettings;


            musicSlider.value = userSettings.musicOn;
            notifSlider.value = userSettings.notifOn;
            soundSlider.value = userSettings.soundOn;

			quality = userSettings.quality;

            // Toggles arrive through EventTrigger PointerClick entries, so each slider needs an
            // EventTrigger component, otherwise GetComponent returns null and this line throws.
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((eventData) => { onSliderChanged(musicSlider); });
            musicSlider.GetComponent<EventTrigger>().triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((eventData) => { onSliderChanged(notifSlider); });
            notifSlider.GetComponent<EventTrigger>().triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((eventData) => { onSliderChanged(soundSlider); });
            soundSlider.GetComponent<EventTrigger>().triggers.Add(entry);

            contactBtn.GetComponent<Button>().onClick.AddListener(() =>
			{
				// The club name, username and user id go in the mail body, escaped for use in a
				// URL (a space as %20, since a mail client shows '+' as it is), so support can
				// identify the account.
				string emailSubject = WWW.EscapeURL("==== " + "DONT_REMOVE_HERE".Translate() + " ====\n---------------------\n"+GameManager.instance.clubProxy.myClub.name+ "\n" + GameManager.instance.userProxy.myUser.username + "\n" + GameManager.instance.userProxy.myUser.id  +"\n--------------------- \n\n\n" ).Replace("+", "%20");
				Application.OpenURL("mailto:support@studio.example"+ "?body=" + emailSubject);
			});

			// devTxt shows only when the current config is flagged as development.
			if(GameManager.instance.config.current.isDevelopment)
			{
				devTxt.gameObject.SetActive(true);
			}
			else
			{
				devTxt.gameObject.SetActive(false);
			}

            showCurrentLang(LocalizationManager.instance.currentLocal);

            updateDescs();
        }

        void OnDestroy()
		{			
			closeBtn.onClick.RemoveAllListeners();
			changeLangBtn.onClick.RemoveAllListeners();
			changeQualityBtn.onClick.RemoveAllListeners();
			contactBtn.GetComponent<Button>().onClick.RemoveAllListeners();

			musicSlider.GetComponent<EventTrigger>().triggers.Clear();
			notifSlider.GetComponent<EventTrigger>().triggers.Clear();
			soundSlider.GetComponent<EventTrigger>().triggers.Clear();
		}
     
        void showCurrentLang(LocalizationData data)
        {
            langTitleTxt.text = data.title;

            // A flag name missing from CachedImages leaves the previous sprite in place instead of
            // throwing.
            if (CachedImages.flags.ContainsKey(data.flagName))
            {
                langIconImg.sprite = CachedImages.flags[data.flagName];
            }
        }
        
        /// <summary>
        /// Any nonzero value counts as on and becomes 0, and zero becomes 1: 1 gives 0, 0 gives 1,
        /// and 0.5 gives 0. This overwrites whatever the pointer set, then refreshes the texts and
        /// saves.
        /// </summary>
        void onSliderChanged(Slider slider)
        {
            slider.value = System.Convert.ToInt16(!System.Convert.ToBoolean(slider.value));
            updateDescs();
        }

        public void updateDescs()
        {
            if (musicSlider.value == 0)
            {
                musicDescTxt.text = "BACKGROUND_MUSIC_STAT".Translate(new string[] { "DISABLED".Translate() });
            }
            else
            {
                musicDescTxt.text = "BACKGROUND_MUSIC_STAT".Translate(new string[] { "ENABLED".Translate() });
            }
            if (soundSlider.value == 0)
            {
                soundDescTxt.text = "SOUND_STAT".Translate(new string[] { "DISABLED".Translate() });
            }
            else
            {
                soundDescTxt.text = "SOUND_STAT".Translate(new string[] { "ENABLED".Translate() });
            }
            if (notifSlider.value == 0)
            {
                vibrationDescTxt.text = "NOTIF_STAT".Translate(new string[] { "DISABLED".Translate() });
            }
            else
            {
                vibrationDescTxt.text = "NOTIF_STAT".Translate(new string[] { "ENABLED".Translate() });
            }

			qualityTitleTxt.text = qualityStrs[quality].Translate();

            // Slider values are cast to int before saving, and this runs on every updateDescs
            // call, including the one at the end of init.
            userSettings.save((int)musicSlider.value, (int)notifSlider.value, (int)soundSlider.value,quality);
        }
	}
}
