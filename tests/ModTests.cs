/*
 * Each test builds the mod through LoadMod, then reads a plant's inspect text or drives the
 * settings window. LoadMod removes earlier Harmony patches, points settings at a fresh or given
 * folder and moves the game tick forward. Settings sit in the static
 * TimeToFullyMatureMod.settings, so each test relies on its newly built mod reloading them before
 * it changes them.
 */
using System;
using System.IO;
using HarmonyLib;
using RimWorld;
using TimeToFullyMature;
using UnityEngine;
using Verse;
using Xunit;

public class ModTests
{
    private static readonly string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

    // Constructs the mod as the game does, once: the last test's patch goes first. A new tick keeps
    // cached text from carrying over; the settings come from the folder given, else an empty one.
    private static TimeToFullyMatureMod LoadMod(string config = null)
    {
        new Harmony("com.timetofullymature.rimworld").UnpatchAll("com.timetofullymature.rimworld");
        Mod.ConfigFolder = config ?? Directory.CreateTempSubdirectory().FullName;
        // 600000 ticks is far past the 1000-tick reuse window that the last test checks, so no
        // plant text cached by an earlier test is reused.
        Find.TickManager.TicksGame += 600000;
        return new TimeToFullyMatureMod(new ModContentPack(root));
    }

    private static Plant Plant(float growth, float growthRate = 1f, bool spawned = true)
    {
        // growDays is fixed at 5 for every test plant, and the expected texts below assume it.
        return new Plant { def = new ThingDef { plant = new PlantProperties { growDays = 5f } }, Growth = growth, GrowthRate = growthRate, Spawned = spawned };
    }

    [Fact]
    public void LoadingTheModLoadsUnifiedModeAndPatchesPlants()
    {
        LoadMod();
        Assert.True(TimeToFullyMatureMod.settings.useUnifiedDisplayMode);
        Assert.True(Harmony.HasAnyPatches("com.timetofullymature.rimworld"));
    }

    [Fact]
    public void PlantShowsTimeToFullyMatureInBothModes()
    {
        LoadMod();
        Plant plant = Plant(0.5f);
        Assert.Equal("Growth: 50%\nFully grown in: 4 days 13 hours", plant.GetInspectString());
        TimeToFullyMatureMod.settings.useUnifiedDisplayMode = false;
        Assert.Equal("Growth: 50%\nFully grown in: 109 hours", plant.GetInspectString());
    }

    [Fact]
    public void SettingsWindowCheckboxSwitchesTheMode()
    {
        TimeToFullyMatureMod mod = LoadMod();
        Assert.Equal("Time To Fully Mature", mod.SettingsCategory());
        // Clicking the checkbox with this label during a settings pass turns unified mode off,
        // since a freshly loaded mod starts with it on.
        Listing_Standard.clicked = "Show days and hours";
        mod.DoSettingsWindowContents(new Rect());
        Assert.False(TimeToFullyMatureMod.settings.useUnifiedDisplayMode);
    }

    [Fact]
    public void SettingWrittenByOneModIsLoadedByTheNext()
    {
        string config = Directory.CreateTempSubdirectory().FullName;
        TimeToFullyMatureMod mod = LoadMod(config);
        TimeToFullyMatureMod.settings.useUnifiedDisplayMode = false;
        mod.WriteSettings();
        LoadMod(config);
        Assert.False(TimeToFullyMatureMod.settings.useUnifiedDisplayMode);
    }

    [Fact]
    public void NoTextForGrownStoppedOrUnspawnedPlants()
    {
        LoadMod();
        // At 0.999 the plant prints as 100% and gets no time line; a zero growth rate or an
        // unspawned plant also gets only the growth line.
        Assert.Equal("Growth: 100%", Plant(0.999f).GetInspectString());
        Assert.Equal("Growth: 50%", Plant(0.5f, growthRate: 0f).GetInspectString());
        Assert.Equal("Growth: 50%", Plant(0.5f, spawned: false).GetInspectString());
    }

    [Fact]
    public void CachedTextIsReusedWithin1000TicksAndRecomputedAfter()
    {
        LoadMod();
        Plant plant = Plant(0.5f);
        plant.GetInspectString();
        plant.Growth = 0.9f;
        // After 999 ticks the time cached at 50% still shows beside the new growth line; one more
        // tick reaches 1000, and the time is recomputed from 90%.
        Find.TickManager.TicksGame += 999;
        Assert.Equal("Growth: 90%\nFully grown in: 4 days 13 hours", plant.GetInspectString());
        Find.TickManager.TicksGame += 1;
        Assert.Equal("Growth: 90%\nFully grown in: 0 days 21 hours", plant.GetInspectString());
    }
}
