/*
 * DropItem holds one list entry's text, value and background color as plain get/set properties
 * with no checks. Each property carries designer attributes (Behavior category,
 * NotifyParentProperty, a description and a default), and the class names DropItemConverter as its
 * type converter.
 */
namespace CustomComponents
{
    using System.ComponentModel;
    using System.Drawing;

    [TypeConverter(typeof(DropItemConverter))]
    public partial class DropItem
    {
        private string text;
        private string value;
        private Color backColor;

        /// <summary>
        /// Chains to the full constructor with empty strings and Color.Empty, so Text and Value
        /// start as empty strings rather than null. The setters still accept null later.
        /// </summary>
        public DropItem() : this(string.Empty, string.Empty, Color.Empty)
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so any logic later added to the
        /// setters also applies during construction.
        /// </summary>
        public DropItem(string text, string value, Color backColor)
        {
            this.Text = text;
            this.Value = value;
            this.BackColor = backColor;
        }

        [Description("背景颜色"), DefaultValue(""), NotifyParentProperty(true), Category("Behavior")]
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                this.backColor = value;
            }
        }

        [DefaultValue(""), Category("Behavior"), NotifyParentProperty(true), Description("项值")]
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        [NotifyParentProperty(true), Description("项文本"), Category("Behavior"), DefaultValue("")]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
    }
}
