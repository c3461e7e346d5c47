// Raw pixels of a brush, with their size.
public class PixelsData
{
	public byte[] Pixels;
	public int Width;
	public int Height;

	public PixelsData() { }

	public PixelsData(byte[] pixels, int width, int height)
	{
		Pixels = pixels;
		Width = width;
		Height = height;
	}
}
