using UnityEngine;

namespace Home
{
    /// <summary>
    /// The camera that draws the UI canvases.
    /// </summary>
    public static class GameCameraUI
    {
        public static Camera CameraUI => Camera.main;
    }
}
