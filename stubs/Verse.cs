// A stand-in for the game's Verse assembly, not the game: only what the mod and the example call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace Verse
{
    public class StaticConstructorOnStartup : Attribute
    {
    }

    public class ModContentPack
    {
        // Loads the mod's keyed strings, which Translate looks up.
        public ModContentPack(string rootDir)
        {
            foreach (string file in Directory.GetFiles(Path.Combine(rootDir, "Languages", "English", "Keyed"), "*.xml"))
            {
                foreach (XElement entry in XDocument.Load(file).Root.Elements())
                {
                    Translator.keyed[entry.Name.LocalName] = entry.Value.Replace("\\n", "\n");
                }
            }
        }
    }

    public static class Translator
    {
        internal static readonly Dictionary<string, string> keyed = new Dictionary<string, string>();

        // An unknown key comes back as the key itself.
        public static string Translate(this string key, params object[] args)
        {
            string text;
            return keyed.TryGetValue(key, out text) ? string.Format(text, args) : key;
        }
    }

    public abstract class Mod
    {
        // The folder of saved settings, which the host may set.
        public static string ConfigFolder = Path.Combine(Path.GetTempPath(), "Config");

        private ModSettings modSettings;

        public Mod(ModContentPack content)
        {
        }

        private string SettingsFile => Path.Combine(ConfigFolder, "Mod_" + GetType().Name + ".xml");

        public T GetSettings<T>() where T : ModSettings, new()
        {
            if (modSettings == null)
            {
                modSettings = new T();
                if (File.Exists(SettingsFile))
                {
                    Scribe_Values.Expose(modSettings, XDocument.Load(SettingsFile).Root, false);
                }
            }
            return (T)modSettings;
        }

        // The game calls this when the settings window closes.
        public void WriteSettings()
        {
            XElement root = new XElement("SettingsBlock");
            Scribe_Values.Expose(modSettings, root, true);
            Directory.CreateDirectory(ConfigFolder);
            root.Save(SettingsFile);
        }

        public virtual void DoSettingsWindowContents(Rect inRect)
        {
        }

        public virtual string SettingsCategory()
        {
            return "";
        }
    }

    public abstract class ModSettings
    {
        public virtual void ExposeData()
        {
        }
    }

    public static class Scribe_Values
    {
        private static XElement node;
        private static bool saving;

        internal static void Expose(ModSettings settings, XElement into, bool save)
        {
            node = into;
            saving = save;
            settings.ExposeData();
        }

        // Saving writes the value under its label; loading reads it back, or the default when absent.
        public static void Look<T>(ref T value, string label, T defaultValue = default(T))
        {
            if (saving)
            {
                node.Add(new XElement(label, value));
            }
            else
            {
                XElement saved = node.Element(label);
                value = saved == null ? defaultValue : (T)Convert.ChangeType(saved.Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }

    // Draws the settings window as lines on the console.
    public class Listing_Standard
    {
        // The label of the checkbox that the host clicks at its next drawing, in place of a mouse.
        public static string clicked;

        public void Begin(Rect rect)
        {
        }

        public void End()
        {
        }

        public void Label(string label)
        {
            Console.WriteLine(label);
        }

        public void Gap(float gapHeight = 12f)
        {
            Console.WriteLine();
        }

        public void CheckboxLabeled(string label, ref bool checkOn, string tooltip = null)
        {
            if (label == clicked)
            {
                checkOn = !checkOn;
                clicked = null;
            }
            Console.WriteLine((checkOn ? "[X] " : "[ ] ") + label + " (" + tooltip + ")");
        }
    }

    public enum GameFont
    {
        Small
    }

    public static class Text
    {
        public static GameFont Font { get; set; }
    }

    public class TickManager
    {
        public int TicksGame { get; set; }
    }

    public static class Find
    {
        public static readonly TickManager TickManager = new TickManager();
    }

    public static class GenLocalDate
    {
        // The fraction of the day gone, at 60000 ticks a day.
        public static float DayPercent(Thing thing)
        {
            return Find.TickManager.TicksGame % 60000 / 60000f;
        }
    }

    public class Thing
    {
        public ThingDef def;
        public bool Spawned;
    }

    public class ThingDef
    {
        public PlantProperties plant;
    }

    public class PlantProperties
    {
        public float growDays;
    }
}
