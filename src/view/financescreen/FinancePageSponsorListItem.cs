/*
 * Displays one sponsorship offer as a list row. show() fills the title, description and benefit,
 * and picks the money or token icon. It labels and colours the sign button by whether the club has
 * already signed the offer. It also starts a coroutine that sets the sponsor image from a download
 * or from cached images.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using model.data.finance;
using view.common;
using BestHTTP;

namespace view.financescreen
{
	public class FinancePageSponsorListItem : MonoBehaviour
	{
		/// <summary>
		/// Must be assigned before show(), which reads it without a null check.
		/// </summary>
		[HideInInspector]
		public Sponsorship sponsorship;
		
		//VIEW COMPONENTS - ACCESSED IN EDITOR
		public Text titleTxt;
		public Text descTxt;
		public Text benefitTxt;
		public Image sponsorImg;
		public Image tokenImg;
		public Image moneyImg;
		public Button signBtn;

		public FinancePageSponsorListItem()
		{
		}

		public void show()
		{
			this.titleTxt.text = this.sponsorship.title;
			this.descTxt.text = this.sponsorship.desc;

			// A money benefit above zero takes precedence. Otherwise the token value is shown with
			// the token icon, even when it is zero.
			if (this.sponsorship.benefit_money > 0f)
			{
				this.benefitTxt.text = this.sponsorship.benefit_money.ToString ();
				this.tokenImg.gameObject.SetActive (false);
				this.moneyImg.gameObject.SetActive (true);
			}
			else
			{
				this.benefitTxt.text = this.sponsorship.benefit_token.ToString ();
				this.tokenImg.gameObject.SetActive (true);
				this.moneyImg.gameObject.SetActive (false);
			}


			StartCoroutine (this.loadThumImg ());

			Color signColor;
			// IndexOf returns -1 when the id is absent, so an index of 0 or more means the offer
			// is already signed. Disabling the Button component stops further clicks.
			if (GameManager.instance.clubProxy.myClub.signed_sponsorships.IndexOf (this.sponsorship.id) > -1) {
				signBtn.enabled = false;

				this.signBtn.GetComponent<SimpleBtn>().updateButtonText("SIGNED");
				ColorUtility.TryParseHtmlString("#EE8B32FF", out signColor);
			}
			else {
				this.signBtn.GetComponent<SimpleBtn>().updateButtonText("SIGN");
				ColorUtility.TryParseHtmlString("#FBBA2CFF", out signColor);
			}

			this.signBtn.GetComponent<SimpleBtn>().btn.targetGraphic.color = signColor;
		}

		void OnDestroy()
		{
			// This stops a thumbnail download still in progress.
			this.StopAllCoroutines ();
			this.signBtn.onClick.RemoveAllListeners ();
		}

		private IEnumerator loadThumImg()
		{

			if (!string.IsNullOrEmpty (this.sponsorship.thumb_url)) {
				
				System.Uri url = new System.Uri (GameManager.instance.settingsProxy.data.asset_url + "shared/" + this.sponsorship.thumb_url);

				HTTPRequest req = new HTTPRequest(url);

				req.Send();
				yield return this.StartCoroutine(req);

				// On failure the warning is logged and the current sprite stays. On success the
				// sprite takes a 400x200 rectangle from the downloaded texture, so the texture
				// needs to be at least that size.
				if(req.State != HTTPRequestStates.Finished || req.Response == null || !req.Response.IsSuccess) {
					DebugUtil.LogJS("loadThumb could not load: " + url, DebugTags.WARNING);
					req.Dispose();
					yield break;
				}

				this.sponsorImg.sprite = Sprite.Create (req.Response.DataAsTexture2D, new Rect (0, 0, 400, 200), Vector2.zero);

				req.Dispose();

			}
			else
			{
				this.sponsorImg.sprite = CachedImages.Sponsors [this.sponsorship.sponsor_img];
			}

		}

	}

}
