/*
 * Team and player data models. Team and Player carry ids, attribute values (AttributesData),
 * stats, strategy, formation slots, set-piece taker lists and achievements. Linked objects such as
 * the club, the team's players, its three standings and a player's next fixture are not stored but
 * fetched through GameManager.instance proxies on each property read, so the singleton must be
 * ready first and every read repeats the lookup. Constant classes supply the string keys for
 * attribute groups, positions and team types, and PlayerPosition.Positions lays the position codes
 * out on a grid.
 */
using System;
using System.Collections.Generic;
using model.data.league;

namespace model.data.team{
	/// <summary>
	/// String keys for the nine attribute groups; several constant names differ from their values,
	/// such as physic giving "PHYSICAL", gk giving "GOAL_KEEPING" and defence giving "DEFENCE".
	/// </summary>
	public class AttributeFields {
		public const string attack = "ATTACK";
		public const string shoot = "SHOOT";
		public const string pass = "PASS";
		public const string setPiece = "SET_PIECE";
		public const string defence = "DEFENCE";
		public const string physic = "PHYSICAL";
		public const string speed = "SPEED";
		public const string dribbling = "DRIBBLING";
		public const string gk = "GOAL_KEEPING";
	}	

	/// <summary>
	/// Every attribute is stored as a pair: the value field and a matching _xp field, grouped by
	/// prefix (attack, defense, dribbling, gk, pass, physical, set, shoot, speed).
	/// </summary>
	[Serializable]
	public class AttributesData {
		public int attack_prowess;
		public int attack_prowess_xp;
		public int attack_teamwork;
		public int attack_teamwork_xp;	
		public int attack_vision;
		public int attack_vision_xp;	
		public int defense_aggression;
		public int defense_aggression_xp;
		public int defense_marking;
		public int defense_marking_xp;
		public int defense_prowess;
		public int defense_prowess_xp;
		public int defense_slide_tackle;
		public int defense_slide_tackle_xp;
		public int defense_stand_tackle;
		public int defense_stand_tackle_xp;
		public int defense_teamwork;
		public int defense_teamwork_xp;
		public int dribbling_agility;
		public int dribbling_agility_xp;
		public int dribbling_balance;
		public int dribbling_balance_xp;
		public int dribbling_ball_controll;
		public int dribbling_ball_controll_xp;
		public int gk_coverage;
		public int gk_coverage_xp;
		public int gk_handling;
		public int gk_handling_xp;
		public int gk_kicking;
		public int gk_kicking_xp;
		public int gk_punching;
		public int gk_punching_xp;
		public int gk_reflexes;
		public int gk_reflexes_xp;
		public int gk_throwing;
		public int gk_throwing_xp;
		public int pass_cross;
		public int pass_cross_xp;
		public int pass_long;
		public int pass_long_xp;
		public int pass_short;
		public int pass_short_xp;
		public int physical_heading;
		public int physical_heading_xp;
		public int physical_jumping;
		public int physical_jumping_xp;
		public int physical_stamina;
		public int physical_stamina_xp;
		public int physical_strength;
		public int physical_strength_xp;
		public int set_corners;
		public int set_corners_xp;
		public int set_freekick_taking;
		public int set_freekick_taking_xp;
		public int set_penalty_taking;
		public int set_penalty_taking_xp;
		public int shoot_curve;
		public int shoot_curve_xp;
		public int shoot_finishing;
		public int shoot_finishing_xp;
		public int shoot_long_shots;
		public int shoot_long_shots_xp;
		public int shoot_power;
		public int shoot_power_xp;
		public int speed_acceleration;
		public int speed_acceleration_xp;
		public int speed_sprint;
		public int speed_sprint_xp;
	}

	[Serializable]
	public class ClubKit {
		public List<string> home_colors;
		public int pattern;
		public int mask_shape;
		public int symbol;
		public int jersey;
	}

	/// <summary>
	/// One slot of a formation at grid position x, y; player_id defaults to -1, so a slot with no
	/// player assigned reads -1.
	/// </summary>
	[Serializable]
	public class Formation {
		public int x;
		public int y;
		public int attack;
		public int player_id = -1;
	}

	public class PlayerPosition {
		public const string GK = "GK";
		public const string DL = "DL";
		public const string DC = "DC";
		public const string DR = "DR";
		public const string DML = "DML";
		public const string DMC = "DMC";
		public const string DMR = "DMR";
		public const string ML = "ML";
		public const string MC = "MC";
		public const string MR = "MR";
		public const string AML = "AML";
		public const string AMC = "AMC";
		public const string AMR = "AMR";
		public const string ST = "ST";

		/// <summary>
		/// A 5 by 6 grid of position codes: columns 1 to 4 step from defence through defensive
		/// midfield and midfield to attacking midfield, column 5 is ST, rows 0 and 4 are the left
		/// and right flanks. Only row 2 has GK, at column 0. Positions[0,3] is ML, Positions[4,2]
		/// is DMR, and cells with no position hold an empty string, such as Positions[0,0] and
		/// Positions[4,5].
		/// </summary>
		public static string[,] Positions = new string[,] { 
			{ string.Empty, DL, DML, ML, AML, string.Empty },
			{ string.Empty, DC, DMC, MC, AMC, ST },
			{ GK, DC, DMC, MC, AMC, ST },
			{ string.Empty, DC, DMC, MC, AMC, ST },
			{ string.Empty, DR, DMR, MR, AMR, string.Empty }
		};
	}

	[Serializable]
	public class Player {
		public string name = string.Empty;
		public Stats stats;
		public int id;
		public int team_id;
		public int age;
		public int height;
		public int weight;
		public int peak;
		public int age_peak;
		public string nationality = string.Empty;		
		public int contract_remaining;
		public AttributesData attributes;
		public int morale;
		public int condition;
		public int health;
		public int quality;
		public int number;
		public bool unable;
		public bool waiting_for_transfer;
		public int wage;
		public int value;
		public int price;
		public int contract_signed_time;
		public int contract_end_time;
		public int auction_end_time;
		public int auction_round;
		public List<PlayerOffer> offers;
		public List<PlayerOffer> auction_offers;
		public List<string> positions;
		public List<int> position_strengths;
		public Dictionary<string, Order> position_training = new Dictionary<string, Order>(); 
		public Dictionary<int, SpecialTrainingStat> special_training = new Dictionary<int, SpecialTrainingStat>();
		public List<AchievementInfo> achievements = new List<AchievementInfo>();

		//not on json
		public int foot;
		public int overall;
		public int attack;
		public int speed;
		public int dribbling;
		public int shoot;
		public int defense;
		public int pass;
		public int physical;
		public int set;
		public int gk;
		public int match_xp;
		public int attack_xp;
		public int speed_xp;
		public int dribbling_xp;
		public int shoot_xp;
		public int defense_xp;
		public int pass_xp;
		public int physical_xp;
		public int set_xp;
		public int gk_xp;

		public Team teamObj {
			get {
				return GameManager.instance.teamProxy.getDataById(team_id);
			}
		}

		public System.TimeSpan contractRemainTime {
			get{
				// Seconds from the server time to contract_end_time; the result is negative once
				// the end has passed, e.g. end 1000 and server time 1600 give diff -600, a
				// TimeSpan of minus ten minutes.
				int diff = this.contract_end_time - GameManager.instance.settingsProxy.serverTime;
				return System.TimeSpan.FromSeconds(diff);
			}
		}

		public int cardStat {
			get{
				// Takes at most one upcoming fixture for this player's team and reads this
				// player's id in its cards map; it returns 0 when there is no fixture or the
				// fixture holds no entry for this player.
				List<model.data.league.Fixture> fixtures = GameManager.instance.leagueProxy.findNextMatches(this.team_id,1);
				if ( fixtures.Count > 0 && fixtures[0].cards.ContainsKey(this.id) ){
					return fixtures[0].cards[this.id];
				}
				return 0;
			}
		}

		public bool isGK{
			get{
				// True when "GK" appears anywhere in positions, not only first; positions has no
				// initializer, so it must be filled before this is read.
				if ( this.positions.IndexOf(model.data.team.PlayerPosition.GK) > -1 ){
					return true;
				}					
				return false;
			}
		}

		/// <summary>
		/// Returns a display word for the three boost types handled and null for any other value,
		/// so callers must handle null.
		/// </summary>
		public static string getBoostItemTypeName( PlayerBoostType type ){
			switch (type)
			{
				case PlayerBoostType.Condition:
					return "Condition";
				case PlayerBoostType.Health:
					return "Health";
				case PlayerBoostType.Morale:
					return "Morale";				
			}

			return null;
		}
	}

	[Serializable]
	public class SpecialTrainingStat {
		public int special_type;
		public int total_score;
		public int goal;
		public int wasted;
	}

	[Serializable]
	public class Stats {
		public int goals;
		public int yellow_cards;
		public int red_cards;
		public int assists;
		public int player_of_match;
		public int match_rating;
		public int match_played;
	}

	[Serializable]
	public class Strategy {
		/// <summary>
		/// A new Strategy starts every level setting at 1 and both flags at false.
		/// </summary>
		public int attack = 1;		
		public int passing = 1; 
		public int passing_style = 1;
		public int pressing = 1;
		public int tackling = 1;
		public int marking = 1;
		public bool counter;
		public bool offside;
	}

	/// <summary>
	/// These values equal LeagueTypes.U21 and LeagueTypes.STANDARD ("u21" and "standard"), so a
	/// team type string and a league type string compare equal.
	/// </summary>
	public class TeamTypes {
		public const string U21 = "u21";
		public const string STANDARD = "standard";		
	}
	
	[Serializable]
	public class Team {
		public int id;
		public int club_id;
		public string type;
		public int average_age;
		public int level;
		public AttributesData attributes;
		public Stats stats;
		public Strategy strategy;
		public List<int> takers_penalty = new List<int>();
		public List<int> takers_freekick = new List<int>();
		public List<int> takers_corner = new List<int>();
		public List<Formation> formation = new List<Formation>();
		public List<int> match_history = new List<int>();
		public List<AchievementInfo> achievements = new List<AchievementInfo>();
	
		//not on json
		public int overall;		
		public int quality;
		public int attack;
		public int speed;
		public int dribbling;
		public int shoot;
		public int defense;
		public int pass;
		public int physical;
		public int set;

		public Club clubObj {
			get {
				return GameManager.instance.clubProxy.getDataById(club_id);
			}
		}

		/// <summary>
		/// Builds the lookup anew on each read; read it once into a local when looping over
		/// players.
		/// </summary>
		public Dictionary<int, Player> playersObjs{
			get{
				return GameManager.instance.playerProxy.getPlayersByTeamId(this.id);
			}
		}

		/// <summary>
		/// These three properties differ only in the league type string passed, STANDARD, CUP or
		/// CHAMPIONS, each returning the team's standing for that kind of league.
		/// </summary>
		public Standing leagStandardStanding{
			get{
				return GameManager.instance.standingProxy.getStandingByTeamId(this.id, model.data.league.LeagueTypes.STANDARD);
			}
		}

		public Standing cupStanding{
			get{
				return GameManager.instance.standingProxy.getStandingByTeamId(this.id, model.data.league.LeagueTypes.CUP);
			}
		}

		public Standing champStanding{
			get{
				return GameManager.instance.standingProxy.getStandingByTeamId(this.id, model.data.league.LeagueTypes.CHAMPIONS);
			}
		}		
	}
}
