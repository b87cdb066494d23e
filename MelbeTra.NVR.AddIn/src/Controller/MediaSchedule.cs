/*
 * Holds one scheduled media item: source, output, options, start date, period and a repeat flag,
 * which the constructor sets to false.
 */
using System;
using PostSharp;
using PostSharp.Extensibility;
using MELBETRA.NVR.AOP;

namespace MelbeTra.NVR.AddIn.Controller
{
    public class MediaSchedule
    {
        public string itemId;
        public string sourceMRL;
        public string output;
        public string[] options;
        public DateTime date;
        public DateTime period;
        public bool flagRepeat;

        [PostSharpMethodTraceAdvice]
        public MediaSchedule()
        {
            flagRepeat = false;
        }
    }
}
