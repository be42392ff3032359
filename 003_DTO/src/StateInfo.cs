/*
 * Holds a request's state history as entries with state text, step name and time.
 */
using System;
using System.Collections.Generic;

namespace DTO
{
    public class StateInfo
    {
        public List<RequestHistoryModel> History { get; set; }
    }

    public class RequestHistoryModel
    {
        public string State { get; set; }

        public DateTime DateTime { get; set; }

        /// <summary>
        /// The quoted slashes stay literal whatever the culture's date separator; 5 March 2014
        /// gives 05/03/2014.
        /// </summary>
        public string DateTimeText => DateTime.ToString("dd'/'MM'/'yyyy");

        public string StepName { get; set; }
    }
}
