/*
 * Keyed collection of SortColumn objects, indexed by SortColumn.Key, with a separate ordered list
 * of the columns currently sorted on. RestoreSorting rebuilds that list from a query's OrderBy,
 * and ToggleSort edits it. ApplyOrdering writes it back to the front of a query's OrderBy. The
 * query methods resolve the statement through RewriteStatementWithFilter so that select-column
 * aliases can be matched to keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Reporting;
using Sql;

namespace App.Bootstrap
{
	public class SortableColumnList : CloneableKeyedCollection<string, SortColumn>
	{
		/// <summary>
		/// Ordered subset of the keyed columns, whose order gives the sort priority used by
		/// ApplyOrdering.
		/// </summary>
		private List<SortColumn> sortedColumns;

		public SortableColumnList()
			: base(GetKey)
		{
			sortedColumns = new List<SortColumn>();
		}

		private static string GetKey(SortColumn column)
		{
			return column.Key();
		}

		public IList<SortColumn> Columns()
		{
			return sortedColumns;
		}

		/// <summary>
		/// For each sorted column whose key matches a resolved alias, an item is inserted at
		/// positions 0, 1, 2 and so on, ahead of existing items. Later items with repeated SQL text
		/// are then dropped. Example: sorted [B desc] with OrderBy [A, B] becomes [B desc, A, B],
		/// then [B desc, A].
		/// </summary>
		public void ApplyOrdering(SelectStatement query)
		{
			ColumnDefinitionCollection columns;
			SelectStatement resolved = (SelectStatement)AppBootstrap.CurrentSession().RewriteStatementWithFilter((Statement)query, out columns);
			int position = 0;
			foreach (SortColumn item in this.Columns())
			{
				for (int i = 0; i < resolved.SelectColumnList.Count; i++)
				{
					if (NameComparer.A(resolved.SelectColumnList[i].Alias, item.Key()))
					{
						if (query.OrderBy == null)
						{
							query.OrderBy = new OrderByList();
						}
						OrderByList orderBy = query.OrderBy;
						int index = position;
						position = checked(index + 1);
						orderBy.Insert(index, new OrderByItem(new ColumnRef(item.Key()), item.IsDescending() ? QueryMode.ModeSecond : QueryMode.ModeFirst));
					}
				}
			}
			if (query.OrderBy != null)
			{
				SqlOptions nodeNames = SqlOptions.CreateDefault();
				List<string> list = new List<string>();
				// The loop iterates a copy so that removing from OrderBy does not disturb the
				// enumeration.
				foreach (OrderByItem sortItem in new List<OrderByItem>(query.OrderBy))
				{
					string text = sortItem.Column.ToSql(nodeNames);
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
		/// The list is cleared first and stays empty if resolving throws QueryException. Each
		/// OrderBy item is compared by SQL text with every select column. Matches whose resolved
		/// alias lacks a certain prefix add that keyed column with its direction. The resolved list
		/// is indexed in step with the original, relying on the rewrite keeping column count and
		/// order.
		/// </summary>
		public void RestoreSorting(SelectStatement query)
		{
			this.Columns().Clear();
			SelectStatement resolved;
			try
			{
				ColumnDefinitionCollection columns;
				resolved = (SelectStatement)AppBootstrap.CurrentSession().RewriteStatementWithFilter((Statement)query, out columns);
			}
			catch (QueryException)
			{
				return;
			}
			if (query.OrderBy != null)
			{
				foreach (OrderByItem sortItem in query.OrderBy)
				{
					SqlOptions nodeNames = SqlOptions.CreateDefault();
					string text = sortItem.Column.ToSql(nodeNames);
					for (int i = 0; i < query.SelectColumnList.Count; i++)
					{
						SelectColumn item = query.SelectColumnList[i];
						SelectColumn resolvedItem = resolved.SelectColumnList[i];
						if (!resolvedItem.Alias.StartsWith(StringTable.q()) && item.Node.ToSql(nodeNames) == text)
						{
							SortColumn column = this[resolvedItem.Alias];
							column.SetDescending(sortItem.OrderDirection == QueryMode.ModeSecond);
							this.Columns().Add(column);
						}
					}
				}
			}
		}

		/// <summary>
		/// count is taken before any change. Remove clears the target's direction and drops it from
		/// the sort list. Otherwise an unsorted target is appended, and a sorted one flips
		/// direction unless the toggle is non-additive while several columns are sorted, which
		/// resets it to ascending. A plain toggle also drops every other column, so sorted [A, B
		/// desc] with B toggled becomes [B ascending]. Removal affects only the sort list, not the
		/// keyed collection being iterated.
		/// </summary>
		public void ToggleSort(SortColumn column, bool additive, bool remove)
		{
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
