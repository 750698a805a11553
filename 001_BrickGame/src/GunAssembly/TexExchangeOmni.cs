/*
 * Paints a 256×256 grayscale mask that the first material of each child mesh reads as _BlendMask,
 * and reports how much of it has been painted. Awake builds the brush kernel and, when MeshInTex
 * is set, maps the white pixels of MeshInTex to row-packed logical coordinates. A weapon-state
 * event whose flags fall within _readyStates runs Ready, which binds the mask to every child
 * MeshRenderer, adds MeshColliders and clears the mask to black. ExchangeByRay then raycasts,
 * turns the hit UV into a mask pixel and adds the brush there. GetExchangePercent measures the
 * share of samples that pass a colour test, and DrawBrushAll and DrawUnInTexAll set whole regions
 * at once.
 */
using System.Linq;
using UnityEngine;

namespace GunAssembly
{
    public class TexExchangeOmni : MonoBehaviour
    {
        /// <summary>
        /// A predicate that decides whether one mask colour counts as exchanged.
        /// </summary>
        public delegate bool CheckExchangeFun(Color color);

        // === 笔刷设置 ===
        [Range(1, 256)] public int BrushSize = 10;


        /// <summary>
        /// The brush image must be readable. Awake stores white minus each sample, so dark pixels
        /// paint strongly and white pixels not at all.
        /// </summary>
        public Texture2D Brush;


        /// <summary>
        /// The red threshold used by the parameterless GetExchangePercent. It is a colour level,
        /// not a share of pixels.
        /// </summary>
        [SerializeField] [Range(0, 1)] private float _exchangePercentageTarget = 0.8f;

        // === 主 mask 纹理 ===
        private Texture2D _maskTexture;
        /// <summary>
        /// The side length of the square mask and of both lookup arrays. All pixel indexing here
        /// assumes this size.
        /// </summary>
        private readonly int _maskWidth = 256;

        private MeshRenderer[] _mesheRenders;
        private MeshFilter[] _mesheFilters;

        /// <summary>
        /// The kernel is sampled once in Awake. BrushSize must not change afterwards, because
        /// DrawBrush recomputes length from it and indexes this array.
        /// </summary>
        private Color[,] _brushColors;

        /// <summary>
        /// Optional part mask in which pixels with red above 0.5 belong to the part. When it is
        /// set, percentages count only those pixels.
        /// </summary>
        public Texture2D MeshInTex;

        /// <summary>
        /// Indexed by real pixel [x, y]. An entry is non-null only for part pixels and holds their
        /// logical coordinate; _logicToRealArr is the reverse map.
        /// </summary>
        private Vector2Int?[,] _realToLogicArr;
        private Vector2Int?[,] _logicToRealArr;

        // === 初始化 ===
        private void Awake()
        {
            _maskTexture = new Texture2D(_maskWidth, _maskWidth);

            if (!Brush.isReadable)
            {
                Debug.LogError("Brush图片读写开关没有打开");
            }


            // BrushSize rounds up to an even kernel: 10 gives halfRange 5 and length 10, and 9
            // also gives 5 and 10.
            int halfRange = Mathf.CeilToInt(BrushSize * 0.5f);
            int length = 2 * halfRange;

            _brushColors = new Color[length, length];
            for (int x = 0; x < length; x++)
            {
                for (int y = 0; y < length; y++)
                {
                    // Bilinear sampling at x/length stretches the brush image over the kernel,
                    // whatever the image's resolution.
                    _brushColors[x, y] = Color.white - Brush.GetPixelBilinear(x / (float)length, y / (float)length);
                }
            }

            //处理MeshInTex
            if (MeshInTex != null)
            {
                if (!MeshInTex.isReadable)
                {
                    Debug.LogError("部件黑白图片，读写开关没有打开");
                }


                _realToLogicArr = new Vector2Int?[_maskWidth, _maskWidth];
                _logicToRealArr = new Vector2Int?[_maskWidth, _maskWidth];

                // Replaced by the TextureScale.ScaleCopy result at mask size, so pixel i of it
                // lines up with mask pixel i.
                MeshInTex = TextureScale.ScaleCopy(MeshInTex, _maskWidth, _maskWidth);

                var colors = MeshInTex.GetPixels();
                int logicH = 0;
                int logicW = -1;
                // Pixels come in row-major order from the bottom row. Each part pixel gets its
                // rank within its row as logical x and its real row as logical y. For example,
                // white pixels at x 10, 11 and 40 in row 5 become (0,5), (1,5) and (2,5).
                for (int i = 0; i < colors.Length; i++)
                {
                    if (colors[i].r > 0.5f)
                    {
                        var x = i % _maskWidth;
                        var y = (i - x) / _maskWidth;
                        logicW++;

                        // A part pixel on a higher row starts a new logical row at index 0.
                        if (y > logicH)
                        {
                            logicH = y;
                            logicW = 0;
                        }

                        _logicToRealArr[logicW, logicH] = new Vector2Int(x, y);
                        _realToLogicArr[x, y] = new Vector2Int(logicW, logicH);
                    }
                }
            }
        }


        private void OnEnable()
        {
            // Subscribing only while enabled keeps a disabled painter from resetting its mask.
            _onStateChange.OnEventRaised += ReadyMask;
        }

        private void OnDisable()
        {
            _onStateChange.OnEventRaised -= ReadyMask;
        }

        private void ReadyMask(WeaponState state)
        {
            // HasFlag is true only when every flag of the raised state is also in _readyStates. A
            // state with any other flag does nothing.
            if (_readyStates.HasFlag(state))
            {
                Ready();
            }
        }

        [SerializeField] private WeaponState _readyStates;
        [SerializeField] private WeaponStateDataEventChannelSO _onStateChange;


        private void Ready()
        {
            Debug.Log("Brush Ready");

            //获得mesh资源
            var meshes = GetComponentsInChildren<MeshRenderer>(includeInactive: true);
            // Cached for GetPercentWithoutBWTex. Each renderer also gets a MeshCollider, since
            // hit.textureCoord in ExchangeByRay is filled only for MeshCollider hits.
            this._mesheRenders = meshes.ToArray();
            this._mesheFilters = meshes.Select(k => k.GetComponent<MeshFilter>()).ToArray();

            //添加遮罩
            foreach (var mesh in meshes)
            {
                // Renderer.materials gives this renderer its own material instances, so the mask
                // binds per renderer and not to the shared asset.
                var mat = mesh.materials[0];


                mat.SetTexture("_BlendMask", _maskTexture);
                mat.SetFloat("_BlendContrast", 1f);
                mat.SetFloat("_BlendProgress", 1);


                //设置层级要比机匣的材质质量要高
                var lastMat = mesh.materials[^1];
                mat.renderQueue = lastMat.renderQueue + 1;

                //添加碰撞，后续实现点击需要使用
                if (mesh.GetComponent<MeshCollider>() == null)
                    mesh.gameObject.AddComponent<MeshCollider>();
            }

            //初始化遮罩为全黑
            var dataArr = _maskTexture.GetRawTextureData<Color32>();
            // Every entry becomes opaque black, so each Ready call wipes earlier strokes and
            // coverage starts from zero.
            var emptyC = new Color32(0, 0, 0, 255);
            for (int i = 0; i < dataArr.Length; i++)
            {
                dataArr[i] = emptyC;
            }

            // Apply uploads the edited CPU data to the GPU. Without it, the material would not see
            // the cleared mask.
            _maskTexture.Apply();
        }

        /// <summary>
        /// 通过光线笔刷
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="layerMask"></param>
        /// <param name="hit"></param>
        /// <returns>成功碰撞返回true</returns>
        public bool ExchangeByRay(Ray ray, out RaycastHit hit, LayerMask layerMask)
        {
            // 1000 is the ray length. The FindInParent check rejects hits on colliders outside
            // this object's hierarchy.
            if (Physics.Raycast(ray, out hit, 1000, layerMask) && hit.collider.transform.FindInParent(transform))
            {
                Debug.Log("Raycast Hit Bro");

                //获取碰撞点的uv坐标
                var uv = hit.textureCoord;

                //转换为像素坐标
                int x = (int)(uv.x * _maskTexture.width) % _maskTexture.width;
                // The modulo wraps uv 1.0 to pixel 0: 1.0 × 256 = 256, and 256 % 256 = 0. x is
                // computed the same way.
                int y = (int)(uv.y * _maskTexture.height) % _maskTexture.height;

                //在像素坐标处绘制笔刷
                DrawBrush(x, y, _maskTexture);

                return true;
            }

            return false;
        }

        // === 笔刷绘制方法，直接修改 RawTextureData ===
        private void DrawBrush(int x, int y, Texture2D tex)
        {
            // 画笔的大小（中心在x,y）
            int halfRange = Mathf.CeilToInt(BrushSize * 0.5f);
            int length = 2 * halfRange;


            // 绘制开始的左下角坐标
            int startX = x - halfRange;
            int startY = y - halfRange;

            //获得rowdata
            var byteCollection = tex.GetRawTextureData<Color32>();

            // This Color32 view matches the 4-byte RGBA layout that a Texture2D made with the
            // plain width/height constructor has.
            for (int pixelY = 0; pixelY < length; pixelY++)
            {
                int realY = startY + pixelY;
                // C# % keeps the sign, so a negative row is shifted up. y 2 with halfRange 5 gives
                // startY -3 and then row 253, so strokes wrap across the texture edges.
                realY %= tex.height;
                if (realY < 0)
                {
                    realY = tex.height + realY;
                }

                for (int pixelX = 0; pixelX < length; pixelX++)
                {
                    var maskCol = _brushColors[pixelX, pixelY];
                    if (!Mathf.Approximately(0, maskCol.r))
                    {
                        int realX = startX + pixelX;
                        realX %= tex.width;
                        if (realX < 0)
                        {
                            realX = tex.width + realX;
                        }

                        // The strength adds to the stored red, so repeated strokes brighten.
                        // Converting Color to Color32 clamps sums above 1 at white.
                        int offsetIndex = realY * tex.width + realX;

                        //取出需要叠合的相应颜色
                        float value = maskCol.r + byteCollection[offsetIndex].r / 255f;

                        //将原图设定为亮色
                        byteCollection[offsetIndex] = new Color(value, value, value, 1);
                    }
                }
            }

            // One Apply per stroke uploads the whole mask.
            tex.Apply();
        }

        /// <summary>
        /// Paints in logical space. The UV pixel is mapped through _realToLogicArr, the kernel is
        /// laid out around that logical point, and each covered cell is mapped back through
        /// _logicToRealArr. A stroke starting on a non-part pixel does nothing, and the stored
        /// value is multiplied, not added. It needs MeshInTex, since both arrays exist only then.
        /// </summary>
        private void DrawBrushWithInTex(float u, float v, Texture2D tex)
        {
            //转换为像素坐标
            int pixX = (int)(u * tex.width) % tex.width;
            int pixY = (int)(v * tex.height) % tex.height;
            var point = _realToLogicArr[pixX, pixY];

            if (point == null)
            {
                return;
            }


            //x,y是逻辑坐标
            int x = point.Value.x;
            int y = point.Value.y;

            // 画笔的大小（中心在x,y）
            int halfRange = Mathf.CeilToInt(BrushSize * 0.5f);
            int length = 2 * halfRange;


            // 绘制开始的左下角坐标
            int startX = x - halfRange;
            int startY = y - halfRange;


            var byteCollection = tex.GetPixels();

            for (int pixelY = 0; pixelY < length; pixelY++)
            {
                int realY = startY + pixelY;
                realY %= tex.height;
                if (realY < 0)
                {
                    realY = tex.height + realY;
                }

                for (int pixelX = 0; pixelX < length; pixelX++)
                {
                    var maskCol = _brushColors[pixelX, pixelY];
                    if (!Mathf.Approximately(1, maskCol.r))
                    {
                        int realX = startX + pixelX;
                        realX %= tex.width;
                        if (realX < 0)
                        {
                            realX = tex.width + realX;
                        }

                        // Logical cells with no part pixel, such as the tail of a short row, are
                        // skipped.
                        var vec = _logicToRealArr[realX, realY];
                        if (vec == null) continue;
                        //逻辑坐标也要转换为真实坐标
                        int offsetIndex = vec.Value.y * tex.width + vec.Value.x;

                        //取出需要叠合的相应颜色
                        float value = maskCol.r * byteCollection[offsetIndex].r;

                        //将原图设定为亮色
                        byteCollection[offsetIndex] = new Color(value, value, value, value);
                    }
                }
            }

            tex.SetPixels(byteCollection);

            tex.Apply();
        }

        // === 获取达到目标的像素比例 ===
        public float GetExchangePercent(CheckExchangeFun checkExangeFun)
        {
            // Without a part mask, coverage is sampled at mesh vertex UVs. With one, every part
            // pixel is counted.
            if (MeshInTex == null)
            {
                return GetPercentWithoutBWTex(checkExangeFun);
            }
            else
            {
                return GetPercentWithBWTex(checkExangeFun);
            }
        }

        public float GetExchangePercent()
        {
            // With the default 0.8, a pixel counts once its red reaches 0.8, after one strong
            // stroke or several weak ones.
            return GetExchangePercent(color => color.r >= _exchangePercentageTarget);
        }

        /// <summary>
        /// Each UV of each active mesh is one sample, so coverage is weighted by vertex density,
        /// not surface area. It needs Ready to have filled _mesheFilters. With no active meshes or
        /// no UVs it reports 1.
        /// </summary>
        private float GetPercentWithoutBWTex(CheckExchangeFun checkExangeFun)
        {
            int total = 0;
            float count = 0;
            foreach (var filter in _mesheFilters)
            {
                if (!filter.gameObject.activeInHierarchy)
                    continue;


                total += filter.mesh.uv.Length;


                foreach (var uv in filter.mesh.uv)
                {
                    if (checkExangeFun(_maskTexture.GetPixelBilinear(uv.x, uv.y)))
                    {
                        count++;
                    }
                }
            }

            if (total <= 0)
            {
                return 1;
            }

            return count / total;
        }

        /// <summary>
        /// Counts only pixels that belong to the part and reads the mask at the same index. For
        /// example, 30 of 40 part pixels passing gives 0.75, and no part pixels gives 1.
        /// </summary>
        private float GetPercentWithBWTex(CheckExchangeFun checkExangeFun)
        {
            int total = 0;
            float count = 0;

            var colorArray = _maskTexture.GetPixels();

            for (int x = 0; x < MeshInTex.width; x++)
            {
                for (int y = 0; y < MeshInTex.height; y++)
                {
                    if (_realToLogicArr[x, y] != null)
                    {
                        total++;
                        int offsetIndex = y * _maskTexture.width + x;
                        if (checkExangeFun(colorArray[offsetIndex]))
                        {
                            count++;
                        }
                    }
                }
            }

            if (total <= 0)
            {
                return 1;
            }

            return count / total;
        }

        /// <summary>
        /// Caps the red of every non-part pixel at maskColor.r by writing maskColor over brighter
        /// pixels. Without MeshInTex it does nothing.
        /// </summary>
        public void DrawUnInTexAll(Color maskColor)
        {
            if (MeshInTex == null)
            {
                return;
            }

            var byteCollection = _maskTexture.GetPixels();

            for (int x = 0; x < _maskTexture.width; x++)
            {
                for (int y = 0; y < _maskTexture.height; y++)
                {
                    if (_realToLogicArr[x, y] == null)
                    {
                        int offsetIndex = y * _maskTexture.width + x;
                        if (byteCollection[offsetIndex].r > maskColor.r)
                        {
                            byteCollection[offsetIndex] = maskColor;
                        }
                    }
                }
            }


            _maskTexture.SetPixels(byteCollection);
            _maskTexture.Apply();
        }

        /// <summary>
        /// Raises every pixel whose red is below maskColor.r to maskColor.
        /// DrawBrushAll(Color.white) makes every pixel pass the default test.
        /// </summary>
        public void DrawBrushAll(Color maskColor)
        {
            var colorArray = _maskTexture.GetPixels();

            for (var i = 0; i < colorArray.Length; i++)
            {
                if (colorArray[i].r < maskColor.r)
                {
                    colorArray[i] = maskColor;
                }
            }

            _maskTexture.SetPixels(colorArray);
            _maskTexture.Apply();
        }
    }
}
