using System;
using System.Drawing;

namespace BelveNo.Business.Control.Teletext
{
  /// <summary>
  /// Draws a teletext page (25 rows of 40 characters, 7 bits each) into an image. Codes 0-7 set
  /// the foreground colour of the rest of the row, 0x18 conceals it unless HiddenMode is set.
  /// </summary>
  public class TeletextPageRenderer
  {
    private static readonly Color[] _colors = { Color.Black, Color.Red, Color.Lime, Color.Yellow, Color.Blue, Color.Magenta, Color.Cyan, Color.White };

    public int ImageWidth { get; set; }

    public int ImageHeight { get; set; }

    public bool FullscreenMode { get; set; }

    public bool TransparentMode { get; set; }

    public bool HiddenMode { get; set; }

    public Bitmap RenderPage(byte[] content, int pageNumber, int subPageNumber)
    {
      var image = new Bitmap(ImageWidth, ImageHeight);
      using (Graphics graphics = Graphics.FromImage(image))
      using (var font = new Font(FontFamily.GenericMonospace, ImageHeight / 25f, GraphicsUnit.Pixel))
      {
        graphics.Clear(TransparentMode ? Color.Transparent : Color.Black);
        float cellWidth = ImageWidth / 40f;
        float cellHeight = ImageHeight / 25f;
        int rows = FullscreenMode ? 25 : 24;
        for (int row = 0; row < rows && (row + 1) * 40 <= content.Length; row++)
        {
          Color color = Color.White;
          bool concealed = false;
          for (int column = 0; column < 40; column++)
          {
            int code = content[row * 40 + column] & 0x7F;
            if (code < 8)
            {
              color = _colors[code];
              concealed = false;
            }
            else if (code == 0x18)
            {
              concealed = !HiddenMode;
            }
            else if (code >= 0x20 && !concealed)
            {
              using (var brush = new SolidBrush(color))
              {
                graphics.DrawString(((char)code).ToString(), font, brush, column * cellWidth, row * cellHeight);
              }
            }
          }
        }
      }
      return image;
    }
  }
}
