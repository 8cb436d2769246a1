/*
 * Keeps the persisted display-mode flag, which defaults to unified days-and-hours, and saves and
 * loads it under one key.
 */
using UnityEngine;
using Verse;

namespace TimeToFullyMature
{
    public class TimeToFullyMatureSettings : ModSettings
    {
        public bool useUnifiedDisplayMode = true;

        public override void ExposeData()
        {
            Scribe_Values.Look(ref useUnifiedDisplayMode, "useUnifiedDisplayMode", true);
            base.ExposeData();
        }
    }
}
