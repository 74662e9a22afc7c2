// Stand-in for the Unity engine: particle systems whose particles are simulated (emitted, moved, aged) each frame but not drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			/// <summary>Seconds left to live.</summary>
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public Color32 color { get; set; }
		}

		static readonly List<ParticleSystem> Simulated = new List<ParticleSystem>();

		static ParticleSystem()
		{
			EngineHost.FrameStep += StepAll;
		}

		// Never changed in place, only replaced: Instantiate copies the field and the copy must not share changes.
		Particle[] _particles = new Particle[0];
		bool _playing;
		float _time, _toEmit;

		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public bool playOnAwake { get; set; } = true;
		public int maxParticles { get; set; } = 1000;

		public bool isPlaying
		{
			get { return _playing; }
		}

		void Awake()
		{
			_particles = new Particle[0];
			_playing = false;
			_time = _toEmit = 0f;
			if (playOnAwake)
			{
				Play(false);
			}
		}

		IEnumerable<ParticleSystem> Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				if (!ps._playing)
				{
					ps._time = ps._toEmit = 0f;
				}
				ps._playing = true;
				ps.Register();
			}
		}

		/// <summary>Stops emitting; the particles already out live on until their lifetime ends.</summary>
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps._playing = false;
			}
		}

		public void Clear(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Family(withChildren))
			{
				ps._particles = new Particle[0];
			}
		}

		public bool IsAlive(bool withChildren = true)
		{
			return Family(withChildren).Any(ps => !ps.IsDestroyed && (ps._playing || ps._particles.Length > 0));
		}

		/// <summary>Emits particles at once, at the transform, moving along its forward axis with the start values.</summary>
		public void Emit(int count)
		{
			int room = Math.Max(0, Math.Min(count, maxParticles - _particles.Length));
			Vector3 velocity = transform.forward * startSpeed;
			Particle p = new Particle
			{
				position = transform.position, velocity = velocity, lifetime = startLifetime, startLifetime = startLifetime,
				size = startSize, color = startColor
			};
			_particles = _particles.Concat(Enumerable.Repeat(p, room)).ToArray();
			Register();
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, _particles.Length);
			Array.Copy(_particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			_particles = particles.Take(Math.Min(size, maxParticles)).ToArray();
			Register();
		}

		void Register()
		{
			if (!Simulated.Contains(this))
			{
				Simulated.Add(this);
			}
		}

		static void StepAll()
		{
			Simulated.RemoveAll(ps => ps.IsDestroyed || !ps.IsAlive(false));
			foreach (ParticleSystem ps in Simulated.ToArray())
			{
				if (ps.gameObject.activeInHierarchy)
				{
					ps.Simulate(Time.deltaTime);
				}
			}
		}

		/// <summary>One step: ages and moves the particles, drops the dead, emits at the rate while playing.</summary>
		void Simulate(float dt)
		{
			_particles = _particles.Select(p =>
			{
				p.lifetime -= dt;
				p.position += p.velocity * dt;
				return p;
			}).Where(p => p.lifetime > 0f).ToArray();
			if (!_playing)
			{
				return;
			}
			_time += dt;
			if (enableEmission && (loop || _time <= duration))
			{
				_toEmit += emissionRate * dt;
				int n = (int)_toEmit;
				_toEmit -= n;
				if (n > 0)
				{
					Emit(n);
				}
			}
			if (!loop && _time > duration && _particles.Length == 0)
			{
				_playing = false;
			}
		}
	}
}
