/*
 * Sets up a penalty kick from a fixed ball spot, with the goal post and goalkeeper shown. Score
 * and goal state come from the goal post's GoalPostTarget, so setup must run before getScore or
 * isGoal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace view.field.gamemodes
{
	public class PenaltyMode : BaseGameMode
	{
		private GoalPostTarget _goalTarget;

		public PenaltyMode() :base()
		{

		}

		public override void setup(Vector3 ballPos)
		{
			ballPos = new Vector3(25.095f, FlickShotSceneVP.BallY, 89.244f);

			flickShotVP.goalPostTrans.gameObject.SetActive(true);
			this._goalTarget = flickShotVP.goalPostTrans.GetComponent<GoalPostTarget>();
			this._goalTarget.reset();

			this.setupScene(ballPos, flickShotVP.goalPostTrans.position);
			flickShotVP.goalkeeper.gameObject.SetActive(true);
		}

		override public void destroy()
		{

		}

		public override int getScore()
		{
			return this._goalTarget.score;
		}

		public override bool isGoal()
		{
			return this._goalTarget.isGoal;
		}
	}
}
