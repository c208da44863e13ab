using System;
using System.Text.RegularExpressions;
using BelveNo.DataContracts;

namespace BelveNo.Business.Control.Teletext
{
  public static class TeletextPageDecoder
  {
    /// <summary>
    /// Row 24 of a page (40 characters a row) shows the pages of the red, green, yellow and blue
    /// buttons as three-digit numbers, in that order.
    /// </summary>
    public static void SetColorButtonPageNumbers(TeletextPage page)
    {
      if (page.Content == null || page.Content.Length < 25 * 40)
      {
        return;
      }
      char[] row = new char[40];
      for (int i = 0; i < 40; i++)
      {
        row[i] = (char)(page.Content[24 * 40 + i] & 0x7F);
      }
      MatchCollection numbers = Regex.Matches(new string(row), "[1-8][0-9A-F][0-9A-F]");
      int[] pageNumbers = new int[4];
      for (int i = 0; i < 4 && i < numbers.Count; i++)
      {
        pageNumbers[i] = Convert.ToInt32(numbers[i].Value, 16);
      }
      page.RedPageNumber = pageNumbers[0];
      page.GreenPageNumber = pageNumbers[1];
      page.YellowPageNumber = pageNumbers[2];
      page.BluePageNumber = pageNumbers[3];
    }
  }
}
