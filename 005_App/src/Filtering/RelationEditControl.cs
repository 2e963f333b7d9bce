/*
 * Holds a tree of keyed items, each with display text, a column data type and two image keys, plus
 * a depth-first lookup by key. Items are built once through the constructor, and their properties
 * cannot be changed afterwards. Their children are added through the `Children` collection.
 */
using System.Collections.ObjectModel;

using DataAccess;
using Expressions;

namespace App.Filtering
{
 public class TreeItemCollection : Collection<TreeItem>
 {
 public TreeItemCollection()
 {
 }

 /// <summary>
 /// Searches depth-first and checks each item before its children, so the first match in pre-order
 /// wins. Keys are compared through `NameComparer.AreEqual`, not `==`. Returns null when nothing in
 /// the whole subtree matches, including when the collection is empty.
 /// </summary>
 public TreeItem FindItem(string key)
 {
 foreach (TreeItem item in this)
 {
 if (NameComparer.AreEqual(item.Key, key))
 return item;

 TreeItem childResult = item.Children.FindItem(key);
 if (childResult != null)
 return childResult;
 }

 return null;
 }
 }

 public class TreeItem
 {
 private string _key;

 private string _text;

 private ColumnDataType _data;

 private string _imageKey;

 private string _selectedImageKey;

 /// <summary>
 /// Created empty for every item, so `Children` is never null and recursive walks need no null
 /// check.
 /// </summary>
 TreeItemCollection _children = new TreeItemCollection();

 public TreeItem(string key, ColumnDataType data, string text, string imageKey, string selectedImageKey)
 {
 this.Key = key;
 this.Data = data;
 this.Text = text;
 this.ImageKey = imageKey;
 this.SelectedImageKey = selectedImageKey;
 }

 public string Key
 {
 get { return _key; }
 private set { _key = value; }
 }

 public string Text
 {
 get { return _text; }
 private set { _text = value; }
 }

 public ColumnDataType Data
 {
 get { return _data; }
 private set { _data = value; }
 }

 public string ImageKey
 {
 get { return _imageKey; }
 private set { _imageKey = value; }
 }

 public string SelectedImageKey
 {
 get { return _selectedImageKey; }
 private set { _selectedImageKey = value; }
 }

 public TreeItemCollection Children
 {
 get { return _children; }
 }
 }
}
