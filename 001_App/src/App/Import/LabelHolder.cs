/*
 * Holds one text value, read and written through a getter and setter.
 */
namespace App.Import
{
    public class LabelHolder
	{
		private string text;

		public LabelHolder()
			: base()
		{
		}

		public string GetText()
		{
			return this.text;
		}

		public void SetText(string value)
		{
			this.text = value;
		}
	}
}
