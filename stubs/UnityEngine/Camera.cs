// Stand-in for UnityEngine.Camera (Unity cannot be had here): nothing is drawn; the projections
// between screen pixels (0,0 bottom-left to Screen.width, Screen.height top-right) and the world.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Unity's defaults for a new camera.
        const float k_Near = 0.3f, k_FieldOfView = 60f;

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        // The first enabled camera tagged MainCamera on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Live())
                {
                    if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                }
                return null;
            }
        }

        // Half the view's height at a depth in front of the camera.
        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * System.MathF.Tan(k_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        // position.z is the depth in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, k_Near));
            return new Ray(near, orthographic ? transform.rotation * Vector3.forward : near - transform.position);
        }
    }
}
