/*
 * Static helpers used across the game for random rolls, tolerance tests, transform traversal,
 * ground and navmesh sampling, formatted text, damage label styling and pooled UI entries. Much of
 * the text building goes through the one static StringBuilder sb: AppendString and AppendFormat
 * copy the result into tempStr and clear sb before returning, so sb is empty between calls and
 * ColorMarkup and the time formatters can chain them. The time and localized string helpers need
 * SystemDataMgr's localize data loaded, and the time text needs a "TimeFormat" entry.
 */
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;
using System.Text;
using System.IO;

namespace SA2
{
    public class Util
    {
        #region global variables
        /// <summary>
        /// Channels are given as 0-255 values divided by 255 into Unity's 0-1 range, e.g. 76/255 is
        /// about 0.298.
        /// </summary>
        public static Color greenColor = new Color(76 / 255f, 183 / 255f, 178 / 255f);
        public static Color redColor = new Color(183 / 255f, 76 / 255f, 76 / 255f);
        public static Color greyColor = new Color(215 / 255f, 216 / 255f, 216 / 255f);
        public static Color yellowColor = new Color(217 / 255f, 172 / 255f, 26 / 255f);
        /// <summary>
        /// Shared by AppendString and AppendFormat, each of which clears it before returning so the
        /// next call starts empty.
        /// </summary>
        public static StringBuilder sb = new StringBuilder();
        private static string tempStr = string.Empty;
        /// <summary>
        /// One NavMeshPath reused by every GetAroundPoints call and overwritten by each
        /// CalculatePath.
        /// </summary>
        private static UnityEngine.AI.NavMeshPath navPath = new UnityEngine.AI.NavMeshPath();
        /// <summary>
        /// Currency code to display symbol, read by GetCurrencySymbol; codes not listed fall back
        /// to the code itself.
        /// </summary>
        public static Dictionary<string, string> Currencies = new Dictionary<string, string>()
        {
            { "AED", "د.إ.‏" },
            { "AFN", "؋ " },
            { "ALL", "Lek" },
            { "AMD", "դր." },
            { "ARS", "$" },
            { "AUD", "$" },
            { "AZN", "man." },
            { "BAM", "KM" },
            { "BDT", "৳" },
            { "BGN", "лв." },
            { "BHD", "د.ب.‏ " },
            { "BND", "$" },
            { "BOB", "$b" },
            { "BRL", "R$" },
            { "BYR", "р." },
            { "BZD", "BZ$" },
            { "CAD", "$" },
            { "CHF", "fr." },
            { "CLP", "$" },
            { "CNY", "¥" },
            { "COP", "$" },
            { "CRC", "₡" },
            { "CSD", "Din." },
            { "CZK", "Kč" },
            { "DKK", "kr." },
            { "DOP", "RD$" },
            { "DZD", "DZD" },
            { "EEK", "kr" },
            { "EGP", "ج.م.‏ " },
            { "ETB", "ETB" },
            { "EUR", "€" },
            { "GBP", "£" },
            { "GEL", "Lari" },
            { "GTQ", "Q" },
            { "HKD", "HK$" },
            { "HNL", "L." },
            { "HRK", "kn" },
            { "HUF", "Ft" },
            { "IDR", "Rp" },
            { "ILS", "₪" },
            { "INR", "रु" },
            { "IQD", "د.ع.‏ " },
            { "IRR", "ريال " },
            { "ISK", "kr." },
            { "JMD", "J$" },
            { "JOD", "د.ا.‏ " },
            { "JPY", "¥" },
            { "KES", "S" },
            { "KGS", "сом" },
            { "KHR", "៛" },
            { "KRW", "₩" },
            { "KWD", "د.ك.‏ " },
            { "KZT", "Т" },
            { "LAK", "₭" },
            { "LBP", "ل.ل.‏ " },
            { "LKR", "රු." },
            { "LTL", "Lt" },
            { "LVL", "Ls" },
            { "LYD", "د.ل.‏ " },
            { "MAD", "د.م.‏ " },
            { "MKD", "ден." },
            { "MNT", "₮" },
            { "MOP", "MOP" },
            { "MVR", "ރ." },
            { "MXN", "$" },
            { "MYR", "RM" },
            { "NIO", "N" },
            { "NOK", "kr" },
            { "NPR", "रु" },
            { "NZD", "$" },
            { "OMR", "ر.ع.‏ " },
            { "PAB", "B/." },
            { "PEN", "S/." },
            { "PHP", "PhP" },
            { "PKR", "Rs" },
            { "PLN", "zł" },
            { "PYG", "Gs" },
            { "QAR", "ر.ق.‏ " },
            { "RON", "lei" },
            { "RSD", "Din." },
            { "RUB", "р." },
            { "RWF", "RWF" },
            { "SAR", "ر.س.‏ " },
            { "SEK", "kr" },
            { "SGD", "$" },
            { "SYP", "ل.س.‏ " },
            { "THB", "฿" },
            { "TJS", "т.р." },
            { "TMT", "m." },
            { "TND", "د.ت.‏ " },
            { "TRY", "TL" },
            { "TTD", "TT$" },
            { "TWD", "NT$" },
            { "UAH", "₴" },
            { "USD", "$" },
            { "UYU", "$U" },
            { "UZS", "so'm" },
            { "VEF", "Bs. F." },
            { "VND", "₫" },
            { "XOF", "XOF" },
            { "YER", "ر.ي.‏ " },
            { "ZAR", "R" },
            { "ZWL", "Z$" }
        };
        #endregion
        /// <summary>
        /// Probability is in units of 1/10000: Random.Range(0, 10000) yields 0..9999, so 2500
        /// succeeds when the roll is below 2500, a 25% chance; 0 or less never rolls and 10000 or
        /// more always succeeds.
        /// </summary>
        public static bool CheckProbability(int probability)
        {
            if (probability <= 0)
            {
                return false;
            }
            else if (probability >= 10000)
            {
                return true;
            }

            int ra = Random.Range(0, 10000);
            if (ra < probability)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A renderer counts only when it exists, is enabled, has no "Particle" tag on itself, its
        /// root or its direct parent, and its object is not named "Shadow"; ancestors between
        /// parent and root are not checked.
        /// </summary>
        public static bool IsValidRenderer(Renderer r)
        {
            if (r == null)
            {
                return false;
            }
            if (!r.enabled)
            {
                return false;
            }
            if (r.CompareTag("Particle") || r.transform.root.CompareTag("Particle"))
            {
                return false;
            }
            if (r.transform.parent != null && r.transform.parent.CompareTag("Particle"))
            {
                return false;
            }
            if (string.Equals(r.gameObject.name, "Shadow"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A squared length below 0.0001 means a length below 0.01, the same tolerance the float
        /// overloads use.
        /// </summary>
        public static bool AlmostZero(Vector3 a)
        {
            return Vector3.SqrMagnitude(a - Vector3.zero) < 0.0001f;
        }

        public static bool AlmostZero(Vector2 a)
        {
            return Vector2.SqrMagnitude(a - Vector2.zero) < 0.0001f;
        }

        public static bool AlmostZero(float a)
        {
            return Mathf.Abs(a) < 0.01f;
        }

        public static bool AlmostEqual(float a, float b)
        {
            return Mathf.Abs(a - b) < 0.01f;
        }

        /// <summary>
        /// Wraps by one turn only: -400 becomes -40 before clamping, while -800 becomes -440 and is
        /// then clamped to min.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360f)
            {
                angle += 360f;
            }
            if (angle > 360f)
            {
                angle -= 360f;
            }
            return Mathf.Clamp(angle, min, max);
        }
        #region for transform
        /// <summary>
        /// At each level the direct children are searched by Find first, then each child's subtree
        /// in order; the first match wins and null means none.
        /// </summary>
        public static Transform FindRecursively(Transform parent, string name)
        {
            Transform result = parent.Find(name);
            if (result != null)
            {
                return result;
            }

            int count = parent.childCount;
            for (int i = 0; i < count; i++)
            {
                result = Util.FindRecursively(parent.GetChild(i), name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        // instead "string" + "string" using StringBuilder.
        // destroy another gc. we should prevent the occurrence of gc.
        public static string AppendString(params object[] strings)
        {
            // Each argument is appended in its ToString form; the result is copied out before sb
            // is cleared, so sb is empty again for the next caller.
            int length = strings.Length;
            for (int i = 0; i < length; i++)
            {
                sb.Append(strings[i]);
            }

            tempStr = sb.ToString();
            sb.Remove(0, sb.Length);
            return tempStr;
        }


        public static string AppendFormat(string format, params object[] strings)
        {
            // format takes positional slots such as {0} filled from strings; sb is cleared
            // afterwards just as in AppendString.
            tempStr = sb.AppendFormat(format, strings).ToString();
            sb.Remove(0, sb.Length);
            return tempStr;
        }

        /// <summary>
        /// Casts straight down from 5 units above the position for 8 units against the "ground"
        /// layer only, so ground from 5 above to 3 below is found; on a miss contact keeps the
        /// input position and false is returned.
        /// </summary>
        public static bool GetGroundContact(Vector3 position, out Vector3 contact)
        {
            contact = position;

            Vector3 forward = position;
            forward.y += 5f;

            RaycastHit hit = new RaycastHit();
            int layerMask = 1 << LayerMask.NameToLayer("ground");
            if (Physics.Raycast(forward, -Vector3.up, out hit, 8f, layerMask))
            {
                contact = hit.point;
                return true;
            }

            return false;
        }

        /// <summary>
        /// On failure the transform is left where it was and a warning names it.
        /// </summary>
        public static bool PutOnGround(Transform transform)
        {
            Vector3 ground;
            if (GetGroundContact(transform.position, out ground))
            {
                transform.position = ground;
                return true;
            }

            Debug.LogWarning("fail to put on ground check it out " + transform.name);
            return false;
        }

        /// <summary>
        /// Returns -1 for a path that is not complete or has fewer than two corners; otherwise sums
        /// the straight segments between consecutive corners, e.g. corners (0,0,0), (3,0,0),
        /// (3,0,4) give 3 + 4 = 7.
        /// </summary>
        private static float GetNavPathDistance(UnityEngine.AI.NavMeshPath path)
        {
            if (path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete)
            {
                return -1;
            }

            if (path.corners.Length < 2)
            {
                return -1;
            }

            // Calculate distances between nodes.
            Vector3 a = path.corners[0];
            float distance = 0.0f;
            for (int i = 1; i < path.corners.Length; i++)
            {
                Vector3 b = path.corners[i];
                distance += Vector3.Distance(a, b);
                a = b;
            }
            return distance;
        }

        /// <summary>
        /// Spreads count directions around forward over max_angle, starting at -max_angle/2 in
        /// steps of max_angle/count; e.g. 90 and 4 give -45, -22.5, 0 and 22.5 degrees. Each point
        /// at distance is dropped onto ground and kept only if a navmesh path from center reaches
        /// it shorter than 1.5 times distance, so the list may be shorter than count or empty.
        /// </summary>
        public static List<Vector3> GetAroundPoints(Vector3 center, Vector3 forward, float max_angle, int count, float distance)
        {
            // mask_a is a navmesh area mask for "Walkable" and mask_b a physics layer mask for
            // "ground"; the two are separate bit spaces.
            int mask_a = 1 << UnityEngine.AI.NavMesh.GetAreaFromName("Walkable");
            int mask_b = 1 << LayerMask.NameToLayer("ground");

            List<Vector3> result = new List<Vector3>();
            if (distance > 0)
            {
                float half = max_angle * 0.5f;
                float div = max_angle / (float)count;
                for (int i = 0; i < count; i++)
                {
                    float angle = div * (float)i - half;
                    Vector3 direction = Quaternion.Euler(0, angle, 0) * forward;

                    Vector3 source = center + direction * distance;
                    // Raised 10 units and cast 20 down, so ground within 10 above or below the
                    // ring point is found.
                    source.y += 10;

                    RaycastHit hit = new RaycastHit();
                    if (Physics.Raycast(source, -Vector3.up, out hit, 20, mask_b))
                    {
                        Vector3 to = hit.point;
                        float max_distance = distance * 1.5f;

                        // to check navmesh. walkable
                        if (UnityEngine.AI.NavMesh.CalculatePath(center, to, mask_a, navPath))
                        {
                            // An incomplete path measures -1.
                            float path_distance = GetNavPathDistance(navPath);
                            if (path_distance >= 0 && path_distance < max_distance)
                            {
                                result.Add(to);
                            }
                        }
                    }
                }
            }

            else
            {
                // A zero or negative distance returns an empty list.
                Debug.LogWarning("distance less than 0");
            }

            return result;
        }
        #endregion
        #region shake camera
        /// <summary>
        /// Gives every CameraShake the library reports the same distance and starts each one.
        /// </summary>
        public static void ShakeCamera(float distance)
        {
            Thinksquirrel.CShake.CameraShake[] cs = Thinksquirrel.CShake.CameraShake.GetComponents();
            int cs_length = cs.Length;
            for (int i = 0; i < cs_length; i++)
            {
                Thinksquirrel.CShake.CameraShake shake = cs[i];
                shake.distance = distance;
                shake.Shake();
            }
        }
        #endregion
        #region for game object
        /// <summary>
        /// Local position and rotation are reset so child sits on parent's pivot; local scale is
        /// left unchanged.
        /// </summary>
        public static void SetParent(Transform parent, Transform child)
        {
            child.parent = parent;
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Sets parent itself and then every descendant.
        /// </summary>
        public static void SetLayerRecursively(Transform parent, int layer)
        {
            parent.gameObject.layer = layer;
            int count = parent.childCount;
            for (int i = 0; i < count; i++)
            {
                Util.SetLayerRecursively(parent.GetChild(i), layer);
            }
        }

        public static void SetActiveRecursively(Transform parent, bool active)
        {
            // Every object in the subtree is set directly, so descendants end in the given state
            // whatever they held before.
            parent.gameObject.SetActive(active);
            int count = parent.childCount;
            for (int i = 0; i < count; i++)
            {
                Util.SetActiveRecursively(parent.GetChild(i), active);
            }
        }
        public static void SetRendererRecursively(Transform parent, bool active)
        {
            // Objects without a Renderer are skipped, but their children are still visited.
            if (parent.GetComponent<Renderer>() != null)
            {
                parent.GetComponent<Renderer>().enabled = active;
            }
            int count = parent.childCount;
            for (int i = 0; i < count; i++)
            {
                Util.SetRendererRecursively(parent.GetChild(i), active);
            }
        }

#endregion

        /// <summary>
        /// A null object gives null rather than an empty array; BinaryFormatter needs the object's
        /// type marked serializable.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }

        /// <summary>
        /// The bytes are written into a stream that is rewound to the start before deserializing;
        /// the caller casts the result.
        /// </summary>
        public static object ByteArrayToObject(byte[] arrBytes)
        {
            MemoryStream memStream = new MemoryStream();
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binForm = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            object obj = binForm.Deserialize(memStream);
            return obj;
        }

        public static Vector3 GetFlatDirection(Vector3 from, Vector3 to)
        {
            return GetFlatVector3(to - from);
        }

        /// <summary>
        /// The vertical part is dropped before normalizing, so a purely vertical or zero vector
        /// gives the zero vector.
        /// </summary>
        public static Vector3 GetFlatVector3(Vector3 forward)
        {
            Vector3 result = forward;
            result.y = 0f;
            return result.normalized;
        }

        /// <summary>
        /// Horizontal distance only: both heights are zeroed, so controllers stacked vertically
        /// read 0.
        /// </summary>
        public static float GetDistanceBetweenController(MoveController a, MoveController b)
        {
            Vector3 posA = a.CachedTransform.position;
            Vector3 posB = b.CachedTransform.position;

            posA.y = posB.y = 0f;
            float result = Vector3.Distance(posA, posB);
            return result;
        }

        /// <summary>
        /// Font size grows as the target's stat for the hit's element falls: defaultSize + (3000 -
        /// stat) / 1000, truncated to int. With defaultSize 20, a stat of 1000 gives 22 and a stat
        /// of 5000 gives 18; elements not listed keep defaultSize.
        /// </summary>
        public static void SetDamageSize(UILabel damage, ElementType element, Ability ability, float defaultSize)
        {
            float resistance = defaultSize;
            switch (element)
            {
                case ElementType.None: resistance = defaultSize + (3000f - ability.DefensePower) / 1000; break;
                case ElementType.Fire: resistance = defaultSize + (3000f - ability.FireResist) / 1000; break;
                case ElementType.Wind: resistance = defaultSize + (3000f - ability.WindResist) / 1000; break;
                case ElementType.Electronic: resistance = defaultSize + (3000f - ability.ElectronicResist) / 1000; break;
                case ElementType.Darkness: resistance = defaultSize + (3000f - ability.DarknessResist) / 1000; break;
            }

            damage.fontSize = (int)resistance;
        }

        /// <summary>
        /// Each listed abnormal state has its own bar colour; any other value falls back to the
        /// last colour.
        /// </summary>
        public static Color32 GetAbnormalHPColor(AbnormalType abnormal)
        {
            switch (abnormal)
            {
                case AbnormalType.Stun: 
                    return new Color32(130, 91, 176, 255);
                case AbnormalType.Weak: 
                    return new Color32(174, 0, 185, 255);
                case AbnormalType.Poison: 
                    return new Color32(118, 148, 53, 255);
                case AbnormalType.Explosion:
                    return new Color32(201, 108, 29, 255);
                default: 
                    return new Color32(255, 48, 25, 255);
            }
        }

        /// <summary>
        /// Sets text and outline colours per listed element; an unlisted element leaves the label's
        /// colours as they were.
        /// </summary>
        public static void SetElementDamageColor(UILabel damage, ElementType element)
        {
            switch (element)
            {
                case ElementType.None:
                    damage.color = Color.white;
                    damage.effectColor = Color.black;
                    break;
                case ElementType.Fire:
                    damage.color = new Color32(178, 51, 47, 255);
                    damage.effectColor = Color.black;
                    break;
                case ElementType.Wind:
                    damage.color = new Color32(0, 176, 240, 255);
                    damage.effectColor = Color.black;
                    break;
                case ElementType.Electronic:
                    damage.color = new Color32(255, 215, 0, 255);
                    damage.effectColor = Color.black;
                    break;
                case ElementType.Darkness:
                    damage.color = new Color32(150, 150, 150, 255);
                    damage.effectColor = Color.black;
                    break;
            }
        }
        #region for Event
        /// <summary>
        /// For each binding with a component, calls the public instance method named binding.method
        /// on it with args through reflection; a null array or component is skipped, while a
        /// missing method or mismatched arguments throws.
        /// </summary>
        public static void BroadCastEvent(ComponentBinding[] bindings, params object[] args)
        {
            if (bindings != null)
            {
                int length = bindings.Length;
                for (int i = 0; i < length; i++)
                {
                    ComponentBinding binding = bindings[i];
                    if (binding.component != null)
                    {
                        binding.component.GetType().InvokeMember(binding.method,
                            System.Reflection.BindingFlags.InvokeMethod |
                            System.Reflection.BindingFlags.Public |
                            System.Reflection.BindingFlags.Instance,
                        null, binding.component, args);
                    }
                }
            }
        }
        #endregion
        #region for material memory leak
        // http://forum.unity3d.com/threads/6080-Destroying-the-Material-of-a-prefab-instance
        // materials is memory leak. should destroy.
        public static void ClearMaterial(GameObject go)
        {
            // Reading Renderer.materials in Unity hands out per-renderer material instances, which
            // are destroyed here for go and its active children.
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
            int length_a = renderers.Length;
            for (int i = 0; i < length_a; i++)
            {
                Renderer renderer = renderers[i];

                int length_b = renderer.materials.Length;
                for (int j = 0; j < length_b; j++)
                {
                    if (renderer.materials[j] != null)
                    {
                        Object.Destroy(renderer.materials[j]);
                    }
                }
            }
        }
        #endregion
        #region for localize
        /// <summary>
        /// Returns an empty string when the keyword has no entry; the tooltip and name variants
        /// below use the same lookup.
        /// </summary>
        public static string LocalizedContentsString(string keyword)
        {
            SDataLocalize data = SystemDataMgr.Instance.LocalizeMgr.Find(keyword);
            if (data != null)
            {
                return data.Contents;
            }
            return string.Empty;
        }

        public static string LocalizedTooltipString(string keyword)
        {
            SDataLocalize data = SystemDataMgr.Instance.LocalizeMgr.Find(keyword);
            if (data != null)
            {
                return data.Tooltip;
            }
            return string.Empty;
        }

        public static string LocalizedNameString(string keyword)
        {
            SDataLocalize data = SystemDataMgr.Instance.LocalizeMgr.Find(keyword);
            if (data != null)
            {
                return data.Name;
            }
            return string.Empty;
        }
        #endregion
        #region for serial number
        /// <summary>
        /// Builds a number from one decimal digit per Guid byte, each byte modulo 10 appended in
        /// turn, e.g. bytes 23, 250, 7 give digits 3, 0, 7 and so 307. Sixteen bytes give at most
        /// 16 digits, which fits in a long; leading zero digits make the number shorter.
        /// </summary>
        private static long GetToken()
        {
            System.Guid g = System.Guid.NewGuid();
            byte[] guidArr = g.ToByteArray();
            long bVal = 0;
            for (int i = 0; i < guidArr.Length; i++)
            {
                int byteNo = guidArr[i] % 10;
                bVal *= 10;
                bVal += byteNo;
            }
            return bVal;
        }

        public static long GenerateSerialNumber()
        {
            return GetToken();
        }
        #endregion
        #region for timer
        public static string ConvertDetailTimeString(double sec)
        {
            System.TimeSpan time = ConvertSecToTimeSpan(sec);
            return ConvertDetailTimeString(time);
        }
        public static string ConvertDetailTimeString(System.TimeSpan time)
        {
            // TimeFormat is a localized comma-separated list of four format strings with a {0}
            // slot, index 0 days, 1 hours, 2 minutes, 3 seconds; fewer than four parts throws when
            // an index is missing.
            string timeFormat = LocalizedContentsString("TimeFormat");
            string[] split = timeFormat.Split(',');

            string result = string.Empty;

            // A zero span still shows a seconds part rather than an empty string.
            if (time.TotalSeconds == 0)
            {
                return string.Format(split[3], time.Seconds);
            }

            // Nonzero parts are prepended from seconds upward and zero parts omitted, so 3725
            // seconds gives the hour text for 1, the minute text for 2 and the second text for 5,
            // in that order.
            if (time.Seconds > 0)
            {
                result = string.Format(split[3], time.Seconds);
            }

            if (time.Minutes > 0)
            {
                result = Util.AppendString(string.Format(split[2], time.Minutes), result);
            }

            if (time.Hours > 0)
            {
                result = Util.AppendString(string.Format(split[1], time.Hours), result);
            }

            if (time.Days > 0)
            {
                result = Util.AppendString(string.Format(split[0], time.Days), result);
            }

            return result;
        }

        /// <summary>
        /// Negative input is logged and treated as zero.
        /// </summary>
        public static System.TimeSpan ConvertSecToTimeSpan(double sec)
        {
            if (sec < 0)
            {
                Debug.LogWarning("sec is lower than 0");
                return System.TimeSpan.Zero;
            }

            return System.TimeSpan.FromSeconds(sec);
        }
        public static string ConvertSimpleTimeString(double sec)
        {
            System.TimeSpan time = ConvertSecToTimeSpan(sec);
            return ConvertSimpleTimeString(time);
        }
        /// <summary>
        /// Minutes and seconds always show as two digits; hours appear only when nonzero and absorb
        /// days, e.g. 90061 seconds (1 day 1:01:01) gives "25:01:01" and 125 seconds gives "02:05".
        /// </summary>
        public static string ConvertSimpleTimeString(System.TimeSpan time)
        {
            string format = "{0:00}";
            string result = string.Format(format, time.Seconds);
            result = Util.AppendString(string.Format(format, time.Minutes), ':', result);

            if (time.Hours > 0 || time.Days > 0)
            {
                result = Util.AppendString(string.Format(format, time.Hours + (24 * time.Days)), ':', result);
            }

            return result;
        }

        #endregion
        #region number form
        /// <summary>
        /// Rounds to a whole number with the current culture's group separators, e.g. 1234567.6
        /// becomes "1,234,568" under an English culture.
        /// </summary>
        public static string ConvertNumberForm(float number)
        {
            return string.Format("{0:N0}", number);
        }
        #endregion
        #region color markup
        /// <summary>
        /// Returns a template such as "[FF8000]{0}[-]" for colour (255,128,0), leaving {0} for the
        /// caller to fill with string.Format; alpha is ignored.
        /// </summary>
        public static string ColorMarkup(Color32 color)
        {
            return Util.AppendString(
                "[",
                string.Format("{0:X2}", color.r),
                string.Format("{0:X2}", color.g),
                string.Format("{0:X2}", color.b),
                "]{0}[-]");
        }

        /// <summary>
        /// Same template filled at once by AppendFormat; braces inside str are not parsed, since
        /// str is an argument and not the format.
        /// </summary>
        public static string ColorMarkup(Color32 color, string str)
        {
            string strFormat = Util.AppendString(
                "[",
                string.Format("{0:X2}", color.r),
                string.Format("{0:X2}", color.g),
                string.Format("{0:X2}", color.b),
                "]{0}[-]");
            return Util.AppendFormat(strFormat, str);
        }
        #endregion
        /// <summary>
        /// Returns null when no object is tagged "GameManager" or it has no GameMgr component.
        /// </summary>
        public static GameMgr GetGameManager()
        {
            var obj = GameObject.FindWithTag("GameManager");
            if (obj != null)
            {
                GameMgr gm = obj.GetComponent<GameMgr>();
                if (gm != null)
                {
                    return gm;
                }
            }

            return null;
        }

        /// <summary>
        /// Across every AudioController found, categories whose name contains "BGM" take the music
        /// option and all others the effects option.
        /// </summary>
        public static void SetVolume()
        {
            var controllers = Object.FindObjectsOfType<AudioController>();

            foreach (var controller in controllers)
            {
                foreach (var data in controller.AudioCategories)
                {
                    if (data.Name.Contains("BGM"))
                    {
                        data.Volume = GameCore.OptionBGM;
                    }
                    else
                    {
                        data.Volume = GameCore.OptionSFX;
                    }
                }
            }
        }

        /// <summary>
        /// Treats the digits of value as a fixed-point number with point decimal places: leading
        /// zeros are padded until there are more digits than point, trailing zeros are trimmed
        /// while point is reduced, then a dot goes point digits from the end. For example 125 with
        /// 2 gives "1.25", 5 with 2 pads to "005" and gives "0.05", and 1500 with 2 trims to "15".
        /// </summary>
        public static string ReviseFloatError(float value, int point)
        {
            string changeString = value.ToString();

            for (; changeString.Length <= point; /*없음*/)
            {
                changeString = changeString.Insert(0, "0");
            }

            for (; changeString.Length > point && point > 0; /*없음*/)
            {
                int lastIndex = changeString.Length - 1;
                if (changeString[lastIndex].Equals('0'))
                {
                    --point;
                    changeString = changeString.Remove(lastIndex, 1);
                }
                else
                {
                    // A minus sign followed by one digit, e.g. -5 with 1, becomes "-0.5" rather
                    // than "-.5".
                    if (changeString.Length == 1 || changeString.Length == 2 && changeString[0] == '-')
                    {
                        return changeString.Insert(changeString.Length - point, "0.");
                    }
                    else
                    {
                        return changeString.Insert(changeString.Length - point, ".");
                    }
                }
            }

            return changeString;
        }

        /// <summary>
        /// Takes an entry from the pool, parents it under the grid with a reset local transform,
        /// initializes it, then repositions the grid so the new entry takes its slot.
        /// </summary>
        public static void AddTossInfo(GameObject res, UIGrid grid, string key, float time, Color color, LocalizeType type)
        {
            GameObject go = Pools.Acquire(res, Vector3.zero, Quaternion.identity);
            go.transform.parent = grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            PlayTossInfo tossInfo = go.GetComponent<PlayTossInfo>();
            tossInfo.Init(key, time, color, type);
            grid.Reposition();
        }

        /// <summary>
        /// Same placement as the overload above, but the entry shows an item and its count.
        /// </summary>
        public static void AddTossInfo(GameObject res, UIGrid grid, SDataItem item, int count)
        {
            GameObject go = Pools.Acquire(res, Vector3.zero, Quaternion.identity);
            go.transform.parent = grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            PlayTossInfo tossInfo = go.GetComponent<PlayTossInfo>();
            tossInfo.Init(item, count);
            grid.Reposition();
        }

        public static GameObject PlayParticle(string name, Transform parent)
        {
            GameObject asset = ResourcesMgr.LoadGameObject(name);
            GameObject effect = Object.Instantiate(asset) as GameObject;
            Transform effectTransform = effect.transform;
            // With a null parent the effect has no parent, so the reset below puts it at world
            // origin.
            if (parent != null)
            {
                effectTransform.parent = parent;
            }
            // The local transform is reset after parenting so the effect sits on parent's pivot at
            // unit scale.
            effectTransform.localPosition = Vector3.zero;
            effectTransform.localRotation = Quaternion.identity;
            effectTransform.localScale = Vector3.one;
            asset = null;
            return effect;
        }

        public static string GetCurrencySymbol(string code)
        {
            // Unknown codes are returned as given; a null code makes ContainsKey throw.
            if (Currencies.ContainsKey(code))
            {
                return Currencies[code];
            }

            return code;
        }
    }
}
