/*
 * Shows the static match details and both lineups: stadium name, attendance, weather, a downloaded
 * stadium picture, scores, and eleven tinted player markers per side on two pitch panels. init
 * must run before updatePage, since it creates the marker pools that updateLineups indexes.
 * updatePage stores the match and fixture and fills the fixed fields. updateViaChanges refreshes
 * scores and marker positions from the fixture's formations. The stadium picture is fetched by a
 * coroutine over HTTP and replaces the image sprite only when the request finishes.
 */
using BestHTTP;
using model.data.ground;
using model.data.league;
using model.data.match;
using model.data.team;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace view.matchscreen
{
    public class MatchDetailsPageVP : MonoBehaviour, IViewPresenter
    {
        public Sprite weatherSunny;
        public Sprite weatherPartCloudy;
        public Sprite weatherCloudy;
        public Sprite weatherRainy;
        public Sprite weatherHeavyRainy;
        public Sprite weatherSnowy;

        public Image stadImg;
        public Text stadNameTxt;
        public Text attendanceValueTxt;
        public Slider attendanceSlider;
        public Text supporterCountTxt;
        public Text wheatherTxt;
        public Image wheatherImg;
        public Text homeScoreTxt;
        public Text visitorScoreTxt;
        public Image pitchPlayerSample;
        public GameObject homePitch;
        public GameObject visitorPitch;

        Match _match;
        Fixture _fixture;

        /// <summary>
        /// Eleven markers each, indexed like the formation lists, so marker i always shows
        /// formation entry i.
        /// </summary>
        List<Image> _pitchPlayerHomePool; // all linesup players
        List<Image> _pitchPlayerVisitorPool;

        public void init()
        {
            pitchPlayerSample.gameObject.SetActive(false);

            _pitchPlayerHomePool = new List<Image>();
            _pitchPlayerVisitorPool = new List<Image>();
            createLinesup(true);
            createLinesup(false);
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }

        public void updatePage(Match match, Fixture fixture)
        {
            _match = match;
            _fixture = fixture;

            stadNameTxt.text = match.stadium_name;
            // The text is shown even for zeros, but the slider is set only when both values are
            // positive, so it never divides by zero. For example, 15000 of 30000 gives 0.5; with a
            // capacity of 0 the slider keeps its previous value.
            attendanceValueTxt.text = match.attendance + " / " + match.stadium_capacity;
            if(match.attendance > 0 && match.stadium_capacity > 0)
                attendanceSlider.value = (float)match.attendance / match.stadium_capacity;

            StartCoroutine(loadStadImg(match.homeTeamObj.clubObj.stadBuildingObj));

            // A weather type not listed here keeps the previous sprite.
            switch (_match.weather_type)
            {
                case Match.TYPE_WEATHER_SUNNY:
                    wheatherImg.sprite = weatherSunny;
                    break;

                case Match.TYPE_WEATHER_PARTIALLY_CLOUDY:
                    wheatherImg.sprite = weatherPartCloudy;
                    break;

                case Match.TYPE_WEATHER_CLOUDY:
                    wheatherImg.sprite = weatherCloudy;
                    break;

                case Match.TYPE_WEATHER_RAINY:
                    wheatherImg.sprite = weatherRainy;
                    break;

                case Match.TYPE_WEATHER_HEAVY_RAINY:
                    wheatherImg.sprite = weatherHeavyRainy;
                    break;

                case Match.TYPE_WEATHER_SNOWY:
                    wheatherImg.sprite = weatherSnowy;
                    break;
            }

            wheatherTxt.text = _match.weather_temp + " C";

            updateViaChanges();
        }

        public void updateViaChanges(List<string> changes = null)
        {
            homeScoreTxt.text = _match.home_score.ToString();
            visitorScoreTxt.text = _match.visitor_score.ToString();

            updateLineups(_fixture.home_formation, true);
            updateLineups(_fixture.visitor_formation, false);
        }

        /// <summary>
        /// Creates eleven markers for one side from the hidden sample and parents them to that
        /// side's pitch. It resets their scale and position and tints them red for home or blue for
        /// visitor. Until updateLineups moves them, all markers sit at the pitch origin.
        /// </summary>
        void createLinesup(bool isHome)
        {
            Image newImg;
            Color markerColor;
            for (int i = 0; i < 11; i++)
            {
                newImg = Instantiate(pitchPlayerSample);
                if (isHome)
                {
                    _pitchPlayerHomePool.Add(newImg);
                    newImg.transform.SetParent(homePitch.transform);
                    ColorUtility.TryParseHtmlString("#A02323FF", out markerColor); // temp 
                }
                else
                {
                    _pitchPlayerVisitorPool.Add(newImg);
                    newImg.transform.SetParent(visitorPitch.transform);
                    ColorUtility.TryParseHtmlString("#2F61CBFF", out markerColor); // temp
                }
                newImg.gameObject.SetActive(true);
                newImg.transform.localScale = Vector3.one;
                newImg.transform.localPosition = Vector3.zero;
                newImg.color = markerColor;

            }
        }

        /// <summary>
        /// An empty formation list leaves the markers where they are. Otherwise the first eleven
        /// entries are read and entry i moves marker i. An entry with player_id -1 is skipped, and
        /// its marker keeps its last position and number.
        /// </summary>
        void updateLineups(List<Formation> teamFormation, bool isHome)
        {
            if (teamFormation.Count == 0)
                return;

            Formation formation;
            Image playerImg;
            for(int i = 0; i < 11; i++)
            {
                formation = teamFormation[i];
                if (formation.player_id == -1)
                    continue;

                if (isHome)
                    playerImg = _pitchPlayerHomePool[i];
                else
                    playerImg = _pitchPlayerVisitorPool[i];
                // The marker label is the shirt number looked up by player id.
                playerImg.GetComponentInChildren<Text>().text = GameManager.instance.playerProxy.getDataById(formation.player_id).number.ToString();
                // Maps formation grid coordinates to a local pitch position: x is shifted by 2 and
                // spaced 85 apart starting at 80, y is spaced 65 apart starting at 45. For
                // example, x 1 and y 2 give (335, 175); x 0 and y 0 give (250, 45).
                playerImg.transform.localPosition = new Vector3((formation.x+2)*85 + 80, (formation.y*65)+45, 0);
            }
        }

        System.Collections.IEnumerator loadStadImg(BaseBuilding stadData)
        {
            // The path combines the asset base url with the home stadium building's type and
            // level, so each type and level pair has its own image.
            var url = new Uri(GameManager.instance.settingsProxy.data.asset_url + "shared/ground/" + stadData.type + "_" + stadData.level + ".png", UriKind.RelativeOrAbsolute);
            HTTPRequest req = new HTTPRequest(url);

            req.Send();
            // Waits until the request completes; any state other than Finished is logged and
            // leaves the sprite unchanged.
            yield return StartCoroutine(req);

            if (req.State != HTTPRequestStates.Finished)
            {
                DebugUtil.LogJS("MatchDetailsPageVP loadStadImg could not load: " + url, DebugTags.WARNING);
                req.Dispose();
                yield break;
            }

            // The sprite takes the 420 by 240 region at the texture's bottom-left corner, with its
            // pivot there, so the downloaded image must be at least that size.
            stadImg.sprite = Sprite.Create(req.Response.DataAsTexture2D, new Rect(0, 0, 420, 240), Vector2.zero);

            req.Dispose();
        }

    }
}
