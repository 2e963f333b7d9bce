/*
 * Keeps a list of rows with an optional lookup index keyed by each row's hash. The index is null
 * until RebuildIndex runs, so lookups scan every row and the insert, set and remove overrides
 * change only the list. After it runs, those overrides keep the hash buckets in step with the
 * list. Find narrows candidates to one bucket, then confirms a match against the table definition.
 */
namespace Reporting
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using App.Catalog;

  public class IndexedCollection : Collection<RowValues>
  {
    /// <summary>
    /// Null means no index. Empty buckets are removed, so every key present holds at least one row.
    /// </summary>
    private Dictionary<int, List<RowValues>> hashIndex;

    public IndexedCollection()
    {
    }

    private void AddToIndex(RowValues row)
    {
      int key = row.ComputeHash();
      List<RowValues> bucket;
      if (!this.hashIndex.TryGetValue(key, out bucket))
      {
        bucket = new List<RowValues>();
        this.hashIndex.Add(key, bucket);
      }
      bucket.Add(row);
    }

    /// <summary>
    /// Replaces any existing index, which also picks up rows that were added while the index was
    /// null.
    /// </summary>
    public void RebuildIndex()
    {
      this.hashIndex = new Dictionary<int, List<RowValues>>();
      foreach (RowValues row in (Collection<RowValues>) this)
        this.AddToIndex(row);
    }

    public RowValues Find(RowValues row, TableDefinition table)
    {
      if (this.hashIndex != null)
      {
        List<RowValues> bucket;
        // A missing key means no row has the same hash, so null is returned without scanning.
        if (!this.hashIndex.TryGetValue(row.ComputeHash(), out bucket))
          return (RowValues) null;
        foreach (RowValues candidate in bucket)
        {
          if (candidate.Matches(row, table))
            return candidate;
        }
      }
      else
      {
        foreach (RowValues candidate in (Collection<RowValues>) this)
        {
          if (candidate.Matches(row, table))
            return candidate;
        }
      }
      return (RowValues) null;
    }

    protected override void ClearItems()
    {
      // Empties the index rather than setting it to null, so later inserts are still indexed.
      if (this.hashIndex != null)
        this.hashIndex.Clear();
      base.ClearItems();
    }

    protected override void RemoveItem(int index)
    {
      if (this.hashIndex != null)
      {
        RowValues row = this[index];
        List<RowValues> bucket;
        int key = row.ComputeHash();
        if (this.hashIndex.TryGetValue(key, out bucket))
        {
          bucket.Remove(row);
          if (bucket.Count == 0)
            this.hashIndex.Remove(key);
        }
      }
      base.RemoveItem(index);
    }

    protected override void InsertItem(int index, RowValues item)
    {
      if (this.hashIndex != null)
        this.AddToIndex(item);
      base.InsertItem(index, item);
    }

    protected override void SetItem(int index, RowValues item)
    {
      if (this.hashIndex != null)
      {
        RowValues old = this[index];
        List<RowValues> bucket;
        int key = old.ComputeHash();
        if (this.hashIndex.TryGetValue(key, out bucket))
        {
          bucket.Remove(old);
          if (bucket.Count == 0)
            this.hashIndex.Remove(key);
        }
        this.AddToIndex(item);
      }
      base.SetItem(index, item);
    }
  }
}
