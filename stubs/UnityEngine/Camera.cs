// Stand-in for Unity's Camera, written for this project from Unity's documented behaviour; not the real library. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Orthographic camera on a landscape phone screen of 1920 × 1080 pixels. Screen points map from
    /// the camera's position and orthographicSize; rotation is ignored.
    /// </summary>
    public class Camera : Behaviour
    {
        private const int _SCREEN_WIDTH = 1920;
        private const int _SCREEN_HEIGHT = 1080;

        public float orthographicSize = 5f;
        public bool orthographic = true;

        public int pixelWidth => _SCREEN_WIDTH;
        public int pixelHeight => _SCREEN_HEIGHT;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera lCamera in FindObjectsOfType<Camera>())
                {
                    if (lCamera.enabled && lCamera.CompareTag("MainCamera"))
                    {
                        return lCamera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 pPosition)
        {
            Vector3 lOffset = pPosition - transform.position;
            float lPixelsPerUnit = pixelHeight * 0.5f / orthographicSize;
            return new Vector3(pixelWidth * 0.5f + lOffset.x * lPixelsPerUnit, pixelHeight * 0.5f + lOffset.y * lPixelsPerUnit, lOffset.z);
        }
    }
}
