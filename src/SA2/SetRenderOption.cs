using UnityEngine;

namespace SA2
{
    /// <summary>
    /// 렌더 옵션에 따른 오브젝트 활성화
    /// </summary>
    [AddComponentMenu("Rendering/SetRenderOption")]
    public class SetRenderOption : MonoBehaviour
    {
        public GraphicsLevel enableAbove;

        /// <summary>
        /// 렌더 옵션을 확인하여 비활성화 여부 결정
        /// </summary>
        void OnEnable()
        {
            // The check runs on every enable, so the object switches itself off again whenever the
            // graphics level is below enableAbove.
            if (GameCore.Graphics_Level < enableAbove)
                gameObject.SetActive(false);
        }
    }   // public class SetRenderOption
}
