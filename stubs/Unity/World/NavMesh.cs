// Stand-in for Unity's NavMesh: the whole ground is one open, walkable area, so a path is the straight line.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; }
    }

    public static class NavMesh
    {
        static readonly string[] areas = { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName)
        {
            return System.Array.IndexOf(areas, areaName);
        }

        // Every point lies on the "Walkable" area (0); a mask without it finds no path.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if ((areaMask & 1) == 0)
            {
                path.corners = new Vector3[0];
                return false;
            }
            path.corners = new Vector3[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
