// A plain stand-in for Paint.NET's plug-in API (namespace PaintDotNet.PropertySystem), written from what
// Rotate/Zoom+ and the example host call. Paint.NET itself is not rebuilt.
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
                    throw new ArgumentOutOfRangeException(Name, value, "not allowed for " + Name);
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

        public static StaticListChoiceProperty CreateForEnum<TEnum>(object name, TEnum defaultValue, bool sortValueNames)
        {
            object[] choices = Enum.GetValues(typeof(TEnum)).Cast<object>().ToArray();
            if (sortValueNames)
                Array.Sort(choices, (a, b) => string.CompareOrdinal(a.ToString(), b.ToString()));
            return new StaticListChoiceProperty(name, defaultValue, choices);
        }

        protected override bool IsAllowed(object value) => Array.IndexOf(ValueChoices, value) >= 0;
    }

    public class PropertyCollection : IEnumerable<Property>
    {
        private readonly List<Property> properties;

        public PropertyCollection(IEnumerable<Property> properties)
        {
            this.properties = properties.ToList();
        }

        public Property this[object name] => properties.Single(p => p.Name == name.ToString());

        public IEnumerator<Property> GetEnumerator() => properties.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
