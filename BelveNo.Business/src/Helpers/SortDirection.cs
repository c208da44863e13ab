internal enum SortDirection
{
  Ascending,
  Descending,
  DontSort
}
