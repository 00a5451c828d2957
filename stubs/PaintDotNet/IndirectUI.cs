// A plain stand-in for Paint.NET's plug-in API (PaintDotNet.IndirectUI), from what the plug-in and the example call.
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
        public Dictionary<ControlInfoPropertyNames, object> ControlValues { get; } = new Dictionary<ControlInfoPropertyNames, object>();
        public Dictionary<object, string> ValueDisplayNames { get; } = new Dictionary<object, string>();

        public void SetValueDisplayName(object value, string displayName)
            => ValueDisplayNames[value] = displayName;
    }

    public class ControlInfo
    {
        private readonly Dictionary<string, PropertyControlInfo> controls;

        /// <summary>
        /// Controls start empty here, so only labels the effect sets exist; Paint.NET's default UI
        /// labels each control with its property name.
        /// </summary>
        public ControlInfo(PropertyCollection props) => controls = props.ToDictionary(p => p.Name, p => new PropertyControlInfo());

        public PropertyControlInfo FindControlForPropertyName(object propertyName) => controls[propertyName.ToString()];

        public void SetPropertyControlValue(object propertyName, ControlInfoPropertyNames controlPropertyName, object value)
            => FindControlForPropertyName(propertyName).ControlValues[controlPropertyName] = value;
    }
}
