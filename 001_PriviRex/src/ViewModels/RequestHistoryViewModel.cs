/*
 * Holds one history step: its state text, its time and its step name.
 */
using System;

namespace PriviRex.ViewModels
{
    public class RequestHistoryViewModel
    {
        public string State { get; set; }
        public DateTime DateTime { get; set; }
        public string StepName { get; set; }
    }
}
