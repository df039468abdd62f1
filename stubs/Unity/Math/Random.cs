// Stand-in for Unity's Random: one shared generator; the int range leaves out max, the float range keeps it.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return s_random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * (s_random.Next(0, 16777217) / 16777216f);
        }
    }
}
