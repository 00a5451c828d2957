// A plain stand-in for Paint.NET's plug-in API (PaintDotNet.PropertySystem), from what the plug-in and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PaintDotNet.PropertySystem
{
    public class Property
    {
        private object value;

        public Property(object name, object defaultValue)
        {
            Name = name.ToString();
            DefaultValue = value = defaultValue;
        }

        public string Name { get; }
        public object DefaultValue { get; }

        public object Value
        {
            get { return value; }
            set
            {
                if (!IsAllowed(value))
                    throw new ArgumentOutOfRangeException(Name);
                this.value = value;
            }
        }

        protected virtual bool IsAllowed(object value) => true;
    }

    public class DoubleProperty : Property
    {
        public DoubleProperty(object name, double defaultValue, double minValue, double maxValue)
            : base(name, defaultValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public double MinValue { get; }
        public double MaxValue { get; }

        public new double Value
        {
            get { return (double)base.Value; }
            set { base.Value = value; }
        }

        protected override bool IsAllowed(object value) => value is double d && d >= MinValue && d <= MaxValue;
    }

    public class StaticListChoiceProperty : Property
    {
        private StaticListChoiceProperty(object name, object defaultValue, object[] valueChoices)
            : base(name, defaultValue)
        {
            ValueChoices = valueChoices;
        }

        public object[] ValueChoices { get; }

        /// <summary>
        /// sortValueNames is ignored here, and the choices come in Enum.GetValues order (by
        /// underlying value); in Paint.NET, true sorts the choices by their names.
        /// </summary>
        public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue, bool sortValueNames)
            => new StaticListChoiceProperty(name, defaultValue, Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray());

        protected override bool IsAllowed(object value) => Array.IndexOf(ValueChoices, value) >= 0;
    }

    public class PropertyCollection : IEnumerable<Property>
    {
        private readonly List<Property> properties;

        public PropertyCollection(IEnumerable<Property> properties) => this.properties = properties.ToList();

        public Property this[object name] => properties.Single(p => p.Name == name.ToString());

        public IEnumerator<Property> GetEnumerator() => properties.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
