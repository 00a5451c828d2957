// A plain stand-in for Paint.NET's plug-in API (namespace PaintDotNet.IndirectUI), written from what
// Rotate/Zoom+ and the example host call: it keeps what a dialog would show. Paint.NET itself is not rebuilt.
using System.Collections.Generic;
using System.Linq;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.IndirectUI
{
    public enum ControlInfoPropertyNames
    {
        DisplayName,
        SliderLargeChange,
        SliderSmallChange,
        UpDownIncrement,
        WindowTitle
    }

    public class PropertyControlInfo
    {
        public PropertyControlInfo(Property property)
        {
            Property = property;
        }

        public Property Property { get; }
        public Dictionary<ControlInfoPropertyNames, object> ControlValues { get; } = new Dictionary<ControlInfoPropertyNames, object>();
        public Dictionary<object, string> ValueDisplayNames { get; } = new Dictionary<object, string>();

        public void SetValueDisplayName(object value, string displayName)
        {
            ValueDisplayNames[value] = displayName;
        }
    }

    public class ControlInfo
    {
        private readonly List<PropertyControlInfo> controls;

        public ControlInfo(PropertyCollection props)
        {
            controls = props.Select(p => new PropertyControlInfo(p)).ToList();
        }

        public PropertyControlInfo FindControlForPropertyName(object propertyName)
            => controls.Single(c => c.Property.Name == propertyName.ToString());

        public void SetPropertyControlValue(object propertyName, ControlInfoPropertyNames controlPropertyName, object value)
        {
            FindControlForPropertyName(propertyName).ControlValues[controlPropertyName] = value;
        }
    }
}
