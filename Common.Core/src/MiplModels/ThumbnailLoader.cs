/*
 * Loads one image file through the engine, with the open flags given, as a thumbnail scaled down
 * to fit a size, and tells whether the file is a RAW photo. A side of the size that is not above
 * zero sets no bound, so (400, -1) gives an image 400 pixels wide at most, keeping its proportions.
 * A file the engine cannot read makes LoadImage throw, with the file's name in the message.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Models.Image;
using Common.Localizer.Helpers;
using MiplWrapper;
using Size = System.Drawing.Size;

namespace Common.Core.MiplModels
{
	public class ThumbnailLoader
	{
		private readonly string _path;
		private readonly Size _size;
		private readonly ImageOpenFlagWrapper _flags;
		private BitmapSource _image;

		public ThumbnailLoader(string path, Size size, ImageOpenFlagWrapper flags)
		{
			_path = path;
			_size = size;
			_flags = flags;
		}

		public bool IsRaw { get; private set; }

		/// <summary>
		/// The thumbnail is frozen, so a loader run on a worker thread can hand it to the UI.
		/// </summary>
		public void LoadImage()
		{
			using (var image = new MiplImage(_path, _flags))
			{
				if (image.GetLoadState() == MiplImageLoadStateEnum.Error)
				{
					throw new FileFormatException($"{"The file can't be opened:".Translate()} {Path.GetFileName(_path)}");
				}

				IsRaw = image.GetIsRaw();
				var source = image.GetImageData().ToBitmapSource();
				var size = new ImageResizing().GetMaxImageSize(new Size(source.PixelWidth, source.PixelHeight),
					_size.Width > 0 ? _size.Width : int.MaxValue, _size.Height > 0 ? _size.Height : int.MaxValue);
				var thumbnail = new TransformedBitmap(source, new ScaleTransform(
					(double)size.Width / source.PixelWidth, (double)size.Height / source.PixelHeight));
				thumbnail.Freeze();
				_image = thumbnail;
			}
		}

		public BitmapSource GetImage()
		{
			return _image;
		}
	}
}
