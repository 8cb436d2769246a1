/*
 * Adds an estimated time until full maturity to a growing plant's inspect text through a Harmony
 * postfix on Plant.GetInspectString. The postfix skips unspawned plants, plants at or above the
 * maturity threshold and plants with no growth rate. For the rest, it reuses a recent cached
 * string or builds a new one from the plant's growDays, GrowthRate and a time-of-day ratio. The
 * cache is shared static state keyed by each plant's hash code and is pruned from time to time.
 * The display mode is read from the mod's static settings on every call, so those settings must
 * exist before the patch runs.
 */
using HarmonyLib;
using RimWorld;
using System.Collections.Generic;
using UnityEngine;
using Verse;

namespace TimeToFullyMature
{
    [StaticConstructorOnStartup]
    public static class HarmonyPatches
    {
        static HarmonyPatches()
        {
        }
    }

    [HarmonyPatch(typeof(Plant), "GetInspectString")]
    public static class Plant_GetInspectString_Patch
    {
        /// <summary>
        /// Each plant's last formatted string is kept here with the tick it was built on and the
        /// display mode it was built in.
        /// </summary>
        private static readonly Dictionary<int, CacheEntry> cache = new Dictionary<int, CacheEntry>();
        private const int CACHE_UPDATE_INTERVAL = 1000;
        private const int CACHE_CLEANUP_INTERVAL = 10000;
        private static int lastCleanupTick = 0;

        private const int TICKS_PER_DAY = 60000;
        private const int TICKS_PER_HOUR = 2500;
        /// <summary>
        /// Growth at or above 0.999 counts as mature, so no estimate is shown from then on.
        /// </summary>
        private const float MATURE_GROWTH_THRESHOLD = 0.999f;

        [HarmonyPostfix]
        public static void Postfix(Plant __instance, ref string __result)
        {
            if (__instance == null || !__instance.Spawned) return;
            if (__instance.Growth >= MATURE_GROWTH_THRESHOLD) return;
            if (__instance.GrowthRate <= 0f) return;

            int currentTick = Find.TickManager.TicksGame;

            int instanceId = __instance.GetHashCode();

            // Cleanup runs when more than 10000 ticks have passed since the last one, or when the
            // game tick has gone below the stored cleanup tick.
            if (currentTick - lastCleanupTick > CACHE_CLEANUP_INTERVAL || currentTick < lastCleanupTick)
            {
                CleanupCache();
                lastCleanupTick = currentTick;
            }

            CacheEntry entry;
            if (cache.TryGetValue(instanceId, out entry))
            {
                // A cached string younger than 1000 ticks, not from a later tick and of the current
                // display mode is reused, so the shown time can lag by up to that long.
                if (currentTick - entry.LastUpdateTick < CACHE_UPDATE_INTERVAL && entry.LastUpdateTick <= currentTick
                    && entry.UnifiedDisplayMode == TimeToFullyMatureMod.settings.useUnifiedDisplayMode)
                {
                    __result += entry.DisplayString;
                    return;
                }
            }

            string timeToMature = CalculateGrowthTimeString(__instance);

            // An empty result is neither appended nor cached, so such a plant is recomputed on
            // each call.
            if (!string.IsNullOrEmpty(timeToMature))
            {
                __result += timeToMature;

                cache[instanceId] = new CacheEntry
                {
                    DisplayString = timeToMature,
                    LastUpdateTick = currentTick,
                    UnifiedDisplayMode = TimeToFullyMatureMod.settings.useUnifiedDisplayMode
                };
            }
        }

        private static string CalculateGrowthTimeString(Plant plant)
        {
            float growthNeeded = 1f - plant.Growth;
            if (growthNeeded <= 0.001f) return string.Empty;

            float currentGrowthPerTick = Traverse.Create(plant).Property("GrowthPerTick").GetValue<float>();

            float currentActiveTimeRatio = DetectActiveTimeRatio(plant);

            float avgGrowthPerTick = CalculateAverageGrowthPerTick(plant, currentGrowthPerTick, currentActiveTimeRatio);

            if (avgGrowthPerTick <= 0f) return string.Empty;

            // The result is truncated. With growDays 5.5, GrowthRate 1, ratio 1 and growth 0.5,
            // the rate is 1/330000 per tick, giving 165000 ticks. Unified mode shows 2 days and
            // 45000/2500 = 18 hours, and hours mode shows 66 hours.
            int ticksToMature = (int)(growthNeeded / avgGrowthPerTick);

            if (TimeToFullyMatureMod.settings.useUnifiedDisplayMode)
            {
                int days = ticksToMature / TICKS_PER_DAY;
                int hours = (ticksToMature % TICKS_PER_DAY) / TICKS_PER_HOUR;

                return "GrowthTime".Translate(days, hours);
            }
            else
            {
                int hours = ticksToMature / TICKS_PER_HOUR;

                return "GrowthTimeHours".Translate(hours);
            }
        }

        private static float CalculateAverageGrowthPerTick(Plant plant, float currentGrowthPerTick, float activeTimeRatio)
        {
            if (plant.GrowthRate <= 0f) return 0f;

            // Full growth is spread over growDays days of 60000 ticks each.
            float baseGrowthPerTick = 1f / (plant.def.plant.growDays * TICKS_PER_DAY);

            return baseGrowthPerTick * plant.GrowthRate * activeTimeRatio;
        }

        private static float DetectActiveTimeRatio(Plant plant)
        {
            bool isResting = Traverse.Create(plant).Property("Resting").GetValue<bool>();

            float dayPercent = GenLocalDate.DayPercent(plant);
            // The ratio is 1.0 only when the day fraction lies between 0.25 and 0.8 inclusive and
            // Resting reads true. Otherwise it is 0.55, which stretches the estimate by about 1.8
            // times.
            bool isGrowthHours = (dayPercent >= 0.25f && dayPercent <= 0.8f) && isResting;

            if (isGrowthHours)
            {
                return 1.0f;
            }
            else
            {
                return 0.55f;
            }
        }

        private static void CleanupCache()
        {
            if (cache.Count == 0) return;

            int currentTick = Find.TickManager.TicksGame;
            // Keys are collected first because a Dictionary cannot be changed while it is being
            // enumerated.
            List<int> keysToRemove = new List<int>();

            foreach (var kvp in cache)
            {
                // An entry not refreshed for over 75000 ticks, or from a later tick, is dropped;
                // cleanup itself runs at most once per 10000 ticks, or when the tick went back.
                if (currentTick - kvp.Value.LastUpdateTick > 75000 || kvp.Value.LastUpdateTick > currentTick)
                {
                    keysToRemove.Add(kvp.Key);
                }
            }

            foreach (int key in keysToRemove)
            {
                cache.Remove(key);
            }
        }

        private class CacheEntry
        {
            public string DisplayString;
            public int LastUpdateTick;
            public bool UnifiedDisplayMode;
        }
    }
}
