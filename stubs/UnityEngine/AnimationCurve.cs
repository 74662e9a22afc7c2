// Stand-in for the Unity engine: Keyframe, AnimationCurve (Hermite evaluation, clamped) and WrapMode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys.Clear();
				if (value != null) m_Keys.AddRange(value);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_Keys.Count; } }
		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
			if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
			m_Keys.Insert(i, key);
			return i;
		}

		// Like Unity, a key added by time and value gets smooth tangents.
		public int AddKey(float time, float value)
		{
			int index = AddKey(new Keyframe(time, value));
			if (index != -1 && m_Keys.Count >= 2)
			{
				float slope;
				if (index == 0) slope = Slope(m_Keys[0], m_Keys[1]);
				else if (index == m_Keys.Count - 1) slope = Slope(m_Keys[index - 1], m_Keys[index]);
				else slope = 0.5f * Slope(m_Keys[index - 1], m_Keys[index]) + 0.5f * Slope(m_Keys[index], m_Keys[index + 1]);
				Keyframe k = m_Keys[index];
				k.inTangent = slope;
				k.outTangent = slope;
				m_Keys[index] = k;
			}
			return index;
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float dx = b.time - a.time;
			return Math.Abs(dx) > 0.0001f ? (b.value - a.value) / dx : 0f;
		}

		public void RemoveKey(int index)
		{
			if (index < 0 || index >= m_Keys.Count) throw new ArgumentException("Index out of bounds.");
			m_Keys.RemoveAt(index);
		}

		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0) return 0f;
			// Outside the first and last keys the value is always held flat in this stub; Unity's
			// curve follows its preWrapMode and postWrapMode, which hold it flat only when they
			// clamp.
			if (count == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
			if (time >= m_Keys[count - 1].time) return m_Keys[count - 1].value;
			int i = 1;
			while (m_Keys[i].time < time) i++;
			Keyframe lhs = m_Keys[i - 1], rhs = m_Keys[i];
			float dx = rhs.time - lhs.time;
			if (dx <= 0f) return rhs.value;
			if (float.IsInfinity(lhs.outTangent) || float.IsInfinity(rhs.inTangent)) return lhs.value;
			float t = (time - lhs.time) / dx;
			float m0 = lhs.outTangent * dx, m1 = rhs.inTangent * dx;
			float t2 = t * t, t3 = t2 * t;
			float a = 2f * t3 - 3f * t2 + 1f, b = t3 - 2f * t2 + t, c = t3 - t2, d = -2f * t3 + 3f * t2;
			return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
