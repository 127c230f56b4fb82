/*
 * A selectable list row for one player. Awake hooks the row's Toggle so that turning it on reports
 * the row through onSelect. Start joins the parent ToggleGroup and fills the texts, the condition
 * bar, the stars, up to three position badges and the status icons from playerData. The data is
 * read only once, in Start, so playerData must be set before then. OnDestroy drops the callback
 * and the toggle listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;

namespace view.common
{
  public class PlayerListItem : MonoBehaviour
  {
    public delegate void SelectDelegate(PlayerListItem item);
    /// <summary>
    /// Called with this row only when its toggle turns on; turning it off calls nothing.
    /// </summary>
    public SelectDelegate onSelect;

    /// <summary>
    /// Must be assigned before Start runs; later changes to it are not shown.
    /// </summary>
    [HideInInspector]
    public Player playerData;

    public Text nameTxt;
    public Text numberTxt;
    public Text ageTxt;
    public Slider conditionSlider;
    /// <summary>
    /// Start indexes entries 0 to 2 whenever the array is non-empty, so a non-empty array needs at
    /// least three images.
    /// </summary>
    public Image[] roleImgs = new Image[3];
    public Image[] starImgs = new Image[5];
    public Sprite gkRole;
    public Sprite dfRole;
    public Sprite mdRole;
    public Sprite stRole;

    public Sprite moraleLow;
    public Sprite moraleHigh;
    public Sprite moraleSemiHigh;
    public Sprite moraleNormal;

    public Sprite cardYellow;
    public Sprite cardRed;

    public Image healthImg;
    public Image warningImg;
    public Image moraleImg;
    public Image unableImg;
    public Image cardImg;

    private void Awake()
    {
      gameObject.GetComponent<Toggle>().onValueChanged.AddListener(delegate { onSelected(); });
    }

    void Start()
    {
      // With the parent ToggleGroup assigned, turning this row on turns its siblings off.
      gameObject.GetComponent<Toggle>().group = gameObject.GetComponentInParent<ToggleGroup>();

      ageTxt.text = playerData.age.ToString();
      nameTxt.text = playerData.name.ToString();
      numberTxt.text = playerData.number.ToString();

      if(conditionSlider != null)
      {
        conditionSlider.value = playerData.condition;

        Color barColor;

        // Three bands share one colour for background and fill: 75 and up, 40 to below 75, and
        // below 40. For example, 40 takes the middle colour and 39.5 takes the last.
        if(conditionSlider.value >= 75)
        {
          ColorUtility.TryParseHtmlString("#7CC843FF", out barColor);
        }
        else if(conditionSlider.value < 75 && conditionSlider.value >= 40)
        {
          ColorUtility.TryParseHtmlString("#C8C343FF", out barColor);
        }
        else
        {
          ColorUtility.TryParseHtmlString("#C84343FF", out barColor);
        }

        conditionSlider.transform.Find("Background").GetComponent<Image>().color = barColor;
        conditionSlider.transform.Find("Fill Area/Fill").GetComponent<Image>().color = barColor;
      }

      // The divisor is integer division of 100 by the star count: five stars give 20, so quality
      // 80 lights 4 stars; three stars give 33.
      int activeStars = (int)Mathf.Round(playerData.quality / (100 / starImgs.Length));

      if(starImgs.Length > 0)
      {
        for(int i = 0; i < starImgs.Length; i++)
        {
          if(i < activeStars)
          {
            starImgs[i].gameObject.SetActive(true);
          }
          else
          {
            starImgs[i].gameObject.SetActive(false);
          }
        }
      }

      if(roleImgs.Length > 0)
      {
        // Only the first three positions get badges; a missing position hides its badge. An
        // unlisted code still sets the text but keeps the badge's current sprite.
        for(int j = 0; j < 3; j++)
        {
          if(playerData.positions.Count > j)
          {
            roleImgs[j].GetComponentInChildren<Text>().text = playerData.positions[j];

            switch(playerData.positions[j])
            {
              case("AMC"):
              case("AMR"):
              case("AML"):
              case("MC"):
              case("ML"):
              case("MR"):
                roleImgs[j].sprite = mdRole;
                break;
              case("DC"):
              case("DL"):
              case("DR"):
              case("DMC"):
              case("DMR"):
              case("DML"):
                roleImgs[j].sprite = dfRole;
                break;
              case("ST"):
                roleImgs[j].sprite = stRole;
                break;
              case("GK"):
                roleImgs[j].sprite = gkRole;
                break;
            }
          }
          else
          {
            roleImgs[j].gameObject.SetActive(false);
          }
        }
      }

      if(healthImg != null)
      {
        // Any health below 100 shows the health icon.
        if(playerData.health < 100)
        {
          healthImg.gameObject.SetActive(true);
        }
        else
        {
          healthImg.gameObject.SetActive(false);
        }
      }

      if(warningImg != null)
      {
        // The warning icon is always hidden here.
        warningImg.gameObject.SetActive(false);
      }

      if(moraleImg != null)
      {
        // Bands: below 25 low, 25 to 49 normal, 50 to 74 semi-high, 75 and up high.
        if(playerData.morale < 25)
        {
          moraleImg.sprite = moraleLow;
        }
        else if(playerData.morale < 50)
        {
          moraleImg.sprite = moraleNormal;
        }
        else if(playerData.morale < 75)
        {
          moraleImg.sprite = moraleSemiHigh;
        }
        else
        {
          moraleImg.sprite = moraleHigh;
        }
      }

      if(unableImg != null)
      {
        unableImg.gameObject.SetActive(playerData.unable);
      }

      if(cardImg != null)
      {
        // 0 hides the card. 1 shows yellow and 2 shows red; any other non-zero value shows the
        // card with whatever sprite it already has.
        if(playerData.cardStat == 0)
        {
          cardImg.gameObject.SetActive(false);
        }
        else
        {
          cardImg.gameObject.SetActive(true);

          if(playerData.cardStat == 1)
          {
            cardImg.sprite = cardYellow;
          }
          else if(playerData.cardStat == 2)
          {
            cardImg.sprite = cardRed;
          }
        }
      }
    }

    private void OnDestroy()
    {
      onSelect = null;
      // This clears every listener on the toggle, not only the one added in Awake.
      gameObject.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
    }

    private void onSelected()
    {
      // Checking isOn keeps the callback from firing when the toggle is switched off.
      if(gameObject.GetComponent<Toggle>().isOn && onSelect != null)
      {
        onSelect(this);
      }
    }
  }
}
