// Stand-in for spine-unity (namespace Spine.Unity): the skeleton components and data asset. A
// component builds its skeleton and animation state from its SkeletonDataAsset when it wakes (or on
// Initialize), and advances the state by the frame time scaled by timeScale on every Update, so
// animations complete after their duration. Without a data asset the skeleton knows every
// animation name (each lasting SkeletonData.DefaultDuration seconds).
using System;
using Spine;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		// A Spine JSON export; see SkeletonData(string) for what is read from it.
		public TextAsset skeletonJSON;

		private SkeletonData data;
		private TextAsset dataSource;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (data == null || dataSource != skeletonJSON)
			{
				dataSource = skeletonJSON;
				data = skeletonJSON != null ? new SkeletonData(skeletonJSON.text) : new SkeletonData();
			}
			return data;
		}

		internal static SkeletonData DataOf(SkeletonDataAsset asset)
		{
			return asset != null ? asset.GetSkeletonData(true) : new SkeletonData();
		}
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton;
		public bool valid;

		public Skeleton Skeleton
		{
			get
			{
				Initialize(false);
				return skeleton;
			}
		}

		protected virtual void Awake()
		{
			Initialize(false);
		}

		// Builds the skeleton from the data asset; an existing one is kept unless overwrite is set.
		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite)
				return;
			skeleton = new Skeleton(SkeletonDataAsset.DataOf(skeletonDataAsset));
			valid = true;
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public Spine.AnimationState state;
		public bool loop;
		public float timeScale = 1f;

		public Spine.AnimationState AnimationState
		{
			get
			{
				Initialize(false);
				return state;
			}
		}

		// The animation on track 0; setting it starts that animation (looping as loop says) unless
		// it already plays with that loop setting.
		public string AnimationName
		{
			get
			{
				TrackEntry entry = AnimationState.GetCurrent(0);
				return entry != null ? entry.Animation.Name : null;
			}
			set
			{
				TrackEntry entry = AnimationState.GetCurrent(0);
				if (entry != null && entry.Animation.Name == value && entry.Loop == loop)
					return;
				state.SetAnimation(0, value, loop);
			}
		}

		public override void Initialize(bool overwrite)
		{
			if (valid && !overwrite)
				return;
			base.Initialize(overwrite);
			state = new Spine.AnimationState(skeleton.Data);
		}

		protected virtual void Update()
		{
			if (valid)
				state.Update(Time.deltaTime * timeScale);
		}
	}

	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		public float timeScale = 1f;
		private Skeleton skeleton;
		private Spine.AnimationState state;

		public Spine.AnimationState AnimationState { get { return state; } }

		protected virtual void Awake()
		{
			Initialize(false);
		}

		public void Initialize(bool overwrite)
		{
			if (state != null && !overwrite)
				return;
			skeleton = new Skeleton(SkeletonDataAsset.DataOf(skeletonDataAsset));
			state = new Spine.AnimationState(skeleton.Data);
		}

		protected virtual void Update()
		{
			if (state != null)
				state.Update(Time.deltaTime * timeScale);
		}
	}

	// Would keep its object on a bone of the skeleton; the stand-in skeleton has no bones, so the
	// object stays where it is placed.
	public class BoneFollower : MonoBehaviour
	{
	}

	// Inspector pickers for bone and event names: plain markers here.
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineBone : Attribute
	{
		public SpineBone(string startsWith = "", string dataField = "")
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineEvent : Attribute
	{
		public SpineEvent(string startsWith = "")
		{
		}
	}
}

namespace Spine.Unity.Modules
{
	// The game imports this namespace and calls nothing from it, so it only has to exist.
	internal static class ModulesNamespace
	{
	}
}
