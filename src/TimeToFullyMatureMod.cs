/*
 * Serves as the mod's entry point. It loads the settings into a static field that the
 * inspect-string patch reads, then applies every Harmony patch in the assembly. It also draws a
 * settings window whose checkbox switches between days-and-hours display and hours-only display.
 */
using HarmonyLib;
using UnityEngine;
using Verse;

namespace TimeToFullyMature
{
    public class TimeToFullyMatureMod : Mod
    {
        public static TimeToFullyMatureSettings settings;

        public TimeToFullyMatureMod(ModContentPack content) : base(content)
        {
            // The settings are assigned before PatchAll, so the postfix never reads a null
            // settings field.
            settings = GetSettings<TimeToFullyMatureSettings>();
            var harmony = new Harmony("com.timetofullymature.rimworld");
            harmony.PatchAll();
        }

        public override void DoSettingsWindowContents(Rect inRect)
        {
            Listing_Standard listingStandard = new Listing_Standard();
            listingStandard.Begin(inRect);

            listingStandard.Label("TimeToFullyMature_SettingsTitle".Translate());
            listingStandard.Gap();

            // Cached strings store the mode they were built in, so flipping this checkbox makes
            // the postfix rebuild them.
            listingStandard.CheckboxLabeled(
                "TimeToFullyMature_UseUnifiedMode".Translate(),
                ref settings.useUnifiedDisplayMode,
                "TimeToFullyMature_UseUnifiedMode_Tooltip".Translate()
            );

            listingStandard.Gap();
            Text.Font = GameFont.Small;
            listingStandard.Label("TimeToFullyMature_DisplayMode1".Translate());
            listingStandard.Label("TimeToFullyMature_DisplayMode2".Translate());

            listingStandard.End();
            base.DoSettingsWindowContents(inRect);
        }

        public override string SettingsCategory()
        {
            return "TimeToFullyMature_ModName".Translate();
        }
    }
}
