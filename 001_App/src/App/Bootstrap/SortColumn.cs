/*
 * Holds one sortable column's key, expression, position, label, direction, hidden flag and tooltip
 * behind getter and setter methods, with the key fixed at construction. DisplayText derives the
 * shown text from the expression.
 */
using System;
using DataAccess;
using Expressions;
using Sql;
using App.Catalog;

namespace App.Bootstrap
{
	public class SortColumn
	{
		private string key;

		private string expression;

		private int position;

		private string label;

		private bool descending;

		private bool hidden;

		private string tooltip;

		public SortColumn(string key)
		{
			SetKey(key);
		}

		public string Key()
		{
			return key;
		}

		private void SetKey(string value)
		{
			key = value;
		}

		/// <summary>
		/// When the expression matches a particular name, the key is looked up in one metadata
		/// table's columns and then in a second; the first hit's DisplayName replaces the text.
		/// Text that starts with the localizer's open marker is then translated through
		/// AppBootstrap.FormatText.
		/// </summary>
		public string DisplayText()
		{
			string text = this.Expression();
			if (NameComparer.A(text, StringTable.p()))
			{
				if (Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns().ContainsKey(Key()))
				{
					text = Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns().Find(Key())
						.DisplayName;
				}
				else if (Singleton<MetadataSchema>.GetInstance().Find(StringTable.Q()).GetColumns().ContainsKey(Key()))
				{
					text = Singleton<MetadataSchema>.GetInstance().Find(StringTable.Q()).GetColumns().Find(Key())
						.DisplayName;
				}
			}
			if (text.StartsWith(global::System.Convert.ToString(StringLocalizer.OpenMarker)))
			{
				text = AppBootstrap.FormatText(text);
			}
			return text;
		}

		public string Expression()
		{
			return expression;
		}

		public void SetExpression(string value)
		{
			expression = value;
		}

		public int Position()
		{
			return position;
		}

		public void SetPosition(int value)
		{
			position = value;
		}

		public string Label()
		{
			return label;
		}

		public void SetLabel(string value)
		{
			label = value;
		}

		public bool IsDescending()
		{
			return descending;
		}

		public void SetDescending(bool value)
		{
			descending = value;
		}

		public bool IsHidden()
		{
			return hidden;
		}

		public void SetHidden(bool value)
		{
			hidden = value;
		}

		public string Tooltip()
		{
			return tooltip;
		}

		public void SetTooltip(string value)
		{
			tooltip = value;
		}
	}
}
