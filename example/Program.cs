// Does the game's part for the mod in the repo root, as the README says.
using System.Globalization;
using System.Reflection;
using RimWorld;
using UnityEngine;
using Verse;

// Goes four folders up from the build output to the repo root, where Assemblies holds the mod's
// DLL.
string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
List<Plant> plants = new List<Plant>();
bool click = false;
for (int i = 0; i < args.Length; i++)
{
    // Options that take a value read it with ++i, so such a flag given last with no value throws.
    if (args[i] == "--config") Mod.ConfigFolder = args[++i];
    else if (args[i] == "--tick") Find.TickManager.TicksGame = int.Parse(args[++i]);
    else if (args[i] == "--click") click = true;
    else
    {
        // Any other argument is a plant given as growDays:growth:rate, parsed with the invariant
        // culture so a dot is the decimal mark; fewer than three fields throws.
        float[] plant = args[i].Split(':').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        plants.Add(new Plant { def = new ThingDef { plant = new PlantProperties { growDays = plant[0] } }, Growth = plant[1], GrowthRate = plant[2], Spawned = true });
    }
}

ModContentPack content = new ModContentPack(root);
List<Mod> mods = Assembly.LoadFrom(Path.Combine(root, "Assemblies", "TimeToFullyMature.dll")).GetTypes()
    .Where(type => type.IsSubclassOf(typeof(Mod)))
    .Select(type => (Mod)Activator.CreateInstance(type, content)!).ToList();
ShowPlants();
if (!click) return;
foreach (Mod mod in mods)
{
    Console.WriteLine("== " + mod.SettingsCategory());
    mod.DoSettingsWindowContents(new Rect());
    Console.WriteLine("== click");
    // Marks the unified-mode checkbox as clicked for the next settings pass, whose result
    // WriteSettings then saves.
    Listing_Standard.clicked = "TimeToFullyMature_UseUnifiedMode".Translate();
    mod.DoSettingsWindowContents(new Rect());
    mod.WriteSettings();
}
ShowPlants();

void ShowPlants()
{
    foreach (Plant plant in plants)
    {
        Console.WriteLine("-- " + plant.GetInspectString());
    }
}
