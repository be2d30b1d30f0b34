// Stand-in for the product's client library (BPM.Client): a parameter handed to a data source.
using System;

namespace BPM.Client
{
    public class BPMDBParameter
    {
        public BPMDBParameter(string name, TypeCode type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; private set; }

        public TypeCode Type { get; private set; }

        public object Value { get; private set; }
    }
}
