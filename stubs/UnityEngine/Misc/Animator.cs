// Stand-in for Unity's UnityEngine.Animator and the animation types it hands out (AnimationClip,
// RuntimeAnimatorController, AnimatorClipInfo, AnimatorStateInfo, AvatarIKGoal, AvatarTarget,
// MatchTargetWeightMask). Nothing is animated: the Animator keeps its state. Play makes the named state current
// (its short name hash is what GetCurrentAnimatorStateInfo reports); the current clip is the controller's clip of
// that name; bool parameters, speed and IK goals are stored; Rebind goes back to no state and clears the parameters.
// The controller is the one the prefab holding the Animator names by its clips ("_clips": state name and length in
// seconds); with none it is null, as an Animator without a controller.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] _animationClips = new AnimationClip[0];

		public AnimationClip[] animationClips
		{
			get { return _animationClips; }
		}
	}

	public struct AnimatorClipInfo
	{
		private readonly AnimationClip _clip;

		internal AnimatorClipInfo(AnimationClip clip)
		{
			_clip = clip;
		}

		public AnimationClip clip
		{
			get { return _clip; }
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly int _shortNameHash;

		internal AnimatorStateInfo(int shortNameHash)
		{
			_shortNameHash = shortNameHash;
		}

		public int shortNameHash
		{
			get { return _shortNameHash; }
		}
	}

	public enum AvatarIKGoal
	{
		LeftHand = 2,
		RightHand = 3
	}

	public enum AvatarTarget
	{
		LeftHand = 4,
		RightHand = 5
	}

	public struct MatchTargetWeightMask
	{
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
		{
			this.positionXYZWeight = positionXYZWeight;
			this.rotationWeight = rotationWeight;
		}

		public Vector3 positionXYZWeight { get; set; }
		public float rotationWeight { get; set; }
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<int, string> _stateNames = new Dictionary<int, string>();
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private readonly Dictionary<AvatarIKGoal, Vector3> _ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
		private readonly Dictionary<AvatarIKGoal, float> _ikWeights = new Dictionary<AvatarIKGoal, float>();
		private float _speed = 1f;
		private Clip[] _clips = new Clip[0];
		private RuntimeAnimatorController _controller;

		[System.Serializable]
		private class Clip
		{
			public string name;
			public float length;
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get
			{
				if (_controller == null && _clips.Length > 0)
					_controller = new RuntimeAnimatorController { _animationClips = System.Array.ConvertAll(_clips, c => new AnimationClip { name = c.name, length = c.length }) };
				return _controller;
			}
		}

		public float speed
		{
			get { return _speed; }
			set { _speed = value; }
		}

		// The root motion rotation is the rotation of the animated object.
		public Quaternion rootRotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		// Unity's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		public void Play(string stateName)
		{
			Play(stateName, 0, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (layer < 0)
				layer = 0;
			_stateNames[layer] = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string state;
			return new AnimatorStateInfo(_stateNames.TryGetValue(layerIndex, out state) ? StringToHash(state) : 0);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			string state;
			if (runtimeAnimatorController == null || !_stateNames.TryGetValue(layerIndex, out state))
				return new AnimatorClipInfo[0];
			foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
			{
				if (clip != null && clip.name == state)
					return new[] { new AnimatorClipInfo(clip) };
			}
			return new AnimatorClipInfo[0];
		}

		public bool GetBool(string name)
		{
			bool value;
			return _bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
		{
			_ikPositions[goal] = goalPosition;
		}

		public void SetIKPositionWeight(AvatarIKGoal goal, float value)
		{
			_ikWeights[goal] = Mathf.Clamp01(value);
		}

		// With no skeleton the matched body part is the object itself; the match is reached at once, each
		// position axis by its weight, the rotation by the rotation weight.
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart,
			MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
		{
			Vector3 from = transform.position;
			Vector3 w = weightMask.positionXYZWeight;
			transform.position = new Vector3(
				from.x + (matchPosition.x - from.x) * w.x,
				from.y + (matchPosition.y - from.y) * w.y,
				from.z + (matchPosition.z - from.z) * w.z);
			if (weightMask.rotationWeight > 0f)
				transform.rotation = Quaternion.Lerp(transform.rotation, matchRotation, Mathf.Clamp01(weightMask.rotationWeight));
		}

		public void Rebind()
		{
			_stateNames.Clear();
			_bools.Clear();
			_ikPositions.Clear();
			_ikWeights.Clear();
		}
	}
}
