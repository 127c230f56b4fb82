/*
 * One scoring zone of the goal. It reports the ball to onShot at most once, until reset.
 */
using UnityEngine;
using DG.Tweening;


namespace view.field
{
	public class ScoreCollider : MonoBehaviour {
        public ShotDelegate                                 onShot;
        [HideInInspector]public bool							isShot;
        [HideInInspector]public bool							isFinished;
        public int                                          score;

        protected FlickShotSceneVP flickShotVP;

        void Awake()
        {
            flickShotVP = GameObject.FindObjectOfType<FlickShotSceneVP>();
            reset();
        }

		void OnTriggerEnter(Collider coll)
        {
            if(isFinished || isShot) return;

            if (coll.gameObject.GetComponent<Ball>() != null)
            {
                DebugUtil.LogJS("OnTriggerEnter");
                // The ball is ignored until it has passed z 100.5. An earlier entry leaves isShot
                // unset, so a later entry can still count.
                if (coll.transform.position.z < 100.5f) return;
                isShot = true;
                onShot.Invoke(this);
			}
		}
        
        public void reset() {
            isFinished = false;
            isShot = false;
        }

        void FixedUpdate() {
            if(isFinished) return;
        }

        public delegate void ShotDelegate(ScoreCollider coll);

    }
}
