using UnityEngine;

namespace SA2
{
    /// <summary>
    /// GUI가 겹쳐짛 않도록 레더 큐값 설정
    /// </summary>
    [AddComponentMenu("Rendering/SetRenderQueue")]
    public class SetRenderQueue : MonoBehaviour
    {
        [SerializeField]
        protected int[] m_queues = new int[] { 3000 };

        /// <summary>
        /// 자식 전체를 대상으로 출력물의 메테리얼 쿼우 설정, 출력물의 마테리얼을 공유하기 때문에 렌더큐 값을 눈여겨 봐야함
        /// </summary>
        protected void Awake()
        {
            Renderer[] renders = GetComponentsInChildren<Renderer>();

            foreach (Renderer myRenderer in renders)
            {
                // Renderer.materials gives per-renderer copies, so queues change only for this
                // object.
                Material[] mats = myRenderer.materials;

                // Queue j goes to material slot j. For example, {3000} on a two-material renderer
                // sets only the first slot.
                for (int j = 0; j < mats.Length && j < m_queues.Length; j++)
                    mats[j].renderQueue = m_queues[j];
            }
        }
    }   // public class SetRenderQueue
}
