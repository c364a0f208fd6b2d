/*
 * Keeps one static list of types shared across the program. It holds the System.Enum base, string,
 * char, Guid, the numeric, boolean, date and time value types, and the nullable form of each value
 * type it lists.
 */
using System;
using System.Collections.Generic;

namespace elnotec.logger.data.access.Entities.Auxiliaries
{
    public static class TiposPropriedades
    {
        /// <summary>
        /// The field is public and not readonly, so any caller can change it for everyone. Only
        /// System.Enum itself is listed, so an exact type comparison will not match a concrete
        /// enum. typeof(int?) differs from typeof(int), so nullable forms need their own entries.
        /// </summary>
        public static List<Type> tipos = new List<Type>()
        {
            typeof(System.Enum),
            typeof(string),
            typeof(char),
            typeof(Guid),

            typeof(bool),
            typeof(byte),
            typeof(short),
            typeof(int),
            typeof(long),
            typeof(float),
            typeof(double),
            typeof(decimal),
            typeof(sbyte),
            typeof(ushort),
            typeof(uint),
            typeof(ulong),
            typeof(DateTime),
            typeof(DateTimeOffset),
            typeof(TimeSpan),

            typeof(char?),
            typeof(Guid?),

            typeof(bool?),
            typeof(byte?),
            typeof(short?),
            typeof(int?),
            typeof(long?),
            typeof(float?),
            typeof(double?),
            typeof(decimal?),
            typeof(sbyte?),
            typeof(ushort?),
            typeof(uint?),
            typeof(ulong?),
            typeof(DateTime?),
            typeof(DateTimeOffset?),
            typeof(TimeSpan?)
        };
    }
}
