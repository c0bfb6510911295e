// Stand-in for DOTween's Tween: one running tween and its settings; DOTween updates it each frame.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Waits its delay, reads its start value, then sets its value from start to end over the
	/// duration (eased, looped) and calls its callbacks. A completed tween is killed.
	/// </summary>
	public class Tween
	{
		public object target;
		public object id;
		internal bool isIndependentUpdate;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool active = true;
		internal bool isPlaying = true;
		internal TweenCallback onUpdate, onStepComplete, onComplete;

		// Reads the start value and gives the setter of an eased fraction (0 = start, 1 = end).
		readonly Func<Action<float>> startup;
		Action<float> apply;
		float elapsedDelay;
		float position;
		int completedLoops;

		internal Tween(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
		}

		internal void Update(float deltaTime)
		{
			if (!isPlaying)
				return;
			if (elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay)
					return;
				deltaTime = elapsedDelay - delay;
			}
			Goto(position + deltaTime);
		}

		/// <summary>
		/// Sends the tween to its end and completes it; infinite loops have no end.
		/// </summary>
		public void Complete()
		{
			if (!active || loops < 0)
				return;
			elapsedDelay = delay;
			Goto(duration * loops);
		}

		/// <summary>
		/// Stops the tween; with complete it first jumps to its end and calls OnComplete.
		/// </summary>
		public void Kill(bool complete = false)
		{
			if (complete)
				Complete();
			if (!active)
				return;
			active = false;
		}

		void Goto(float newPosition)
		{
			if (apply == null)
				apply = startup();
			position = newPosition;
			bool done = loops >= 0 && position >= duration * loops;
			int loop = done ? loops - 1 : (int)(position / duration);
			float t = done ? 1f : (position - loop * duration) / duration;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				t = 1f - t;
			apply(EaseManager.Evaluate(ease, t));
			if (onUpdate != null)
				onUpdate();
			for (; completedLoops < (done ? loops : loop) && active; completedLoops++)
			{
				if (onStepComplete != null)
					onStepComplete();
			}
			if (done && active)
			{
				if (onComplete != null)
					onComplete();
				Kill(false);
			}
		}
	}
}
