/*
 * Designer collection editor that creates DropItem entries and allows only one to be selected at a
 * time.
 */
using System;
using System.ComponentModel.Design;

namespace CustomComponents
{
	public class DropItemEditor : CollectionEditor
	{
		public DropItemEditor(Type type)
			: base(type)
		{
		}
		protected override bool CanSelectMultipleInstances()
		{
			return false;
		}
		protected override Type CreateCollectionItemType()
		{
			return typeof(DropItem);
		}
	}
}
