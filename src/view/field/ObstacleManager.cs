/*
 * Builds the obstacles for one shot between the ball and the target and keeps them all under one
 * container object. reset stores the target and swaps in a fresh container, so it must run before
 * any create method. Destroying the container clears the previous round's obstacles. Walls are
 * placed by starting at the target, turning toward the ball and stepping toward it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


namespace view.field
{
	public class ObstacleManager : MonoBehaviour {
		private Ball _ball;
		private Transform _goalPostTrans;
		private GoalKeeper _goalkeeper;

		private GameObject _holeWallSample;
		private GameObject _solidWallSample;
		private GameObject _obstacleContainer;
		private Vector3 _targetPos;
		private int _difficultyLevel;

		private FlickShotSceneVP flickShotVP;

		public void Awake() {
			flickShotVP = GameObject.FindObjectOfType<FlickShotSceneVP>();
			_holeWallSample =  Resources.Load<GameObject>("HoleWallObstacle");
			_solidWallSample = Resources.Load<GameObject>("SolidWallObstacle");

			_ball = flickShotVP.ball;
			_goalPostTrans = flickShotVP.goalPostTrans;
			_goalkeeper = flickShotVP.goalkeeper;
		}

		public void reset(Vector3 targetPos, int difficultyLevel) {
            _difficultyLevel = difficultyLevel;
			_targetPos = targetPos;
			if(_obstacleContainer != null) {
				Destroy(_obstacleContainer);
                
			}
			_obstacleContainer = new GameObject("ObstacleContainer");

		}

        /// <summary>
        /// count is the number of wall players, and the game modes pass the difficulty level here.
        /// distance is the ball-to-target distance minus 12, so walls end about 12 units from the
        /// ball; for example, a gap of 30 puts them 18 from the target. dir is left, or right when
        /// the ball's x exceeds the target's.
        /// </summary>
        public void createPlayerWallObstacle(bool spread, bool center, int count ,string wallName = "FreekickWallObstacle" ) {

			List<GameObject> wallList = new List<GameObject>();
			float distance =  Vector3.Distance(_ball.transform.position,_targetPos) - 12;

			Vector3 dir = Vector3.left;
            if(_ball.transform.position.x > _targetPos.x) dir = Vector3.right;

            for(int i = 0; i < count; i++ ) {
				wallList.Add(GameObject.Instantiate(Resources.Load<GameObject>(wallName)));
				wallList[wallList.Count - 1].transform.SetParent(_obstacleContainer.transform);
			}

			// Turns off collisions between every pair of wall players so they do not push each
			// other apart.
			for(int i = 0 ; i < wallList.Count ; i ++) {
				for(int j = 0 ; j < wallList.Count ; j ++) {
					Physics.IgnoreCollision(wallList[i].GetComponent<BoxCollider>(),wallList[j].GetComponent<BoxCollider>(),true);
				}
			}

			// Inserts 0 to 2 empty objects into the list. In the lined-up layout each one takes a
			// slot and leaves a gap.
			int blankCount = Random.Range(0,3);
			if(count > 0) {
				for(int i = 0 ; i < blankCount ; i ++) {
					GameObject blank = new GameObject("BlankWall");
					wallList.Insert(Random.Range(1,(count - 1)),blank);
					blank.transform.SetParent(_obstacleContainer.transform);
				}
			}

			if(spread) {
				for(int i = 0 ; i < wallList.Count; i ++) {
	                wallList[i].transform.position = new Vector3(_targetPos.x,0,_targetPos.z);

	                Vector3 ballPos = new Vector3(_ball.transform.position.x ,wallList[i].transform.position.y, _ball.transform.position.z);
	                wallList[i].transform.LookAt(ballPos);
	                // Each player ends 0 to 34 units nearer the target than the plain distance and
	                // shifts sideways by -4 to 3 units. Any player past z 99 is pulled back to z
	                // 95–97 on the ground.
	                wallList[i].transform.Translate(Vector3.forward * (distance - Random.Range(0,35)),Space.Self);
	                wallList[i].transform.Translate(dir * Random.Range(-4, 4) ,Space.Self);
	                if( wallList[i].transform.position.z > 99) {
						wallList[i].transform.position = new Vector3(wallList[i].transform.position.x,0, 99 - Random.Range(2,5)); 
	                }
				}
			} else {

		        for(int i = 0; i < wallList.Count; i++) {

	                wallList[i].transform.position = new Vector3(_targetPos.x,0,_targetPos.z);
	                if(!center) {
	                    // Without center, the line starts half the goal's x scale away, on the
	                    // side opposite dir.
	                    wallList[i].transform.Translate(_goalPostTrans.transform.localScale.x / 2 * -dir);
	                }
	                
	                Vector3 ballPos = new Vector3(_ball.transform.position.x ,wallList[i].transform.position.y, _ball.transform.position.z);
	                wallList[i].transform.LookAt(ballPos);
	                wallList[i].transform.Translate(Vector3.forward * distance,Space.Self);
	                // Each slot steps 0.5 units along dir, so a player's index sets its place in
	                // the line.
	                wallList[i].transform.Translate(dir * i * 0.5f,Space.Self);
		        }
		    }

            // Shifts the keeper in world space, by a fifth of the goal's x scale, toward the side
            // opposite dir.
            if(wallList.Count > 0 ) _goalkeeper.transform.Translate(-dir * (_goalPostTrans.transform.localScale.x / 5) ,Space.World);
        }

		public void createHoleWallObstacle() {
			float distance =  Vector3.Distance(_ball.transform.position,_targetPos);
			// No wall is made this close; otherwise the wall ends 5 units in front of the ball.
			if(distance < 10 ) return;
			
			distance -= 5;

			GameObject wall = GameObject.Instantiate(_holeWallSample);
			wall.transform.SetParent(_obstacleContainer.transform);
			wall.transform.position = new Vector3(_targetPos.x , wall.transform.position.y, _targetPos.z);
            Vector3 pos = new Vector3(_ball.transform.position.x,wall.transform.position.y,_ball.transform.position.z);
            wall.transform.LookAt(pos);
            wall.transform.Translate(Vector3.forward * distance,Space.Self);
		}

		public void createSolidWallObstacle() {
			float distance =  Vector3.Distance(_ball.transform.position,_targetPos);
			if(distance < 10 ) return;
			

			distance -= 5;
            GameObject wall = GameObject.Instantiate(_solidWallSample);
			wall.transform.SetParent(_obstacleContainer.transform);
            // The wall starts sunk by half its renderer's top height, then rises by 4% of the
            // travel distance. For example, travelling 25 units lifts it by 1.
            wall.transform.position = new Vector3(_targetPos.x, (wall.GetComponent<MeshRenderer>().bounds.max.y / 2) * -1 , _targetPos.z);
            Vector3 pos = new Vector3(_ball.transform.position.x,wall.transform.position.y,_ball.transform.position.z);
            wall.transform.LookAt(pos);
            wall.transform.Translate(Vector3.forward * distance,Space.Self);
            wall.transform.Translate(Vector3.up * (distance * 0.04f));
		}
	}
}
