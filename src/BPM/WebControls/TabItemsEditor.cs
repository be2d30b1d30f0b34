/*
 * Designer collection editor for TabControl.Items: it creates TabItem entries and allows only one
 * to be selected at a time.
 */
using System;
using System.ComponentModel.Design;

namespace BPM.WebControls
{
    public class TabItemsEditor : CollectionEditor
    {
        public TabItemsEditor(Type type)
            : base(type)
        {
        }
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }
        protected override Type CreateCollectionItemType()
        {
            return typeof(TabItem);
        }
    }
}
