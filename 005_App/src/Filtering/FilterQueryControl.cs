/*
 * Defines the two enumerations a filter condition uses: how a condition joins the one before it,
 * and which comparison it makes. Each member carries a Description text, and each enum names
 * DescriptionEnumConverter as its type converter.
 */
using System.ComponentModel;
using System.Windows.Forms;
using App.Storage.Xml;
using ComponentFactory.Krypton.Toolkit;

namespace App.Filtering
{
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum FilterJoin
	{
		#region Description

		/// <summary>
		/// As the first member, None is the default value (0) of a FilterJoin; its Description is
		/// empty, unlike the two real joins.
		/// </summary>
		[Description("")]
		None,

		[Description("«and»")]
		And,

		[Description("«or»")]
		Or

		#endregion Description
	}

	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum FilterOperator
	{
		#region Description

		[Description("«equals»")]
		IsEqual,

		[Description("«not equals»")]
		IsNotEqual,

		[Description("«contains»")]
		Contains,

		[Description("«not contains»")]
		NotContains,

		[Description("«starts with»")]
		StartsWith,

		[Description("«ends with»")]
		EndsWith,

		[Description("«is empty»")]
		IsEmpty,

		[Description("«is not empty»")]
		IsNotEmpty,

		[Description("«is less than»")]
		IsLessThan,

		[Description("«is more than»")]
		IsMoreThan,

		[Description("«is older than»")]
		IsOlderThan,

		[Description("«is newer than»")]
		IsNewerThan,

		/// <summary>
		/// Unlike the plain date comparisons above, the two day-based operators keep an ellipsis in
		/// their texts where the number of days goes.
		/// </summary>
		[Description("«is older than ... days»")]
		IsOlderThanDays,

		[Description("«is newer than ... days»")]
		IsNewerThanDays,

		[Description("«plain sql»")]
		PlainSql
		#endregion Description
	}
}
