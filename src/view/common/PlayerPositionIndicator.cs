/*
 * Shows up to three position codes as badges on the prefab's pos1 to pos3 transforms. Each badge's
 * child image is coloured by role group: midfield, defence, striker or keeper. Badges with no
 * matching position are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace view.common
{
  [RequireComponent(typeof(PrefabInstance))]
  public class PlayerPositionIndicator : MonoBehaviour
  {
    [HideInInspector]
    [PrefabInstanceField("pos1")]
    public Transform pos1;

    [HideInInspector]
    [PrefabInstanceField("pos2")]
    public Transform pos2;

    [HideInInspector]
    [PrefabInstanceField("pos3")]
    public Transform pos3;

    private Color gkColor = Color.green;
    private Color dfColor = Color.cyan;
    private Color mdColor = Color.blue;
    private Color fwColor = Color.red;

    public void show(List<string> positions)
    {
      Transform[] badges = new Transform[] { pos1, pos2, pos3 };

      // These parses overwrite the initial field colours on every call, so the colours set at the
      // fields are never shown.
      ColorUtility.TryParseHtmlString("#3B67E6FF", out gkColor);
      ColorUtility.TryParseHtmlString("#1F8511FF", out dfColor);
      ColorUtility.TryParseHtmlString("#E27410FF", out mdColor);
      ColorUtility.TryParseHtmlString("#D01818FF", out fwColor);

      // Always three passes, one per badge. Positions past the third are ignored, and badges past
      // the list's end are hidden.
      for(int i = 0; i < 3; i++)
      {
        if(positions.Count <= i)
        {
          badges[i].gameObject.SetActive(false);
        }
        else
        {
          badges[i].gameObject.SetActive(true);
          badges[i].GetComponentInChildren<Text>().text = positions[i];

          // An unlisted code shows its text but keeps the image's previous colour.
          switch(positions[i])
          {
            case("AMC"):
            case("AMR"):
            case("AML"):
            case("MC"):
            case("ML"):
            case("MR"):
              badges[i].GetComponentInChildren<Image>().color = mdColor;
              break;
            case("DC"):
            case("DL"):
            case("DR"):
            case("DMC"):
            case("DMR"):
            case("DML"):
              badges[i].GetComponentInChildren<Image>().color = dfColor;
              break;
            case("ST"):
              badges[i].GetComponentInChildren<Image>().color = fwColor;
              break;
            case("GK"):
              badges[i].GetComponentInChildren<Image>().color = gkColor;
              break;
          }
        }
      }
    }
  }
}
