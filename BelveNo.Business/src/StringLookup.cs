using System;

/// <summary>
/// Reads the strings that the classes of this assembly keep in a lookup table. The table is not
/// part of the source, so every lookup fails.
/// </summary>
internal static class StringLookup
{
  public static string Get(int id)
  {
    throw new StringTableMissingException(id);
  }
}

internal sealed class StringTableMissingException : NotSupportedException
{
  public StringTableMissingException(int id)
    : base("String " + id + " was asked for, but the string table that holds it is not part of the source.")
  {
  }
}
