/*
 * Renders this object's children into a RenderTexture and shows it on the attached RawImage. Each
 * LateUpdate moves all descendants onto the UIRenderLayer layer and renders them with one hidden
 * camera shared by all instances. It then moves them onto the IgnoreRender layer until the next
 * frame. The texture is a temporary one, sized from the parent canvas rect captured in OnEnable;
 * it is returned on destroy, and also on disable when the flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
namespace NorbeMex
{

    [RequireComponent(typeof(RawImage))]
    [ExecuteInEditMode]

    /// <summary>
    /// Draw layer to UI with RawImage
    /// </summary>
    public class UIRenderLayer : MonoBehaviour
    {
        /// <summary>
        /// Static, so the first instance to render sets it up from its own canvas camera, and every
        /// other instance uses that setup.
        /// </summary>
        static Camera _particleCamera;
        RenderTexture _renderTexture;

        public const string renderLayerName = "UIRenderLayer";
        public const string ignoreRenderLayer = "IgnoreRender";

        private static int _ignoreLayerInt = -1;
        private static int ingoreLayerInt
        {
            get
            {
                // NameToLayer returns -1 for an unknown layer name, which leaves the cache below
                // zero, so the lookup repeats on later reads.
                if (_ignoreLayerInt < 0)
                {
                    _ignoreLayerInt = LayerMask.NameToLayer(ignoreRenderLayer);
                }
                return _ignoreLayerInt;
            }
        }

        private static int _renderLayerInt = -1;
        public static int renderLayerInt
        {
            get
            {
                if (_renderLayerInt < 0)
                {
                    _renderLayerInt = LayerMask.NameToLayer(renderLayerName);
                }
                return _renderLayerInt;
            }
        }

        [SerializeField]
        bool _relaseTextureWhenDisable; //release render texture when disable for saving buffer

        static Camera EnsureParticleCamera(UIRenderLayer holder)
        {
            if (_particleCamera == null)
            {
                Canvas canvas = holder.GetComponentInParent<Canvas>();
                Camera canvasCamera = canvas.worldCamera;
                


                GameObject go = new GameObject("UIRenderLayerCamera");
                Camera renderCamera = go.AddComponent<Camera>();
                if (canvasCamera != null)
                {
                    // The capture uses the same view settings as the canvas camera.
                    renderCamera.CopyFrom(canvasCamera);
                }
                else
                {
                    Debug.LogWarning("Can not find camera in canvas,use default setting instead");
                }

                renderCamera.enabled = false;
                renderCamera.cullingMask = 1 << LayerMask.NameToLayer(renderLayerName);

                Color color = renderCamera.backgroundColor;
                // With a solid-color clear, pixels no child covers stay transparent.
                color.a = 0;
                renderCamera.backgroundColor = color;

                _particleCamera = renderCamera;
            }

            return _particleCamera;
            
        }

        private Vector2 _textureSize = new Vector2(100, 100);

        RenderTexture EnsureRenderTexture()
        {
            if (_renderTexture == null)
            {
                // Size is fixed at creation, and the casts truncate: a 1920.6-wide canvas gives
                // 1920. A later canvas resize has no effect until the texture is released and
                // recreated.
                _renderTexture = RenderTexture.GetTemporary((int)_textureSize.x, (int)_textureSize.y);
            }
            return _renderTexture;
        }

        void OnEnable()
        {
            Canvas canvas = GetComponentInParent<Canvas>();

            if (canvas == null)
            {
                Debug.LogError("UIRenderLayer should be under canvas!");
                enabled = false;
                return;
            }

            RectTransform tran = canvas.transform as RectTransform;
            _textureSize = tran.rect.size;
        }

        void OnDestroy()
        {
            ReleaseTexture();
        }

        RawImage _rawImage;
        public RawImage image
        {
            get
            {
                if (_rawImage == null)
                {
                    _rawImage = GetComponent<RawImage>();
                }
                return _rawImage;
            }
        }

        void ReleaseTexture()
        {
            if (_renderTexture != null)
            {
                RenderTexture.ReleaseTemporary(_renderTexture);
                _renderTexture = null;
            }
        }

        void OnDisable()
        {
            // Without the flag the texture survives disable and is reused on re-enable.
            if (_relaseTextureWhenDisable)
            {
                if (_renderTexture != null)
                {
                    ReleaseTexture();
                }
            }

        }

        void LateUpdate()
        {
            // With no children nothing is rendered, and the image keeps the previous texture
            // content.
            if (transform.childCount == 0)
            {
                return;
            }

            // Also recreates the texture after a release, so the image gets the new one.
            if (image.texture != EnsureRenderTexture())
            {
                image.texture = _renderTexture;
            }

            SetChildrenLayer(renderLayerInt);

            Camera camera = EnsureParticleCamera(this);
            camera.targetTexture = EnsureRenderTexture();
            camera.Render();

            // Children stay on this layer between frames, outside the render layer the camera
            // culls for.
            SetChildrenLayer(ingoreLayerInt);
        }

        void SetChildrenLayer(int layer)
        {
            SetChildrenLayer(transform, layer);
        }

        /// <summary>
        /// Recurses depth-first over all descendants; the holder's own layer is never changed.
        /// </summary>
        void SetChildrenLayer(Transform trans, int layer)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                child.gameObject.layer = layer;
                SetChildrenLayer(child, layer);
            }
        }
    }
}
