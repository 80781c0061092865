/*
 * Renders a clone of a camera into a screen-sized RenderTexture only when Capture is called, and
 * exposes the result as Texture; the parameterless constructor clones Camera.main.
 */
using System.Security.Policy;
using UnityEngine;

namespace TabTale {
    public class CaptureCamera {
        private Camera _camera;
        private RenderTexture _texture;

        public CaptureCamera(Camera original) {
            _camera = CameraUtils.CloneCamera(original);
            // Disabled so it does not render every frame, leaving the explicit Render in Capture
            // as its only draw.
            _camera.enabled = false;

            // The size is fixed at construction with a 24-bit depth buffer, so later screen
            // resizes are not followed.
            _texture = new RenderTexture(Screen.width, Screen.height, 24);
            _camera.targetTexture = _texture;
        }

        public CaptureCamera() : this(Camera.main) {}

        public Texture Texture {
            get { return _texture; }
        }
        
        public void Capture () {
            _camera.Render();
        }
        
    }
}
