using UnityEngine;
using System;
using UnityEngine.UI;

namespace view.field.gamemodes
{
	public class PassMode : BaseGameMode
	{
		private PassTarget _passTarget;

		public PassMode():base()
		{

		}
			
		public override void setup(Vector3 ballPos)
		{
			// Each setup creates a new station object, and destroy() removes it.
			this.setupScene(ballPos, this.findPassTargetPos(ballPos));

			//set up pass station

			float distanceToStartPos = Vector3.Distance(targetPos, ballPos);

			// The station prefab depends on the pass length: under 10 units is short, under 20 is
			// medium, and anything longer is high.
			if(distanceToStartPos < 10.0f)
			{
				this._passTarget = GameObject.Instantiate(Resources.Load<GameObject>("PassStationShort").GetComponent<PassTarget>());
			}else if(distanceToStartPos < 20.0f)
			{
				this._passTarget = GameObject.Instantiate(Resources.Load<GameObject>("PassStationMedium").GetComponent<PassTarget>());
			}else
			{
				this._passTarget = GameObject.Instantiate(Resources.Load<GameObject>("PassStationHigh").GetComponent<PassTarget>());

			}

			this._passTarget.moveDuration = 7;
			this._passTarget.moveRange = 6;

			this._passTarget.transform.position = targetPos;
			// The station faces the ball so its target points back toward the shooter.
			this._passTarget.transform.LookAt(flickShotVP.ball.transform.position);

			//no such thing as pass with keeper
			flickShotVP.goalkeeper.gameObject.SetActive(false);
			flickShotVP.goalPostTrans.gameObject.SetActive(false);
		}

		private Vector3 findPassTargetPos(Vector3 ballPos)
		{
			Vector3 calculatedPos = new Vector3();

			MeshRenderer area = flickShotVP.passArea.GetComponent<MeshRenderer>();

			// The pass distance grows with difficulty. For example, with an area max z of 90 and a
			// maxDifficultyLevel of 3, diff is 10, and level 1 gives a distance between 10 and 20.
			float diff = (area.bounds.max.z / 3) / flickShotVP.maxDifficultyLevel;

			float distance = UnityEngine.Random.Range(diff, diff * (flickShotVP.difficultyLevel + 1));

			// Start at a random angle and step 10 degrees at a time until the point lands inside
			// the pass area bounds. When a whole turn finds none at this distance, the area's point
			// nearest to the last one is taken.
			int deg = UnityEngine.Random.Range(0, 360);
			int steps = 0;

			while(true)
			{
				deg += 10;

				if(deg >= 360)
					deg = 0;

				calculatedPos.x = ballPos.x + Mathf.Cos(Mathf.Deg2Rad * deg) * distance;
				calculatedPos.z = ballPos.z + Mathf.Sin(Mathf.Deg2Rad * deg) * distance;

				if((calculatedPos.x < area.bounds.min.x || calculatedPos.x > area.bounds.max.x || calculatedPos.z < area.bounds.min.z || calculatedPos.z > area.bounds.max.z) && ++steps < 36)
					continue;
				break;
			}
			calculatedPos.x = Mathf.Clamp(calculatedPos.x, area.bounds.min.x, area.bounds.max.x);
			calculatedPos.z = Mathf.Clamp(calculatedPos.z, area.bounds.min.z, area.bounds.max.z);

			return calculatedPos;
		}

		override public void destroy()
		{
			GameObject.Destroy(_passTarget.gameObject);
		}

		public override int getScore()
		{
			// A hit pass is worth 3 points and a miss is worth 0.
			return _passTarget.isShot? 3:0;
		}

		public override bool isGoal()
		{
			return _passTarget.isShot;
		}
	}
}
