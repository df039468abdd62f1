using UnityEngine;

namespace SA2
{
    /// <summary>
    /// The main camera. It follows the local player from behind, turns with the look input, keeps
    /// a locked target in view, zooms for attacks, and hands itself over to cutscenes and to the
    /// camera path of a part attack.
    /// </summary>
    public class CameraMan : MonoBehaviour
    {
        public enum LockState
        {
            UnLock,
            Lock,
        }

        public float distance = 5f;
        public float height = 2f;
        public float lookHeight = 1.2f;
        public float lookSpeed = 120f;
        public float minPitch = -20f;
        public float maxPitch = 60f;
        public float lockDistance = 15f;

        Camera mainCamera;
        Transform mainCameraTransform;
        PlayerController player;

        LockState curLockState = LockState.UnLock;

        float yaw;
        float pitch = 10f;
        Vector2 look;

        float defaultFov;
        float targetFov;
        float zoomSpeed;

        float motionBlur;

        bool cutScene;
        Transform partPath;

        public LockState CurLockState { get { return curLockState; } }
        public Camera MainCamera { get { return mainCamera; } }
        public Transform MainCameraTransform { get { return mainCameraTransform; } }

        public void Init()
        {
            mainCamera = GetComponent<Camera>();
            mainCameraTransform = transform;

            defaultFov = mainCamera.fieldOfView;
            targetFov = defaultFov;
        }

        /// <summary>
        /// Follows the given player from straight behind it, unlocked and unzoomed.
        /// </summary>
        public void Reset(PlayerController player)
        {
            this.player = player;

            curLockState = LockState.UnLock;
            cutScene = false;
            partPath = null;
            look = Vector2.zero;

            yaw = player.CachedTransform.eulerAngles.y;
            mainCamera.fieldOfView = defaultFov;
            targetFov = defaultFov;

            Follow();
        }

        /// <summary>
        /// Locks on the nearest live hostile within lockDistance; with none in reach the camera
        /// stays free.
        /// </summary>
        public void Lock()
        {
            MoveController nearest = null;
            float min_dist = float.MaxValue;

            Collider[] hostiles = player.GetHostiles(lockDistance);
            for (int i = 0; i < hostiles.Length; i++)
            {
                MoveController target = hostiles[i].GetComponent<MoveController>();
                if (target == null || target.IsAlive == false)
                {
                    continue;
                }

                float dist = (target.CachedTransform.position - player.CachedTransform.position).sqrMagnitude;
                if (dist < min_dist)
                {
                    min_dist = dist;
                    nearest = target;
                }
            }

            if (nearest != null)
            {
                player.SetTargetController(nearest);
                curLockState = LockState.Lock;
            }
        }

        public void UnLock()
        {
            ClearTargetController();
        }

        public void ClearTargetController()
        {
            player.ClearTargetController();
            curLockState = LockState.UnLock;
        }

        /// <summary>
        /// Moves the field of view toward fov at speed degrees a second.
        /// </summary>
        public void ZoomIn(float speed, float fov)
        {
            zoomSpeed = speed;
            targetFov = fov;
        }

        public void ZoomOut(float speed)
        {
            zoomSpeed = speed;
            targetFov = defaultFov;
        }

        /// <summary>
        /// Kept only while the graphics option allows motion blur.
        /// </summary>
        public void SetMotionBlur(float strength)
        {
            motionBlur = GameCore.UseMotionBlur ? strength : 0f;
        }

        /// <summary>
        /// The look input turns the camera each frame, -1 to 1 on each axis.
        /// </summary>
        public void SetLook(Vector2 look)
        {
            this.look = look;
        }

        /// <summary>
        /// The cutscene moves the camera itself until it ends.
        /// </summary>
        public void OnStartCutScene()
        {
            cutScene = true;
        }

        public void OnEndCutScene()
        {
            cutScene = false;
        }

        /// <summary>
        /// The camera takes the pose of the part's camera path for the part attack.
        /// </summary>
        public void OnStartPart_Attack(BreakablePart part)
        {
            partPath = part.cameraPath;
        }

        public void OnEndPart_Attack()
        {
            partPath = null;
        }

        private void LateUpdate()
        {
            if (player == null || cutScene)
            {
                return;
            }

            float fov_step = zoomSpeed * Time.deltaTime;
            float fov_left = targetFov - mainCamera.fieldOfView;
            if (Mathf.Abs(fov_left) <= fov_step)
            {
                mainCamera.fieldOfView = targetFov;
            }
            else
            {
                mainCamera.fieldOfView += fov_left > 0f ? fov_step : -fov_step;
            }

            if (partPath != null)
            {
                mainCameraTransform.position = partPath.position;
                mainCameraTransform.rotation = partPath.rotation;
                return;
            }

            // A target that died or is gone frees the camera.
            if (curLockState == LockState.Lock && (player.TargetController == null || player.TargetController.IsAlive == false))
            {
                ClearTargetController();
            }

            if (curLockState == LockState.Lock)
            {
                Vector3 to_target = player.TargetController.CachedTransform.position - player.CachedTransform.position;
                if (to_target.x != 0f || to_target.z != 0f)
                {
                    yaw = Quaternion.LookRotation(new Vector3(to_target.x, 0f, to_target.z)).eulerAngles.y;
                }
            }
            else
            {
                yaw += look.x * lookSpeed * Time.deltaTime;
                pitch = Mathf.Clamp(pitch - look.y * lookSpeed * Time.deltaTime, minPitch, maxPitch);
            }

            Follow();
        }

        private void Follow()
        {
            Vector3 focus = player.CachedTransform.position + Vector3.up * lookHeight;
            Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);

            mainCameraTransform.position = focus - rotation * Vector3.forward * distance + Vector3.up * (height - lookHeight);
            mainCameraTransform.LookAt(focus);
        }
    }
}
