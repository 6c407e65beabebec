// Stand-in for Unity's ParticleSystem (UnityEngine): no particles are drawn; a system is alive from
// Play for duration + startLifetime seconds of game time (for as long as it plays when it loops).
// It plays (on awake) each time its object becomes active in the scene (EngineHost calls
// SyncActive), and stops and clears when the object is deactivated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float startLifetime = 5f;
		public bool loop;

		bool m_Played;
		float m_StartTime;
		bool m_Synced;
		bool m_WasActive;

		// Called by the engine when the object's active state in the scene may have changed.
		internal void SyncActive()
		{
			bool active = gameObject != null && gameObject.activeInHierarchy;
			bool first = !m_Synced;
			m_Synced = true;
			if (active == m_WasActive && !first) return;
			m_WasActive = active;
			if (active) Play();
			else if (!active) m_Played = false;
		}

		public void Play()
		{
			m_Played = true;
			m_StartTime = Time.time;
		}

		public bool IsAlive(bool withChildren)
		{
			if (!m_Synced) SyncActive();
			bool alive = m_Played && (loop || Time.time - m_StartTime < duration + startLifetime);
			if (alive || !withChildren || gameObject == null) return alive;
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				if (!ReferenceEquals(ps, this) && ps.IsAlive(false)) return true;
			return false;
		}
	}
}
