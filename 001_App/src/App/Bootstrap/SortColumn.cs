using System;
using B;
using c;
using D;
using App.Catalog;

namespace App.Bootstrap
{
	/// <summary>
	/// State for one list column: a key, its expression, position, label, sort direction,
	/// visibility and tooltip.
	/// </summary>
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
		/// For a placeholder expression, the label is looked up by key in two metadata tables, the
		/// first table winning. Text that starts with the culture marker is then localized.
		/// </summary>
		public string DisplayText()
		{
			string text = this.Expression();
			if (AccountNames.A(text, StringTable.p()))
			{
				if (ServiceLocator<MetadataSchema>.a().A(StringTable.K()).a().a(Key()))
				{
					text = ServiceLocator<MetadataSchema>.a().A(StringTable.K()).a().A(Key())
						.aOE;
				}
				else if (ServiceLocator<MetadataSchema>.a().A(StringTable.Q()).a().a(Key()))
				{
					text = ServiceLocator<MetadataSchema>.a().A(StringTable.Q()).a().A(Key())
						.aOE;
				}
			}
			if (text.StartsWith(global::System.Convert.ToString(CultureContext.Lt)))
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
