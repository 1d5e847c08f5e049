/*
 * Fixed set of seven named mappings, numbered 0 to 6 in list order; the private constructor means
 * only this class creates instances. Callers look one up by name or number, and ToString returns
 * the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorlaNor.Models
{
    public class XlrMapping
    {
        public static XlrMapping EPlus { get; } = new(0, "E+");
        public static XlrMapping E { get; } = new(1, "E");
        public static XlrMapping N { get; } = new(2, "N");
        public static XlrMapping S { get; } = new(3, "S");
        public static XlrMapping SPlus { get; } = new(4, "S+");
        public static XlrMapping R { get; } = new(5, "R");
        public static XlrMapping RPlus { get; } = new(6, "R+");

        public string XlrMappingName { get; }
        public int Mapping { get; }

        private XlrMapping(int mapping, string xlrMappingname)
        {
            Mapping = mapping;
            XlrMappingName = xlrMappingname;
        }
        public static IEnumerable<XlrMapping> List() => [EPlus, E, N, S, SPlus, R, RPlus];

        /// <summary>
        /// The match ignores case, so "s+" finds SPlus; Single throws when no name matches, unlike
        /// FromMapping.
        /// </summary>
        public static XlrMapping FromString(string xlrMappingName)
        {
            return List().Single(r => string.Equals(r.XlrMappingName, xlrMappingName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Clamps out-of-range numbers: -3 gives EPlus, while 9 finds no match and falls back to
        /// RPlus.
        /// </summary>
        public static XlrMapping FromMapping(int mapping)
        {
            if (mapping < 0)
                return EPlus;

            return List().FirstOrDefault(r => r.Mapping == mapping) ?? RPlus;
        }

        public override string ToString()
        {
            return XlrMappingName;
        }
    }
}
