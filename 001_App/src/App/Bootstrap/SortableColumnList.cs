using System;
using System.Collections.Generic;
using System.Linq;
using b;
using B;
using c;
using D;

namespace App.Bootstrap
{
	/// <summary>
	/// Column map keyed by SortColumn key, plus the ordered list of columns that currently sort the
	/// query.
	/// </summary>
	public class SortableColumnList : CloneableDictionary<string, SortColumn>
	{
		private List<SortColumn> sortedColumns;

		private static string GetKey(SortColumn column)
		{
			return column.Key();
		}

		public IList<SortColumn> Columns()
		{
			return sortedColumns;
		}

		/// <summary>
		/// Inserts the sort columns at the front of ORDER BY, in list order, for each one whose key
		/// matches a resolved select alias. Existing entries move after them. The later pass
		/// removes duplicate expressions and keeps the first one, so the UI order wins.
		/// </summary>
		public void ApplyOrdering(DataQuery query)
		{
			ColumnCollection columns;
			DataQuery resolved = (DataQuery)AppBootstrap.CurrentSession().A((QueryStatement)query, out columns);
			int position = 0;
			foreach (SortColumn item in this.Columns())
			{
				for (int i = 0; i < resolved.SelectColumnList.Count; i++)
				{
					if (AccountNames.A(resolved.SelectColumnList[i].Alias, item.Key()))
					{
						if (query.OrderBy == null)
						{
							query.OrderBy = new OrderByList();
						}
						OrderByList orderBy = query.OrderBy;
						int index = position;
						// With checked, a position overflow throws instead of wrapping to a
						// negative index.
						position = checked(index + 1);
						orderBy.Insert(index, new SortItem(new ColumnReference(item.Key()), item.IsDescending() ? SortDirection.Descending : SortDirection.Ascending));
					}
				}
			}
			if (query.OrderBy != null)
			{
				NodeNames nodeNames = NodeNames.A();
				List<string> list = new List<string>();
				// The loop runs over a copy because entries are removed from the live list.
				foreach (SortItem sortItem in new List<SortItem>(query.OrderBy))
				{
					string text = sortItem.Column.A(nodeNames);
					if (list.Contains(text))
					{
						query.OrderBy.Remove(sortItem);
					}
					else
					{
						list.Add(text);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the sort list from the query's ORDER BY. If the query cannot be resolved, the
		/// list is left empty.
		/// </summary>
		public void RestoreSorting(DataQuery query)
		{
			this.Columns().Clear();
			DataQuery resolved;
			try
			{
				ColumnCollection columns;
				resolved = (DataQuery)AppBootstrap.CurrentSession().A((QueryStatement)query, out columns);
			}
			catch (bC)
			{
				return;
			}
			if (query.OrderBy != null)
			{
				foreach (SortItem sortItem in query.OrderBy)
				{
					NodeNames nodeNames = NodeNames.A();
					string text = sortItem.Column.A(nodeNames);
					for (int i = 0; i < query.SelectColumnList.Count; i++)
					{
						RowItem item = query.SelectColumnList[i];
						// The resolved and original select lists are matched by index, so they
						// must be the same length and order. Aliases with the reserved prefix are
						// skipped.
						RowItem resolvedItem = resolved.SelectColumnList[i];
						if (!resolvedItem.Alias.StartsWith(StringTable.q()) && item.Node.A(nodeNames) == text)
						{
							SortColumn column = this[resolvedItem.Alias];
							column.SetDescending(sortItem.OrderDirection == SortDirection.Descending);
							this.Columns().Add(column);
						}
					}
				}
			}
		}

		/// <summary>
		/// With remove set, the column is dropped and its direction reset. When it is already
		/// sorted, a non-additive click on a multi-column sort leaves it ascending; otherwise the
		/// click flips the direction. When it is not sorted yet, it is added. A non-additive click
		/// also clears every other column.
		/// </summary>
		public void ToggleSort(SortColumn column, bool additive, bool remove)
		{
			// The count is taken before the loop, so the multi-column test sees the state as it
			// was before this click.
			int count = this.Columns().Count;
			foreach (SortColumn item in this)
			{
				if (item == column)
				{
					if (!remove)
					{
						if (this.Columns().Contains(column))
						{
							if (!additive && count > 1)
							{
								column.SetDescending(false);
							}
							else
							{
								column.SetDescending(!column.IsDescending());
							}
						}
						else
						{
							this.Columns().Add(column);
						}
					}
					else
					{
						item.SetDescending(false);
						this.Columns().Remove(item);
					}
				}
				else if (!additive && !remove)
				{
					item.SetDescending(false);
					this.Columns().Remove(item);
				}
			}
		}
	}
}
