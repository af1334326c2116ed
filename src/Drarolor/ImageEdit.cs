using System.Drawing;
using System.Drawing.Imaging;

namespace Drarolor
{
	/// <summary>
	/// Makes the grey copy of the tray icon that blinking swaps in.
	/// </summary>
	public static class ImageEdit
	{
		//Серая копия изображения
		public static Image GetGrayscaleImage(Bitmap source)
		{
			Bitmap result = new Bitmap(source.Width, source.Height);
			ColorMatrix matrix = new ColorMatrix(new float[][]
			{
				new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
				new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
				new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
				new float[] { 0, 0, 0, 1, 0 },
				new float[] { 0, 0, 0, 0, 1 }
			});
			using (ImageAttributes attributes = new ImageAttributes())
			using (Graphics g = Graphics.FromImage(result))
			{
				attributes.SetColorMatrix(matrix);
				g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
			}
			return result;
		}

		//Значок размером size x size; с keepAspectRatio изображение не растягивается, а вписывается по центру
		public static Icon MakeIcon(Image img, int size, bool keepAspectRatio)
		{
			Bitmap square = new Bitmap(size, size);
			int width = size, height = size;
			if (keepAspectRatio)
			{
				if (img.Width > img.Height)
				{
					height = size * img.Height / img.Width;
				}
				else
				{
					width = size * img.Width / img.Height;
				}
			}
			using (Graphics g = Graphics.FromImage(square))
			{
				g.DrawImage(img, (size - width) / 2, (size - height) / 2, width, height);
			}
			return Icon.FromHandle(square.GetHicon());
		}
	}
}
