/*
 * Counts places for one grade, language and school type, as a total and a free count.
 */
using System;

namespace DTO.Responses
{
    public class FreePlace
    {
        public int Grade { get; set; }

        public int Language { get; set; }

        public int TotalCount { get; set; }

        public int FreeCount { get; set; }

        public SchoolType Type { get; set; }
    }
}
