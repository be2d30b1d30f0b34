/*
 * Checks design-time behaviour: the data source designer's view names, its capabilities and its
 * fixed schema, and the item each collection editor creates. NewItem uses reflection to call two
 * non-public CollectionEditor members, CollectionItemType and CreateInstance. This is the path the
 * editor takes when a user adds an item, so the created object shows both the editor's chosen item
 * type and that type's defaults.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.UI.Design;
using BPM.WebControls;
using CustomComponents;
using Xunit;

namespace BPM.WebControls.Tests
{
    public class DesignTests
    {
        // Mono's System.Design throws from the constructors of ControlDesigner's base and of
        // DesignerDataSourceView, so the objects are made without them; GetView("DefaultView")
        // reaches that constructor and can't run here.
        [Fact]
        public void DesignerServesOnlyTheDefaultViewWithTheFixedSchema()
        {
            BPMDataSourceDesigner designer = (BPMDataSourceDesigner)FormatterServices.GetUninitializedObject(typeof(BPMDataSourceDesigner));
            Assert.Equal(new[] { "DefaultView" }, designer.GetViewNames());
            // Any name other than DefaultView yields null.
            Assert.Null(designer.GetView("OtherView"));
            Assert.True(designer.CanConfigure && designer.CanRefreshSchema);
            DesignerDataSourceView view = (DesignerDataSourceView)FormatterServices.GetUninitializedObject(typeof(BPMDesignerDataSourceView));
            Assert.True(view.CanPage && view.CanRetrieveTotalRowCount);
            Assert.False(view.CanSort || view.CanInsert || view.CanUpdate || view.CanDelete);
            // The schema is fixed, so no data source configuration is needed to read it.
            DataTable schema = designer.LoadSchema();
            Assert.Equal(new[] { "MyCol1", "MyCol2", "MyCol3" }, new[] { schema.Columns[0].ColumnName, schema.Columns[1].ColumnName, schema.Columns[2].ColumnName });
            Assert.Equal(3, schema.Columns.Count);
        }

        private static object NewItem(CollectionEditor editor)
        {
            // For an ArrayList the base class would pick object as the item type, so the type
            // checks below show that each editor supplies its own item type.
            Type itemType = (Type)typeof(CollectionEditor).GetProperty("CollectionItemType", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
            return typeof(CollectionEditor).GetMethod("CreateInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { itemType });
        }

        [Fact]
        public void CollectionEditorsMakeTheirItems()
        {
            // A new TabItem starts with the text "Tab", and a new DropItem starts with an empty
            // URL.
            Assert.Equal("Tab", Assert.IsType<TabItem>(NewItem(new TabItemsEditor(typeof(ArrayList)))).Text);
            Assert.Equal(string.Empty, Assert.IsType<DropItem>(NewItem(new DropItemEditor(typeof(ArrayList)))).URL);
        }
    }
}
