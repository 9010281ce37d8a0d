// Stand-in for Unity's NavMesh (Unity cannot be had here): the level registers its walkable points
// and their spacing; enabled obstacles block the points near them; agents plan over the rest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial }

    public class NavMeshPath
    {
        internal List<Vector3> corners = new List<Vector3>();
        public NavMeshPathStatus status { get; internal set; }
    }

    public static class NavMesh
    {
        static List<Vector3> points = new List<Vector3>();
        static float spacing = 1f;

        /// <summary>Host side: the level's walkable points; neighbours lie one spacing apart.</summary>
        public static void SetWalkablePoints(IEnumerable<Vector3> walkable, float pointSpacing)
        {
            points = walkable.ToList();
            spacing = pointSpacing;
        }

        static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

        /// <summary>Breadth-first over the unblocked points, from the one nearest the start to the one nearest the goal.</summary>
        internal static List<Vector3> Plan(Vector3 from, Vector3 to, out bool complete)
        {
            complete = false;
            var route = new List<Vector3>();
            List<Vector3> obstacles = Engine.Live()
                .Where(g => g.activeInHierarchy && g.GetComponent<NavMeshObstacle>() is NavMeshObstacle o && o.enabled)
                .Select(g => g.transform.position).ToList();
            List<int> open = Enumerable.Range(0, points.Count).Where(i => !obstacles.Any(o => Flat(o, points[i]) < spacing / 2)).ToList();
            if (open.Count == 0)
                return route;
            int start = open.OrderBy(i => Flat(points[i], from)).First();
            int goal = Enumerable.Range(0, points.Count).OrderBy(i => Flat(points[i], to)).First();
            var cameFrom = new Dictionary<int, int> { [start] = -1 };
            var queue = new Queue<int>(new[] { start });
            while (queue.Count > 0)
            {
                int at = queue.Dequeue();
                foreach (int next in open.Where(n => !cameFrom.ContainsKey(n) && Flat(points[n], points[at]) <= spacing * 1.01f))
                {
                    cameFrom[next] = at;
                    queue.Enqueue(next);
                }
            }
            complete = cameFrom.ContainsKey(goal);
            int end = complete ? goal : cameFrom.Keys.OrderBy(i => Flat(points[i], to)).First();
            for (int i = end; i != -1; i = cameFrom[i])
                route.Insert(0, new Vector3(points[i].x, to.y, points[i].z));
            if (complete)
                route.Add(to);
            // A path starts where the agent stands: a first point already passed on the way to the
            // second is left out.
            if (route.Count > 1)
            {
                Vector3 passed = from - route[0];
                Vector3 ahead = route[1] - route[0];
                if (passed.x * ahead.x + passed.z * ahead.z > 0f)
                    route.RemoveAt(0);
            }
            return route;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour
    {
        List<Vector3> corners = new List<Vector3>();
        public float speed = 3.5f;
        public bool isStopped;

        public bool SetDestination(Vector3 target)
        {
            corners = NavMesh.Plan(transform.position, target, out _);
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = NavMesh.Plan(transform.position, targetPosition, out bool complete);
            path.status = complete ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            return path.corners.Count > 0;
        }

        /// <summary>An enabled, not stopped agent walks its path at its speed.</summary>
        internal void Move(float deltaTime)
        {
            if (!enabled || isStopped)
                return;
            float step = speed * deltaTime;
            while (step > 0f && corners.Count > 0)
            {
                Vector3 toCorner = corners[0] - transform.position;
                if (toCorner.magnitude <= step)
                {
                    transform.position = corners[0];
                    step -= toCorner.magnitude;
                    corners.RemoveAt(0);
                }
                else
                {
                    transform.position += toCorner.normalized * step;
                    step = 0f;
                }
            }
        }

        internal override void OnCloned() => corners = new List<Vector3>();
    }
}
