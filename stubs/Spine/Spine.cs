// Stand-in for the Spine runtime (namespace Spine): skeleton data, skeleton, animation state and track entries. Nothing is drawn; tracks advance with the time given to AnimationState.Update and fire Complete at their end.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		// Length in seconds. No animation data is here, so every animation lasts DefaultDuration (a test may change it).
		public float duration;
		internal const float DefaultDuration = 1f;
		internal Animation(string name, float duration) { Name = name; this.duration = duration; }
		public string Name { get; }
		public float Duration => duration;
	}

	// A list whose Items array holds exactly its Count items.
	public class ExposedList<T>
	{
		public T[] Items = new T[0];
		internal void Add(T item) { Array.Resize(ref Items, Items.Length + 1); Items[Items.Length - 1] = item; }
	}

	public class AtlasPage { }

	public class SkeletonData
	{
		// Starts with one animation ("animation") so Items[0] exists; any other name is added when first asked for.
		public ExposedList<Animation> animations = new ExposedList<Animation>();
		public SkeletonData() { animations.Add(new Animation("animation", Animation.DefaultDuration)); }

		public Animation FindAnimation(string animationName)
		{
			foreach (var a in animations.Items)
				if (a.Name == animationName) return a;
			var added = new Animation(animationName, Animation.DefaultDuration);
			animations.Add(added);
			return added;
		}
	}

	public class Skeleton
	{
		// Any skin name is accepted; a skin only changes what is drawn.
		public void SetSkin(string skinName) { }
	}

	public class TrackEntry
	{
		internal TrackEntry next;      // queued by AddAnimation
		internal float startAt;        // the previous entry's track time at which this one starts
		internal bool loop;
		internal int completions;
		public float trackTime;

		internal TrackEntry(Animation animation, bool loop) { Animation = animation; this.loop = loop; }
		public Animation Animation { get; }
		public float TrackTime { get => trackTime; set => trackTime = value; }
		public float TimeScale { get; set; } = 1f;
		// Where in the animation playing starts; the entry plays Duration - AnimationStart seconds per loop.
		public float AnimationStart { get; set; }
		internal float Length => Math.Max(0f, Animation.duration - AnimationStart);
		public event AnimationState.TrackEntryDelegate Complete;
		internal void OnComplete() { completions++; Complete?.Invoke(this); }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data) { this.data = data ?? new SkeletonData(); }
		public float TimeScale { get; set; } = 1f;

		public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (tracks.Count <= trackIndex) tracks.Add(null);
			tracks[trackIndex] = entry;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, data.FindAnimation(animationName), loop);

		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			var entry = new TrackEntry(animation ?? throw new ArgumentNullException(nameof(animation)), loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queues after the last entry of the track: delay > 0 starts it that long after the previous one started, delay <= 0 at the end of the previous one's (current) loop plus delay. An empty track plays it at once.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = new TrackEntry(data.FindAnimation(animationName), loop);
			var last = GetCurrent(trackIndex);
			if (last == null) { SetCurrent(trackIndex, entry); return entry; }
			while (last.next != null) last = last.next;
			if (delay <= 0)
			{
				float d = last.Length;
				int loops = last.loop && d > 0 ? (int)(last.trackTime / d) + 1 : 1;
				delay = Math.Max(0f, d * loops + delay);
			}
			entry.startAt = delay;
			last.next = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex) { if (trackIndex < tracks.Count) tracks[trackIndex] = null; }
		public void ClearTracks() => tracks.Clear();
		// Mixing out to the setup pose is drawing only: every track ends.
		public void SetEmptyAnimations(float mixDuration) => ClearTracks();

		// Advances every track by delta (scaled by TimeScale and the entry's TimeScale), fires Complete at each end (each loop for looping entries) and moves on to queued entries.
		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				var entry = tracks[i];
				if (entry == null) continue;
				entry.trackTime += delta * entry.TimeScale;
				while (entry != null)
				{
					float d = entry.Length;
					// 1e-4 s of slack: sixty 1/60 s steps in float arithmetic fall a hair short of 1 s.
					int due = d > 0 ? (int)Math.Min((entry.trackTime + 1e-4f) / d, int.MaxValue) : (entry.trackTime >= 0 ? 1 : 0);
					if (!entry.loop || d <= 0) due = Math.Min(due, 1);
					while (entry.completions < due)
					{
						entry.OnComplete();
						if (GetCurrent(i) != entry) { entry = null; break; }
					}
					if (entry == null || entry.next == null || entry.trackTime + 1e-4f < entry.next.startAt) break;
					var next = entry.next;
					next.trackTime = entry.trackTime - next.startAt;
					SetCurrent(i, next);
					entry = next;
				}
			}
		}
	}
}
