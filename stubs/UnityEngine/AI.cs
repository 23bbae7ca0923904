// Stand-in for Unity's navigation: an agent walks straight towards its destination at its speed
// each frame, turned the way it walks; an obstacle only holds its flags.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool isStopped;
		Vector3 target;
		bool hasPath;

		public Vector3 velocity { get; private set; }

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

		/// <summary>Run by the frame loop after the coroutines: one step, stopping at stoppingDistance.</summary>
		internal void Advance(float deltaTime)
		{
			velocity = Vector3.zero;
			Vector3 way = target - transform.position;
			float step = Mathf.Min(speed * deltaTime, way.magnitude - stoppingDistance);
			if (!hasPath || isStopped || step <= 0f)
				return;
			velocity = way.normalized * speed;
			transform.position += way.normalized * step;
			if (way.x != 0f || way.z != 0f)
				transform.rotation = Quaternion.Euler(0f, (float)System.Math.Atan2(way.x, way.z) * Mathf.Rad2Deg, 0f);
		}
	}

	public class NavMeshObstacle : Behaviour
	{
	}
}
