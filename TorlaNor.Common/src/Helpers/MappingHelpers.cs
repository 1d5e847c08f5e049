/*
 * Converts between int mappings and XlrMapping values, and steps a mapping one preset up or down.
 */
using TorlaNor.Models;

namespace TorlaNor.Common.Helpers
{
    public static class MappingHelpers
    {
        public static XlrMapping ToXlrMapping(this int mapping) => 
            XlrMapping.FromMapping(mapping);

        public static int FromXlrMapping(this XlrMapping xlrMapping) => 
            xlrMapping.Mapping;

        /// <summary>
        /// Stops at RPlus. From E it moves two steps, passing over E + 1, unless includeNeutral is
        /// true; every other value moves up one.
        /// </summary>
        public static int IncreaseXlrPreset(this int currentMapping, bool includeNeutral = false) 
        {
			if(currentMapping == XlrMapping.RPlus.Mapping)
			{
				return currentMapping;
			}

			if(currentMapping == XlrMapping.E.Mapping && includeNeutral == false)
			{
			return currentMapping + 2;
			}

            return currentMapping + 1;
		}

        /// <summary>
        /// Mirrors IncreaseXlrPreset: it stops at EPlus, and from S it drops two steps unless
        /// includeNeutral is true.
        /// </summary>
        public static int DecreaseXlrPreset(this int currentMapping, bool includeNeutral = false)
		{
            if (currentMapping == XlrMapping.EPlus.Mapping)
            {
                return currentMapping;
            }

            if (currentMapping == XlrMapping.S.Mapping && includeNeutral == false)
            {
				return currentMapping - 2;
            }

            return currentMapping - 1;
        }
	}
}
