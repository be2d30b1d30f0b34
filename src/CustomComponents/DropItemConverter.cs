/*
 * Lets the designer treat a DropItem as an expandable property that also has a string form.
 * Converting to text turns a DropItem into the word "DropItem" and null into an empty string.
 * Converting back from text always produces a fresh DropItem, so sub-property values are edited by
 * expanding the property, not through the text.
 */
using System;
using System.ComponentModel;
using System.Globalization;


namespace CustomComponents
{
	public class DropItemConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Null or any string, such as the "DropItem" that ConvertTo writes, yields a new DropItem.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null)
				return new DropItem();

			if (value is string)
				return new DropItem();

			return base.ConvertFrom(context, culture, value);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Any other object is rejected before the destination type is checked, even when
			// converting to a type other than string.
			if (value != null && !(value is DropItem))
			{
				throw new ArgumentException("Invalid DropItem", "value");
			}

			if (destinationType == typeof(string))
			{
				if (value == null)
					return string.Empty;
				return "DropItem";
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
