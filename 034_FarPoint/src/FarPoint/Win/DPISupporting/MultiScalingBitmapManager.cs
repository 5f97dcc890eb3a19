using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace FarPoint.Win.DPISupporting
{
	/// <summary>
	/// One embedded bitmap at the scales it is asked for: each scale is loaded once (through
	/// DPIUtils.GetBitmap, which picks the closest scaled variant of the resource) and kept
	/// until Clear or Dispose. The bitmaps returned belong to the manager.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MultiScalingBitmapManager : IDisposable
	{
		private readonly Assembly _assembly;
		private readonly string _resourceName;
		private readonly Dictionary<float, Bitmap> _bitmaps = new Dictionary<float, Bitmap>();
		private readonly bool _givenBitmaps;

		public MultiScalingBitmapManager(Assembly assembly, string resourceName)
		{
			_assembly = assembly;
			_resourceName = resourceName;
		}

		/// <summary>
		/// A manager over bitmaps given for some scales, with no resource behind them: a scale asked
		/// for gets the bitmap of the closest given scale.
		/// </summary>
		public MultiScalingBitmapManager(Dictionary<float, Bitmap> bitmaps)
		{
			_givenBitmaps = true;
			if (bitmaps != null)
			{
				foreach (KeyValuePair<float, Bitmap> entry in bitmaps)
				{
					_bitmaps[entry.Key] = entry.Value;
				}
			}
		}

		/// <summary>
		/// A manager of its own over the same bitmap: the same resource (its scales loaded again
		/// when asked for), or copies of the given bitmaps, so disposing one leaves the other whole.
		/// </summary>
		public object Clone()
		{
			if (!_givenBitmaps)
			{
				return new MultiScalingBitmapManager(_assembly, _resourceName);
			}
			Dictionary<float, Bitmap> copies = new Dictionary<float, Bitmap>();
			foreach (KeyValuePair<float, Bitmap> entry in _bitmaps)
			{
				copies[entry.Key] = entry.Value == null ? null : new Bitmap(entry.Value);
			}
			return new MultiScalingBitmapManager(copies);
		}

		public Assembly Assembly { get { return _assembly; } }

		public string ResourceName { get { return _resourceName; } }

		/// <summary>
		/// The bitmap at the scale of the screen.
		/// </summary>
		public Bitmap GetBitmap()
		{
			return GetBitmap(DPIUtils.ScaleFactor);
		}

		/// <summary>
		/// The bitmap at the scale factor (1 is 96 DPI); null when the resource is missing.
		/// </summary>
		public Bitmap GetBitmap(float scaleFactor)
		{
			Bitmap bitmap;
			lock (_bitmaps)
			{
				if (_givenBitmaps)
				{
					return GetClosestBitmap(scaleFactor);
				}
				if (!_bitmaps.TryGetValue(scaleFactor, out bitmap))
				{
					bitmap = DPIUtils.GetBitmap(_assembly, _resourceName, scaleFactor);
					_bitmaps.Add(scaleFactor, bitmap);
				}
			}
			return bitmap;
		}

		/// <summary>
		/// A copy of the bitmap at the scale factor, passed through processing and then through
		/// afterProcessing (each when given); the copy belongs to the caller. Null when there is no
		/// bitmap.
		/// </summary>
		public Bitmap GetBitmap(float scaleFactor, IBitmapProcessing processing, IBitmapProcessing afterProcessing)
		{
			Bitmap source = GetBitmap(scaleFactor);
			if (source == null)
			{
				return null;
			}
			Bitmap copy = new Bitmap(source);
			if (processing != null)
			{
				copy = processing.Process(copy);
			}
			if (afterProcessing != null)
			{
				copy = afterProcessing.Process(copy);
			}
			return copy;
		}

		private Bitmap GetClosestBitmap(float scaleFactor)
		{
			Bitmap closest = null;
			float distance = float.MaxValue;
			foreach (KeyValuePair<float, Bitmap> entry in _bitmaps)
			{
				float d = Math.Abs(entry.Key - scaleFactor);
				if (d < distance)
				{
					distance = d;
					closest = entry.Value;
				}
			}
			return closest;
		}

		/// <summary>
		/// Disposes the bitmaps loaded so far; they are loaded again when asked for.
		/// </summary>
		public void Clear()
		{
			lock (_bitmaps)
			{
				foreach (Bitmap bitmap in _bitmaps.Values)
				{
					if (bitmap != null)
					{
						bitmap.Dispose();
					}
				}
				_bitmaps.Clear();
			}
		}

		public void Dispose()
		{
			Clear();
		}
	}
}
