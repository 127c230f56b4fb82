/*
 * Moves a camera that eases toward a point behind the ball while turning to face targetPos. Each
 * LateUpdate recomputes the look rotation and keeps following only while the ball is farther than
 * targetPosDistLimit from targetPos and inside fieldBounds. Once a check fails, isFollowing stays
 * false until the component is enabled again.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
    public Transform ball;

    public Vector3 targetPos;

    public Vector3 ballDistance;
    public float targetPosDistLimit;

    public Rect fieldBounds;

    public float rotateSpeed;
    public float followSpeed;

    public bool isFollowing;

    Vector3 _camDestination;
    Vector3 _relativePos;
    Quaternion _rot;

    private void OnEnable()
    {
        isFollowing = true;
    }

    private void OnDisable()
    {
        isFollowing = false;
    }

    void LateUpdate()
    {
        // camera rotation
        _relativePos = targetPos - transform.position;
        _rot = Quaternion.LookRotation(_relativePos);

        // fieldBounds is a 2D rect laid over the ground: its x range is checked against world x
        // and its y range against world z.
        if (isFollowing && 
            (Vector3.Distance(targetPos, ball.transform.position) > targetPosDistLimit) &&
            (ball.position.x > fieldBounds.xMin) &&
            (ball.position.x < fieldBounds.xMax) &&
            (ball.position.z > fieldBounds.yMin) &&
            (ball.position.z < fieldBounds.yMax))
        {
            // The offset ballDistance is rotated by the look rotation, so the camera sits behind
            // the ball along the current viewing direction.
            _camDestination = ball.transform.position - _rot * ballDistance;
        }
        else
        {
            isFollowing = false;
        }

        // cam movement
        transform.rotation = Quaternion.Lerp(transform.rotation, _rot, rotateSpeed * Time.deltaTime);
        // When not following, _camDestination keeps its last value, so the camera eases to that spot.
        transform.position = Vector3.Lerp(transform.position, _camDestination, followSpeed * Time.deltaTime);
    }
}
