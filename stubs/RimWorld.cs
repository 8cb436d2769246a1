// A stand-in for the game's plant, not the game: the host sets what the game would simulate.
using System.Globalization;
using Verse;

namespace RimWorld
{
    public class Plant : Thing
    {
        public float Growth;
        public float GrowthRate;

        // A plant rests outside 0.25 to 0.8 of the day, and doesn't grow while resting.
        private bool Resting => GenLocalDate.DayPercent(this) < 0.25f || GenLocalDate.DayPercent(this) > 0.8f;

        private float GrowthPerTick => Resting ? 0f : GrowthRate / (def.plant.growDays * 60000f);

        public string GetInspectString()
        {
            return "Growth: " + Growth.ToString("0%", CultureInfo.InvariantCulture);
        }
    }
}
