/*
 * Defines a fixed set of bike item categories as singletons with ids taken from their position in
 * ALL_SORTED. Equality, hashing and ordering all use those ids or reference identity, and the
 * nested converter stores each category in JSON as its name string and resolves it back through
 * ByName, so deserialized values are the same instances.
 */
using System;
using Newtonsoft.Json;

namespace drataVio.models.types
{
    [JsonConverter(typeof(Converter))]
    public sealed class Category : IEquatable<Category>, IComparable<Category>
    {
        /// <summary>
        /// Assigned only by the static constructor; doubles as hash code and as the implicit int
        /// value.
        /// </summary>
        private int id { get; set; }

        private string name { get; set; }

        public static readonly Category frame = new Category { name = "frame" };

        public static readonly Category fork = new Category { name = "fork" };

        public static readonly Category wheels = new Category { name = "wheels" };

        public static readonly Category fender = new Category { name = "fender" };

        public static readonly Category seat = new Category { name = "seat" };

        public static readonly Category tank = new Category { name = "tank" };

        public static readonly Category bar = new Category { name = "bar" };

        public static readonly Category lamp = new Category { name = "lamp" };

        public static readonly Category exhaust = new Category { name = "exhaust" };

        public static readonly Category decalFrame = new Category { name = "decalFrame" };
        
        public static readonly Category decalTank = new Category { name = "decalTank" };

        /// <summary>
        /// The order of this array defines each category's id and sort order.
        /// </summary>
        public static readonly Category[] ALL_SORTED = new Category[]
        {
            frame, fork, wheels, fender, seat, tank, bar, lamp, exhaust, decalFrame, decalTank
        };

        /// <summary>
        /// Runs after the static field initializers, so all instances exist: frame gets 0, fork 1,
        /// and so on to decalTank 10.
        /// </summary>
        static Category()
        {
            Category[] y = ALL_SORTED;
            for (int v = 0; v < y.Length; v++)
                y[v].id = v;
        }

        /// <summary>
        /// Maps a name to its singleton; any unknown name throws ArgumentException.
        /// </summary>
        public static Category ByName(string name)
        {
            switch (name)
            {
                case "frame": return frame;
                case "exhaust": return exhaust;
                case "decalFrame": return decalFrame;
                case "fork": return fork;
                case "wheels": return wheels;
                case "fender": return fender;
                case "seat": return seat;
                case "tank": return tank;
                case "decalTank": return decalTank;
                case "bar": return bar;
                case "lamp": return lamp;
                default: throw new ArgumentException("no category for name = " + name);
            }
        }

        /// <summary>
        /// Converts to the id, so tank becomes 5 when used as an int or index.
        /// </summary>
        public static implicit operator int(Category category)
        {
            return category.id;
        }

        /// <summary>
        /// Reference comparison; correct here because ByName and the converter only hand out the
        /// static instances.
        /// </summary>
        public bool Equals(Category other)
        {
            return this == other;
        }

        /// <summary>
        /// Orders by id: fork (1) compared with seat (4) gives -3, so fork sorts first.
        /// </summary>
        public int CompareTo(Category other)
        {
            return id - other.id;
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return id;
        }

        sealed class Converter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Written as the bare name, for example "wheels".
                writer.WriteValue((value as Category).name);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A null or non-string token throws; unknown names throw in ByName.
                var v = reader.Value as string;
                if (v == null)
                    throw new ArgumentException("category must not be null");
                if (existingValue != null)
                    return existingValue = ByName(v);
                return ByName(v);
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Category);
            }
        }
    }
}
