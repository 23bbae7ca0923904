// Stand-in for Unity's navigation: an agent walks straight towards its destination at its speed
// each frame, turned the way it walks, and waits while a carving obstacle stands just ahead.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 target;
		bool hasPath;

		public Vector3 destination
		{
			get { return target; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			return true;
		}

		/// <summary>The straight distance left; 0 with no destination.</summary>
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

		/// <summary>Run by the frame loop after the coroutines: one step, stopping at the destination.</summary>
		internal void Advance(float deltaTime)
		{
			Vector3 way = target - transform.position;
			float step = Mathf.Min(speed * deltaTime, way.magnitude);
			if (!hasPath || step <= 0f || Blocked(way.normalized))
				return;
			transform.position += way.normalized * step;
			if (way.x != 0f || way.z != 0f)
				transform.rotation = Quaternion.Euler(0f, (float)System.Math.Atan2(way.x, way.z) * Mathf.Rad2Deg, 0f);
		}

		/// <summary>An enabled carving obstacle of another body stands less than 0.8 ahead on the way.</summary>
		bool Blocked(Vector3 direction)
		{
			foreach (NavMeshObstacle obstacle in Object.FindObjectsOfType<NavMeshObstacle>())
			{
				Vector3 to = obstacle.transform.position - transform.position;
				float ahead = Vector3.Dot(to, direction);
				if (obstacle.carving && obstacle.enabled && obstacle.gameObject != gameObject && ahead > 0f && ahead < 0.8f && (to - direction * ahead).magnitude < 0.5f)
					return true;
			}
			return false;
		}
	}

	public class NavMeshObstacle : Behaviour
	{
		/// <summary>Agents do not walk through it.</summary>
		public bool carving;
	}
}
