/*
 * Loads images and icons sized for a display scale, either from an assembly's manifest resources
 * or, when the assembly is null, from files on disk. DPIUtils reads the screen DPI once and turns
 * DPISupportingMode values into sorted scale factors. For a resource it derives per-scale names
 * such as Name.2x.png, checks which exist, picks the nearest one at or above the requested scale
 * (falling back to smaller ones), and resizes it to the exact request. Manifest name lists and
 * per-path lookup results are cached in static dictionaries keyed by assembly full name.
 * MultiScalingImageListResourcesManager keeps one ordered list of resources and builds a matching
 * ImageList per requested scale through DPIUtils.GetBitmap.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace FarPoint.Win.DPISupporting
{
    /// <summary>
    /// Pairs a scale factor with the resource name that holds the image for that scale;
    /// ScaleFactorComparer orders these by ScaleFactor alone.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct ScaleResourceInfo
    {
        public float ScaleFactor;

        public string ResourcePath;

        public ScaleResourceInfo(float scaleFactor, string resourcePath)
        {
            ScaleFactor = scaleFactor;
            ResourcePath = resourcePath;
        }
    }

    /// <summary>
    /// DPI支持类
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DPIUtils
    {
        /// <summary>
        /// Reference DPI for scale 1.0, so 144 DPI maps to 1.5 and 192 DPI to 2.
        /// </summary>
        const float BasicDPI = 96f;
        /// <summary>
        /// The list of scale factor defined by DPISupportingMode 
        /// </summary>
        static float[] _dpiSupportScaleFactor = null;
        /// <summary>
        /// Captured once in the static constructor, so a DPI change while the process runs is not
        /// seen here.
        /// </summary>
        static SizeF _currentDPI;
        /// <summary>
        /// Per assembly full name, the set of its manifest resource names; only key presence is
        /// used, and every stored value is true.
        /// </summary>
        static Dictionary<string, Dictionary<string, bool>> _asmManifestResourceNames;
        /// <summary>
        /// Per assembly full name and then base resource path, the existing scaled variants found
        /// on the first lookup, or null when none existed; null results are cached as well.
        /// </summary>
        static Dictionary<string, Dictionary<string, List<ScaleResourceInfo>>> _cachedScaleResInfos;

        static DPIUtils()
        {
            _dpiSupportScaleFactor = null;
            _asmManifestResourceNames = new Dictionary<string, Dictionary<string, bool>>();
            _cachedScaleResInfos = new Dictionary<string, Dictionary<string, List<ScaleResourceInfo>>>();

            // A Graphics for the null window handle reports the screen's DPI; it is disposed right
            // after both axes are read.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
            _currentDPI = new SizeF(g.DpiX, g.DpiY);
            g.Dispose();
        }

        /// <summary>
        /// 获取当前显示器DPI
        /// </summary>
        public static SizeF CurrentDPI { get { return _currentDPI; } }

        /// <summary>
        /// 获取当前显示器放大
        /// </summary>
        public static float ScaleFactor { get { return _currentDPI.Width / BasicDPI; } }

        /// <summary>
        /// Builds the scale list once from every DPISupportingMode value divided by 96, sorted
        /// ascending (a value of 144 gives 1.5). Each call returns a fresh copy, so callers cannot
        /// change the cached array.
        /// </summary>
        public static float[] GetDPISupportingScaleFactor()
        {
            if (_dpiSupportScaleFactor == null)
            {
                List<float> set = new List<float>();

                foreach (DPISupportingMode mode in Enum.GetValues(typeof(DPISupportingMode)))
                    set.Add((int)mode / BasicDPI);

                set.Sort();
                _dpiSupportScaleFactor = set.ToArray();
            }

            float[] factors = new float[_dpiSupportScaleFactor.Length];

            _dpiSupportScaleFactor.CopyTo(factors, 0);

            return factors;
        }

        /// <summary>
        /// With a null assembly this is a plain file-system check and nothing is cached. Otherwise
        /// the assembly's manifest names are read once and kept, so the test is an exact,
        /// case-sensitive lookup of resourcePath among full manifest names.
        /// </summary>
        public static bool IsResourceExists(Assembly assembly, string resourcePath)
        {
            bool isExists = false;
            Dictionary<string, bool> resourceNames = null;
            
            if (assembly == null)
            {
                return File.Exists(resourcePath);
            }

            string asmFullName = assembly.FullName;

            if (!_asmManifestResourceNames.TryGetValue(asmFullName, out resourceNames))
            {
                resourceNames = new Dictionary<string, bool>();

                string[] names = assembly.GetManifestResourceNames();

                foreach (string name in names)
                    resourceNames[name] = true;

                _asmManifestResourceNames.Add(asmFullName, resourceNames);
            }

            if (resourceNames.TryGetValue(resourcePath, out isExists))
                return true;

            return false;
        }

        /// <summary>
        /// Returns one name per factor, in the same order. Factor 1 keeps the base name, and any
        /// other factor inserts ".&lt;factor&gt;x" before the extension, formatted with the
        /// invariant culture so 1.5 is never written 1,5. Example: Res.Add.png with factors {1, 2}
        /// gives Res.Add.png and Res.Add.2x.png. Null or empty factors give null.
        /// </summary>
        public static string[] GetScaleResourcePaths(string resourcePath, float[] scaleFactors)
        {
            if (scaleFactors == null || scaleFactors.Length == 0)
                return null;

            string dir = Path.GetDirectoryName(resourcePath);
            string fileName = Path.GetFileNameWithoutExtension(resourcePath);
            string ext = Path.GetExtension(resourcePath);
            string[] resourceNames = new string[scaleFactors.Length];

            for (int i = 0; i < scaleFactors.Length; i++)
            {
                if (scaleFactors[i] == 1f)
                    resourceNames[i] = resourcePath;
                else
                    resourceNames[i] = Path.Combine(dir, fileName + "." + scaleFactors[i].ToString(System.Globalization.CultureInfo.InvariantCulture) + "x" + ext);
            }

            return resourceNames;
        }

        /// <summary>
        /// Keeps only the candidate names that exist, preserving the order of scaleFactors, so the
        /// list is ascending when the factors are. Returns null rather than an empty list when
        /// nothing matches.
        /// </summary>
        public static List<ScaleResourceInfo> GetExistingScaleResourceInfos(Assembly assembly, string resourcePath, float[] scaleFactors)
        {
            if (scaleFactors == null || scaleFactors.Length == 0)
                return null;

            string[] resourceNames = GetScaleResourcePaths(resourcePath, scaleFactors);
            List<ScaleResourceInfo> availableInfo = new List<ScaleResourceInfo>();

            for (int i = 0; i < resourceNames.Length; i++)
            {
                if (IsResourceExists(assembly, resourceNames[i]))
                    availableInfo.Add(new ScaleResourceInfo(scaleFactors[i], resourceNames[i]));
            }
            
            if (availableInfo.Count > 0)
                return availableInfo;
            
            return null;
        }

        /// <summary>
        /// Finds the cached or freshly computed variants for resourcePath, plus the index of the
        /// smallest variant whose scale is at least currentScaleFactor, or of the largest variant
        /// if none is. The cache is keyed only by assembly and path, so the factors passed on the
        /// first lookup decide the result for later calls with other factors. Null assemblies are
        /// never cached.
        /// </summary>
        static bool TryGetScaleResourceInfoIndex(Assembly assembly, string resourcePath, float currentScaleFactor, float[] dpiScaleFactors, out List<ScaleResourceInfo> resourceInfos, out int index)
        {
            resourceInfos = null;

            if (assembly == null)
            {
                resourceInfos = GetExistingScaleResourceInfos(assembly, resourcePath, dpiScaleFactors);
            }
            else
            {
                Dictionary<string, List<ScaleResourceInfo>> cachedInfos = null;

                if (!_cachedScaleResInfos.TryGetValue(assembly.FullName, out cachedInfos))
                {
                    cachedInfos = new Dictionary<string, List<ScaleResourceInfo>>();
                    _cachedScaleResInfos.Add(assembly.FullName, cachedInfos);
                }

                if (!cachedInfos.TryGetValue(resourcePath, out resourceInfos))
                {
                    resourceInfos = GetExistingScaleResourceInfos(assembly, resourcePath, dpiScaleFactors);
                    cachedInfos.Add(resourcePath, resourceInfos);
                }
            }

            if (resourceInfos == null || resourceInfos.Count == 0)
            {
                index = -1;
                return false;
            }

            // BinarySearch needs the list ascending by scale. With variants {1, 2}, a request of
            // 1.5 returns ~1, giving index 1 (the 2x image). A request of 3 returns ~2, giving
            // index 2, which equals Count and is stepped back to 1.
            index = resourceInfos.BinarySearch(new ScaleResourceInfo(currentScaleFactor, null), new ScaleFactorComparer());

            if (index < 0)
                index = ~index;

            if (index == resourceInfos.Count)
                index--;

            return true;
        }

        /// <summary>
        /// Uses the DPISupportingMode scale list as the candidate variants.
        /// </summary>
        public static Bitmap GetBitmap(Assembly assembly, string resourcePath, float requestScaleFactor)
        {
            return GetBitmap(assembly, resourcePath, requestScaleFactor, GetDPISupportingScaleFactor());
        }

        public static Bitmap GetBitmap(Assembly assembly, string resourcePath, float requestScaleFactor, float[] scaleFactors)
        {
            return GetBitmap(assembly, resourcePath, requestScaleFactor, scaleFactors, null, null);
        }

        /// <summary>
        /// Get a suitable bitmap for current screen dpi. Return null if no bitmap found, the returned 
        /// value need to be disposed by you.
        /// </summary>
        public static Bitmap GetBitmap(Assembly assembly, string resourcePath, float requestScaleFactor, float[] scaleFactors, IBitmapProcessing prescaleProcessing, IBitmapProcessing postscaleProcessing)
        {
            List<ScaleResourceInfo> resourceInfos;
            int resourceInfoIdx;

            if (TryGetScaleResourceInfoIndex(assembly, resourcePath, requestScaleFactor, scaleFactors, out resourceInfos, out resourceInfoIdx))
            {
                // First tries the chosen variant and every larger one, so the image is normally
                // shrunk rather than enlarged. A variant whose stream is missing or fails to
                // decode is skipped.
                for (int i = resourceInfoIdx; i < resourceInfos.Count; ++i)
                {
                    ScaleResourceInfo info = resourceInfos[i];
                    Bitmap oriImage = GetBitmap(assembly, info.ResourcePath);

                    if (oriImage != null)
                    {
                        // The ratio maps the variant to the requested scale: a 32 px 2x image
                        // requested at 1.5 is scaled by 0.75 to 24 px. The loaded original is
                        // disposed because ScaleBitmap returns a new bitmap.
                        var scaledImage = ScaleBitmap(oriImage, requestScaleFactor / info.ScaleFactor, prescaleProcessing, postscaleProcessing);
                        oriImage.Dispose();
                        return scaledImage;
                    }
                }

                // Only when no variant at or above the index loads does it fall back to smaller
                // variants, nearest first, which means enlarging them.
                for (int i = resourceInfoIdx - 1; i >= 0; i--)
                {
                    ScaleResourceInfo info = resourceInfos[i];
                    Bitmap oriImage = GetBitmap(assembly, info.ResourcePath);

                    if (oriImage != null)
                    {
                        var scaledImage = ScaleBitmap(oriImage, requestScaleFactor / info.ScaleFactor, prescaleProcessing, postscaleProcessing);
                        oriImage.Dispose();
                        return scaledImage;
                    }
                }
            }

            // Null when no variant exists or none could be loaded.
            return null;
        }

        /// <summary>
        /// Same lookup as GetBitmap; the result is a new Bitmap that the caller must dispose.
        /// </summary>
        public static Image GetImage(Assembly assembly, string resourcePath, float requestScaleFactor)
        {
            return GetImage(assembly, resourcePath, requestScaleFactor, GetDPISupportingScaleFactor());
        }

        public static Image GetImage(Assembly assembly, string resourcePath, float requestScaleFactor, float[] scaleFactors)
        {
            return GetBitmap(assembly, resourcePath, requestScaleFactor, scaleFactors);
        }

        /// <summary>
        /// 以指定的比例缩放一个 Bitmap，并返回缩放后的影像。（会返回一个新的Bitmap，请注意处理原Bitmap的Disopse。）
        /// </summary>
        /// <param name="prescaleProcessing">缩小前的处理器</param>
        /// <param name="postscaleProcessing">放大后的处理器</param>
        public static Bitmap ScaleBitmap(Bitmap originalBitmap, float scaleFactor, IBitmapProcessing prescaleProcessing, IBitmapProcessing postscaleProcessing)
        {
            // The caller keeps ownership of originalBitmap; only intermediate bitmaps created here
            // are disposed.
            if (originalBitmap != null)
            {
                Bitmap processedBitmap;

                if (prescaleProcessing != null)
                    processedBitmap = prescaleProcessing.Process(originalBitmap);
                else
                    processedBitmap = originalBitmap;

                // The new size is truncated toward zero per axis: 32 x 0.75 gives 24, but 25 x
                // 0.75 = 18.75 gives 18. A scale of 1 still produces a new copy.
                Bitmap scaledImage = new Bitmap(processedBitmap, (int)(processedBitmap.Width * scaleFactor), (int)(processedBitmap.Height * scaleFactor));
                
                // If the prescale processor returned a new bitmap, it is disposed here once the
                // scaled copy exists; if it returned the original, the original is left alone.
                if (originalBitmap != processedBitmap)
                    processedBitmap.Dispose();

                Bitmap postscaledBitmap;

                if (postscaleProcessing != null)
                {
                    postscaledBitmap = postscaleProcessing.Process(scaledImage);
                    
                    // The scaled image is always new here, so after post-processing it is
                    // disposed unless the processor returned it.
                    if (postscaledBitmap != scaledImage)
                        scaledImage.Dispose();
                }
                else
                {
                    postscaledBitmap = scaledImage;
                }

                return postscaledBitmap;
            }

            // A null input yields null without calling either processor.
            return null;
        }

        public static Bitmap GetBitmap(Assembly assembly, string resourcePath)
        {
            Stream imageStream = GetStream(assembly, resourcePath);

            if (imageStream != null)
            {
                try
                {
                    // The bitmap may need its stream for its lifetime, so the stream is closed
                    // only when loading fails; decode errors yield null.
                    return new Bitmap(imageStream);
                }
                catch
                {
                    imageStream.Close();
                }
            }

            return null;
        }

        public static Image GetImage(Assembly assembly, string resourcePath)
        {
            Stream imageStream = GetStream(assembly, resourcePath);

            if (imageStream != null)
            {
                try
                {
                    // Image.FromStream may need its stream for the image's lifetime, so the
                    // stream is closed only when loading fails.
                    return Image.FromStream(imageStream);
                }
                catch
                {
                    imageStream.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// A null assembly means resourcePath is a file path, opened read-only; otherwise it names
        /// a manifest resource, and a missing resource gives null. Any exception while opening is
        /// swallowed and also yields null, so callers only test for null.
        /// </summary>
        public static Stream GetStream(Assembly assembly, string resourcePath)
        {
            Stream stream = null;

            try
            {
                stream = assembly == null ? new FileStream(resourcePath, FileMode.Open, FileAccess.Read) : assembly.GetManifestResourceStream(resourcePath);
            }
            catch
            {
            }

            return stream;
        }

        /// <summary>
        /// Requests a square icon of the given size from the stream-based overload.
        /// </summary>
        public static Icon GetIcon(Assembly assembly, string resourcePath, int size)
        {
            return GetIcon(assembly, resourcePath, size, size);
        }

        /// <summary>
        /// Reads an object named resourceName from a .resources set through ResourceManager and
        /// copies it at size x size. A missing entry, a non-Icon entry or any exception during
        /// lookup yields null.
        /// </summary>
        public static Icon GetIcon(Assembly assembly, string baseName, string resourceName, int size)
        {
            ResourceManager res = new ResourceManager(baseName, assembly);

            if (res != null)
            {
                try
                {
                    object obj = res.GetObject(resourceName);
                    if (obj != null && obj is Icon)
                    {
                        return new Icon((Icon)obj, size, size);
                    }
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Unlike GetBitmap, this closes the stream in every case, including after success; a
        /// decode failure yields null.
        /// </summary>
        public static Icon GetIcon(Assembly assembly, string resourcePath, int width, int height)
        {
            Stream iconStream = GetStream(assembly, resourcePath);

            if (iconStream != null)
            {
                try
                {
                    return new Icon(iconStream, width, height);
                }
                catch { }
                finally
                {
                    iconStream.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Compares by ScaleFactor only, so the search key in TryGetScaleResourceInfoIndex can
        /// carry a null ResourcePath.
        /// </summary>
        class ScaleFactorComparer : IComparer<ScaleResourceInfo>
        {
            public int Compare(ScaleResourceInfo x, ScaleResourceInfo y)
            {
                return x.ScaleFactor.CompareTo(y.ScaleFactor);
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MultiScalingImageListResourcesManager : IDisposable
    {
        /// <summary>
        /// When true, each image is added with its resource name as its key, so ImageList keys
        /// match the names passed to AddImage.
        /// </summary>
        bool _imageListHaveKey = false;

        /// <summary>
        /// Base image size at scale 1; each ImageList's ImageSize is this size times its scale
        /// factor.
        /// </summary>
        Size _imageSize = new Size(16, 16);

        ColorDepth _colorDepth = ColorDepth.Depth8Bit;

        /// <summary>
        /// Parallel to _resourceNames: entry i of both lists describes the i-th image added, and
        /// every ImageList holds its images in this order.
        /// </summary>
        List<Assembly> _assemblies = new List<Assembly>();

        List<string> _resourceNames = new List<string>();

        /// <summary>
        /// One ImageList per scale factor requested through GetImageList, keyed by exact float
        /// equality.
        /// </summary>
        Dictionary<float, ImageList> _settingedImageLists = new Dictionary<float, ImageList>();

        public MultiScalingImageListResourcesManager(bool imageListHaveKey)
        {
            _imageListHaveKey = imageListHaveKey;
        }

        public MultiScalingImageListResourcesManager(Size imageSize, bool imageListHaveKey)
        {
            _imageSize = imageSize;
            _imageListHaveKey = imageListHaveKey;
        }

        public MultiScalingImageListResourcesManager(ColorDepth colorDepth, bool imageListHaveKey)
        {
            _colorDepth = colorDepth;
            _imageListHaveKey = imageListHaveKey;
        }

        public MultiScalingImageListResourcesManager(Size imageSize, ColorDepth colorDepth, bool imageListHaveKey)
        {
            _imageSize = imageSize;
            _colorDepth = colorDepth;
            _imageListHaveKey = imageListHaveKey;
        }

        public int Count { get { return _resourceNames.Count; } }

        /// <summary>
        /// Appends to the master lists and to every ImageList already built, so image indexes stay
        /// aligned across all scales.
        /// </summary>
        public void AddImage(Assembly assembly, string resourceName)
        {
            _assemblies.Add(assembly);
            _resourceNames.Add(resourceName);

            foreach (var pair in _settingedImageLists)
                AddImage(pair.Value, assembly, resourceName, pair.Key);
        }

        /// <summary>
        /// Disposes every built ImageList and forgets all resources. The manager can be filled
        /// again afterwards, and lists are rebuilt on demand.
        /// </summary>
        public void Clear()
        {
            _assemblies.Clear();
            _resourceNames.Clear();

            foreach (var pair in _settingedImageLists)
            {
                var imageList = pair.Value;

                if (imageList != null)
                {
                    imageList.Images.Clear();
                    imageList.Dispose();
                    imageList = null;
                }
            }

            _settingedImageLists.Clear();
        }

        /// <summary>
        /// Builds the list for a scale on its first request from all resources added so far, then
        /// caches it; later AddImage calls keep it in sync. The manager owns the returned list and
        /// disposes it in Clear and Dispose.
        /// </summary>
        public ImageList GetImageList(float scaleFactor)
        {
            ImageList imageList = null;

            if (!_settingedImageLists.TryGetValue(scaleFactor, out imageList))
            {
                imageList = CreateMultiScalingImageList(scaleFactor);

                _settingedImageLists.Add(scaleFactor, imageList);
            }

            return imageList;
        }

        ImageList CreateMultiScalingImageList(float scaleFactor)
        {
            ImageList imageList = new ImageList();
            imageList.ColorDepth = _colorDepth;
            // The size is truncated per axis: 16 x 1.5 = 24 and 16 x 1.25 = 20.
            imageList.ImageSize = new Size((int)(_imageSize.Width * scaleFactor), (int)(_imageSize.Height * scaleFactor));

            for (int i = 0; i < _resourceNames.Count; i++)
                AddImage(imageList, _assemblies[i], _resourceNames[i], scaleFactor);

            return imageList;
        }

        /// <summary>
        /// Each image is loaded through DPIUtils.GetBitmap for this list's scale, so it comes from
        /// the nearest variant, resized to that scale.
        /// </summary>
        void AddImage(ImageList imageList, Assembly assembly, string resourceName, float scaleFactor)
        {
            if (_imageListHaveKey)
                imageList.Images.Add(resourceName, DPIUtils.GetBitmap(assembly, resourceName, scaleFactor));
            else
                imageList.Images.Add(DPIUtils.GetBitmap(assembly, resourceName, scaleFactor));
        }

        #region IDisposable Members

        /// <summary>
        /// Does the same as Clear, so the object remains usable after disposal.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        #endregion
    }
}
