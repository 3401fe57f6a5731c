// Stand-in for the Unity engine's physics, just enough for the game: circle colliders, 2D bodies
// with gravity and OnCollisionEnter2D, a 3D body's velocities, and a particle system whose
// particles fly, fall and send OnParticleCollision.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public class Collision2D {
		public GameObject gameObject { get; internal set; }
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;
		public void AddForce(Vector2 force) { velocity = velocity + force * (0.02f / mass); }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		public float gravityModifier;
		public float startSpeed = 5;
		public float startLifetime = 5;
		public float duration = 5;
		public float angle = 25;

		internal class Particle { public Vector2 position, velocity; public float age; }
		internal readonly List<Particle> particles = new List<Particle>();
		float playTime = -1;
		int emitted;

		public void Play() {
			playTime = 0;
			emitted = 0;
		}

		internal void simulate(float dt) {
			float fall = 9.81f * gravityModifier * dt;
			for (int i = particles.Count - 1; i >= 0; i--) {
				Particle p = particles[i];
				p.age += dt;
				if (p.age > startLifetime) { particles.RemoveAt(i); continue; }
				p.velocity.y -= fall;
				p.position = p.position + p.velocity * dt;
			}
			if (playTime < 0) return;
			playTime += dt;
			int due = playTime >= duration ? maxParticles : (int)(maxParticles * playTime / duration);
			Vector3 forward = transform.rotation * new Vector3(0, 0, 1);
			double baseAngle = Math.Atan2(forward.y, forward.x);
			for (; emitted < due; emitted++) {
				double a = baseAngle + (Random.Range(-angle, angle) * Math.PI / 180.0);
				particles.Add(new Particle {
					position = transform.position,
					velocity = new Vector2((float)Math.Cos(a), (float)Math.Sin(a)) * startSpeed
				});
			}
			if (emitted >= maxParticles) playTime = -1;
		}
	}

	public static class Physics2D {
		public const float gravity = 9.81f;
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static Vector2 centre(Component c) { return c.transform.position; }

		static bool overlap(CircleCollider2D a, CircleCollider2D b) {
			Vector2 d = centre(a) - centre(b);
			float r = a.radius + b.radius;
			return d.x * d.x + d.y * d.y < r * r;
		}

		internal static void step(float dt) {
			List<CircleCollider2D> colliders = new List<CircleCollider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			List<ParticleSystem> systems = new List<ParticleSystem>();
			foreach (GameObject g in Host.live()) {
				foreach (Component c in g.components) {
					if (c is CircleCollider2D) colliders.Add((CircleCollider2D)c);
					else if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
					else if (c is ParticleSystem) systems.Add((ParticleSystem)c);
				}
			}
			foreach (Rigidbody2D body in bodies) {
				body.velocity.y -= gravity * body.gravityScale * dt;
				body.transform.position = (Vector2)body.transform.position + body.velocity * dt;
			}
			collide(bodies, colliders);
			foreach (ParticleSystem system in systems) {
				system.simulate(dt);
				foreach (CircleCollider2D target in colliders) {
					if (target.gameObject == system.gameObject || system.particles.Count == 0) continue;
					Vector2 at = centre(target);
					float r2 = target.radius * target.radius;
					int hits = system.particles.RemoveAll(p => {
						float dx = p.position.x - at.x, dy = p.position.y - at.y;
						return dx * dx + dy * dy <= r2;
					});
					if (hits > 0) Host.sendAll(system.gameObject, "OnParticleCollision", target.gameObject);
				}
			}
		}

		// A body's circle that starts to overlap another: both get OnCollisionEnter2D.
		static void collide(List<Rigidbody2D> bodies, List<CircleCollider2D> colliders) {
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Rigidbody2D body in bodies) {
				CircleCollider2D mine = body.GetComponent<CircleCollider2D>();
				if (mine == null) continue;
				foreach (CircleCollider2D other in colliders) {
					if (other == mine || !overlap(mine, other)) continue;
					var pair = mine.GetHashCode() < other.GetHashCode() ? ((Collider2D)mine, (Collider2D)other) : ((Collider2D)other, (Collider2D)mine);
					if (!now.Add(pair) || touching.Contains(pair)) continue;
					Host.sendAll(mine.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
					Host.sendAll(other.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = mine.gameObject });
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
