/*
 * Counts m_timeLeft down by scaled Time.deltaTime while active and reports IsElapsed once it
 * reaches zero. It is serializable, so its settings show in the inspector. In random mode each
 * Reset draws a new duration between the stored min and max; otherwise it restarts from
 * TimeDuration. Item drives it with Pause, Resume and Reset for both lifetime and flashing.
 */
using System;
using UnityEngine;

namespace QuavaRen{
	[Serializable]
	public class Timer {
		#region Method
		public Timer(){
		}
		public Timer(float i_timeLeft){
			Set(i_timeLeft);
		}
		public Timer(float i_min, float i_max){
			SetRandomMode(i_min, i_max);
		}
		public Timer(float i_duration, float i_timeLeft, bool i_defaultActive){
			m_timeDuration = i_duration;
			m_timeLeft = i_timeLeft;
			m_active = i_defaultActive;
		}
		public Timer(bool i_active){
			m_active = i_active;
		}
		
		#endregion
		#region Fied
		[SerializeField]
		private bool m_randomMode;
		[SerializeField]
		private float m_timeDuration;
		[SerializeField]
		private float m_timeRandomDurationMin;
		[SerializeField]
		private float m_timeRandomDurationMax;
		
		[HideInInspector]
		[SerializeField]
		private float m_timeLeft;
		[SerializeField]
		private bool m_active = true;
		private float m_timeScale = 1f;
		#endregion
		#region property
		// clone objectを行う.
		public Timer Clone { get { return (Timer)this.MemberwiseClone(); } }
		public float TimeLeft {
			get { return m_timeLeft; }
			set { m_timeLeft = Mathf.Max(value, 0f); }
		}
		public float TimeDuration {
			get { return m_timeDuration; }
			set { m_timeDuration = Mathf.Max(value, 0f); }
		}
		public float TimeScale {
			get { return m_timeScale; }
			set { m_timeScale = value; }
		}
		public float TimeElapsed {
			get { return m_timeDuration - m_timeLeft; }
		}
		public float TimePercent {
			// Gives the share of time used: a duration of 10 with 2 left gives 1 - 0.2 = 0.8, and
			// a zero duration gives 0.
			get { return m_timeDuration > 0f ? 1f - Mathf.Clamp01(m_timeLeft / m_timeDuration) : 0f; }
		}
		public bool Active {
			get { return m_active; }
			private set { m_active = value; }
		}
		
		#endregion
		#region public
		public void Update(){
			if(Active == false)
				return;
			// A TimeScale of 0 freezes the timer and a TimeScale of 2 doubles its speed.
			float dt = Time.deltaTime * TimeScale;
			this.TimeLeft -= dt;
			this.TimeLeft = Mathf.Max(TimeLeft, 0f);
		}
		public void Reset(bool i_resume = true){
			float targetTime = TimeDuration;
			if(m_randomMode){
				targetTime = UnityEngine.Random.Range(m_timeRandomDurationMin, m_timeRandomDurationMax);
			}
			SetParam(targetTime);
			if(i_resume){
				this.Resume();
			}
		}
		public void Set(float i_time){
			m_randomMode = false;
			SetParam(i_time);
		}
		public void SetRandomMode(float i_timeMin, float i_timeMax){
			
			if(i_timeMin < 0f){
				string message = string.Format("The time when I appointed it is a negative number. minTime={0}", i_timeMin);
				Debug.LogWarning(message);
			}
			if(i_timeMax < 0f){
				string message = string.Format("The time when I appointed it is a negative number. maxTime={0}", i_timeMax);
				Debug.LogWarning(message);
			}
			
			if(i_timeMax < i_timeMin){
				string message = string.Format("The minimum is bigger than the maximum. min={0}, max={1}", i_timeMin, i_timeMax);
				Debug.LogWarning(message);
			}
			
			// 負の値で生成しないように.
			i_timeMin = Mathf.Max(i_timeMin, 0f);
			i_timeMax = Mathf.Max(i_timeMax, 0f);
			// After negatives are clamped to 0, equal bounds make a fixed timer: SetRandomMode(3,
			// 3) acts like Set(3).
			if(i_timeMin == i_timeMax){
				this.Set(i_timeMin);
				return;
			}
			
			// 必ずmin <= max.
			if(i_timeMin > i_timeMax){
				float temp = i_timeMin;
				i_timeMin = i_timeMax;
				i_timeMax = temp;
			}
			
			m_randomMode = true;
			m_timeRandomDurationMin = i_timeMin;
			m_timeRandomDurationMax = i_timeMax;
			
			// Reset draws the first duration and resumes the timer.
			this.Reset();
		}
		public void Pause(){
			this.Active = false;
		}
		public void Resume(){
			this.Active = true;
		}
		public void SetRunning(bool i_flag){
			if(i_flag){
				this.Resume();
			}else{
				this.Pause();
			}
		}
		public bool IsElapsed(){
			// A paused timer never counts as elapsed, even at zero; the epsilon test amounts to an
			// exact-zero check, which the clamp in Update reaches.
			return Active && (Mathf.Abs(m_timeLeft) <= float.Epsilon);
		}
		
		#endregion
		#region private
		private void SetParam(float i_time){
			Mathf.Max(i_time, 0f);
			TimeLeft = TimeDuration = i_time;
		}
		#endregion
	};
	
}
