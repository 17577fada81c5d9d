/*
 * Defines the avatar item slots as singletons. The static constructor gives each slot a
 * position-based id, an id in the list without tattoo, a sort rank for display order and a
 * non-removable flag. Equality is by reference and hashing by id, but ordering uses the sort rank.
 * The nested converter writes a slot as its name string and resolves it back through ByName.
 */
using System;
using models.types;
using Newtonsoft.Json;

namespace drataVio.models.types
{
    [JsonConverter(typeof(Converter))]
    public sealed class Slot : IEquatable<Slot>, IComparable<Slot>
    {
        /// <summary>
        /// Index in ALL_SLOTS: bg 0, avatar 1, pants 2, tattoo 3, shirt 4, up to frame 10.
        /// </summary>
        public int id { get; private set; }

        /// <summary>
        /// Index in ALL_SLOTS_WITHOUT_TATTOO, so shirt is 3 here and frame 9; tattoo is not in that
        /// list and keeps 0, the same as bg.
        /// </summary>
        public int idWithoutTattoo { get; private set; }

        private string name { get; set; }

        /// <summary>
        /// Position in SORTED_SLOTS; bg, avatar and frame are not listed and keep 0, the same as
        /// tattoo.
        /// </summary>
        private int sort { get; set; }

        /// <summary>
        /// Set for avatar, shirt and pants only.
        /// </summary>
        public bool nonRemovable { get; private set; }

        public static readonly Slot bg = new Slot { name = "bg" };
        public static readonly Slot avatar = new Slot { name = "avatar" };
        public static readonly Slot pants = new Slot { name = "pants" };
        public static readonly Slot tattoo = new Slot { name = "tattoo" };
        public static readonly Slot shirt = new Slot { name = "shirt" };
        public static readonly Slot logo = new Slot { name = "logo" };
        public static readonly Slot shades = new Slot { name = "shades" };
        public static readonly Slot beard = new Slot { name = "beard" };
        public static readonly Slot hair = new Slot { name = "hair" };
        public static readonly Slot vest = new Slot { name = "vest" };
        public static readonly Slot frame = new Slot { name = "frame" };

        public static readonly Slot[] ALL_SLOTS = new Slot[]
        {
            bg, avatar, pants, tattoo, shirt, logo, shades, beard, hair, vest, frame
        };

        public static readonly Slot[] ALL_SLOTS_WITHOUT_TATTOO = new Slot[]
        {
            bg, avatar, pants, shirt, logo, shades, beard, hair, vest, frame
        };

        public static readonly Slot[] SORTED_SLOTS = new Slot[]
        {
            tattoo, shirt, logo, vest, pants, shades, beard, hair
        };

        /// <summary>
        /// Runs after the static field initializers, so every array already holds the instances it
        /// numbers.
        /// </summary>
        static Slot()
        {
            Slot[] x;
            int i;

            x = ALL_SLOTS;
            for (i = 0; i < x.Length; i++)
                x[i].id = i;

            x = ALL_SLOTS_WITHOUT_TATTOO;
            for (i = 0; i < x.Length; i++)
                x[i].idWithoutTattoo = i;

            x = SORTED_SLOTS;
            for (i = 0; i < x.Length; i++)
                x[i].sort = i;

            x = new Slot[] { avatar, shirt, pants };
            for (i = 0; i < x.Length; i++)
                x[i].nonRemovable = true;
        }

        /// <summary>
        /// Maps a name to its singleton; any unknown name throws ArgumentException.
        /// </summary>
        public static Slot ByName(string name)
        {
            switch (name)
            {
                case "bg": return bg;
                case "frame": return frame;
                case "avatar": return avatar;
                case "shirt": return shirt;
                case "tattoo": return tattoo;
                case "pants": return pants;
                case "logo": return logo;
                case "shades": return shades;
                case "beard": return beard;
                case "hair": return hair;
                case "vest": return vest;
                default: throw new ArgumentException("no slot for name = " + name);
            }
        }

        /// <summary>
        /// Converts to the ALL_SLOTS index, for example shirt becomes 4.
        /// </summary>
        public static implicit operator int(Slot slot)
        {
            return slot.id;
        }

        public bool Equals(Slot other)
        {
            return this == other;
        }

        /// <summary>
        /// Orders by sort rather than id: shirt (1) compared with hair (7) gives -6, and bg
        /// compared with tattoo gives 0.
        /// </summary>
        public int CompareTo(Slot other)
        {
            return sort - other.sort;
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        /// <summary>
        /// Hash is the id, which is unique per slot even where sort values are equal.
        /// </summary>
        public override int GetHashCode()
        {
            return id;
        }

        sealed class Converter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue((value as Slot).name);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A null or non-string token throws; unknown names throw in ByName.
                var v = reader.Value as string;
                if (v == null)
                    throw new ArgumentException("slot must not be null");
                if (existingValue != null)
                    return existingValue = ByName(v);
                return ByName(v);
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Slot);
            }
        }
    }
}
