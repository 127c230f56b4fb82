/*
 * Drives a radar chart of eight attribute scores for a player or team, plus per-attribute buttons
 * that open a detail popover. Callers load data through usePlayerData or useTeamData, which copy
 * the scores into fields and then call updateChart to rebuild the polygon. The click handlers
 * registered in Start read those same fields when clicked, so the popover reflects the most
 * recently loaded data. The goalkeeper flag decides whether the defence or the goalkeeping button
 * is visible, and which score fills the fifth chart axis.
 */
using UnityEngine;
using UnityEngine.UI;
using view.popover;
using model.data.team;

namespace view.common {
	[RequireComponent(typeof(PrefabInstance))]
	public class AttributeChart : MonoBehaviour {
		[HideInInspector, PrefabInstanceField("polygon")]
		public RadarPolygon polygon;
		[HideInInspector, PrefabInstanceField("back/def")]
		public Button defBtn;
		[HideInInspector, PrefabInstanceField("back/set")]
		public Button setBtn;
		[HideInInspector, PrefabInstanceField("back/pas")]
		public Button passBtn;
		[HideInInspector, PrefabInstanceField("back/sht")]
		public Button shootBtn;
		[HideInInspector, PrefabInstanceField("back/att")]
		public Button attackBtn;
		[HideInInspector, PrefabInstanceField("back/dri")]
		public Button dribblingBtn;
		[HideInInspector, PrefabInstanceField("back/spd")]
		public Button speedBtn;
		[HideInInspector, PrefabInstanceField("back/phy")]
		public Button physicBtn;
		[HideInInspector, PrefabInstanceField("back/gk")]
		public Button gkBtn;
		[HideInInspector, PrefabInstanceField("detailBtn")]
		public Button detailBtn;

		[HideInInspector]
		private bool _isGK = false;

		/// <summary>
		/// Divisor that maps raw scores onto the polygon's radius; with the default 100, a score of
		/// 75 becomes 0.75.
		/// </summary>
		[HideInInspector]
		public float relativeValue = 100.0f;
		[HideInInspector]
		public int defence;
		[HideInInspector]
		public int set;
		[HideInInspector]
		public int pass;
		[HideInInspector]
		public int shoot;
		[HideInInspector]
		public int attack;
		[HideInInspector]
		public int dribbling;
		[HideInInspector]
		public int speed;
		[HideInInspector]
		public int physic;
		[HideInInspector]
		public int gk;
		[HideInInspector]
		public int overall;

		/// <summary>
		/// Detailed attribute data, passed unchanged to the popover for single-attribute views.
		/// </summary>
		[HideInInspector]
		public AttributesData attrs;

		/// <summary>
		/// Each lambda reads its score field when clicked, not when registered, so buttons wired
		/// here stay correct after later data loads. The string keys select which attribute the
		/// popover describes.
		/// </summary>
		void Start() {
			defBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(defBtn.transform, "DEFENCE", defence);
			});
			setBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(setBtn.transform, "SET_PIECE", set);
			});
			passBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(passBtn.transform, "PASS", pass);
			});
			shootBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(shootBtn.transform, "SHOOT", shoot);
			});
			attackBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(attackBtn.transform, "ATTACK", attack);
			});
			dribblingBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(dribblingBtn.transform, "DRIBBLING", dribbling);
			});
			speedBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(speedBtn.transform, "SPEED", speed);
			});
			physicBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(physicBtn.transform, "PHYSICAL", physic);
			});
			gkBtn.GetComponent<Button>().onClick.AddListener(() => {
				show(gkBtn.transform, "GOAL_KEEPING", gk);
			});
			detailBtn.onClick.AddListener(() => {
				showOverall(detailBtn.transform);
			});
		}

		/// <summary>
		/// Axis order is fixed: attack, dribbling, speed, physical, defence or goalkeeping, set
		/// piece, pass, shoot. Reordering it moves values onto different axes of the polygon.
		/// </summary>
		public void updateChart() {
			gkBtn.gameObject.SetActive(_isGK);
			defBtn.gameObject.SetActive(!_isGK);
			int defValue = defence;
			if (_isGK) {
				defValue = gk;
			}
			polygon.param = new float[] {
				attack / relativeValue,
				dribbling / relativeValue,
				speed / relativeValue,
				physic / relativeValue,
				defValue / relativeValue,
				set / relativeValue,
				pass / relativeValue,
				shoot / relativeValue
			};
		}

		/// <summary>
		/// A player counts as a goalkeeper when its position list contains "GK". The chart is
		/// redrawn at the end, so callers need no separate updateChart call.
		/// </summary>
		public void usePlayerData(Player player) {
			_isGK = player.positions.Contains("GK");
			attrs = player.attributes;
			overall = player.overall;
			attack = player.attack;
			defence = player.defense;
			dribbling = player.dribbling;
			pass = player.pass;
			physic = player.physical;
			set = player.set;
			shoot = player.shoot;
			speed = player.speed;
			gk = player.gk;
			updateChart();
		}

		public void useTeamData(Team team) {
			// Teams never use the goalkeeper layout, and the goalkeeping score is zeroed so the
			// overall popover shows 0 for it.
			_isGK = false;
			attrs = team.attributes;
			overall = team.overall;
			attack = team.attack;
			defence = team.defense;
			dribbling = team.dribbling;
			pass = team.pass;
			physic = team.physical;
			set = team.set;
			shoot = team.shoot;
			speed = team.speed;
			gk = 0;
			updateChart();
		}

		void OnDestroy() {
			defBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			setBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			passBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			shootBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			attackBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			dribblingBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			speedBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			physicBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			detailBtn.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Opens a new attribute-detail popover at the clicked button, passing the detailed data,
		/// the attribute key and its aggregate score.
		/// </summary>
		void show(Transform trans, string attName, int attOverallValue) {
			AttributeDetailPopover detailPop = BasePopover.create(PopoverType.PLAYER_ATTR_DETAIL) as AttributeDetailPopover;
			detailPop.init(attrs, attName, attOverallValue);
			detailPop.show(trans.position);
		}

		/// <summary>
		/// Uses the same popover type but fills it with the overall score and all nine aggregate
		/// scores instead of one attribute.
		/// </summary>
		void showOverall(Transform trans) {
			AttributeDetailPopover detailPop = BasePopover.create(PopoverType.PLAYER_ATTR_DETAIL) as AttributeDetailPopover;
			detailPop.initOverall(overall, attack, defence, dribbling, pass, physic, set, shoot, speed, gk);
			detailPop.show(trans.position);
		}
	}
}
