// Stand-in for Remix, the game's options menu: option pages, their saved options and the items
// that a page shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Menu.Remix.MixedUI;
using UnityEngine;

public class OptionInterface
{
    public readonly ConfigHolder config = new ConfigHolder();
    public OpTab[] Tabs;

    // Builds the page when the menu opens it.
    public virtual void Initialize()
    {
        Tabs = new OpTab[0];
    }
}

public class ConfigHolder
{
    public readonly Dictionary<string, ConfigurableBase> configurables = new Dictionary<string, ConfigurableBase>();

    public Configurable<T> Bind<T>(string key, T defaultValue, ConfigAcceptableRange<T> accept = null) where T : IComparable
    {
        Configurable<T> configurable = new Configurable<T>(key, defaultValue, accept);
        configurables[key] = configurable;
        return configurable;
    }
}

public abstract class ConfigurableBase
{
    public readonly string key;

    protected ConfigurableBase(string key)
    {
        this.key = key;
    }

    // Takes a saved value, unless the range refuses it.
    public abstract void Load(string text);
}

public class Configurable<T> : ConfigurableBase where T : IComparable
{
    private readonly ConfigAcceptableRange<T> accept;

    public T Value { get; set; }

    public Configurable(string key, T defaultValue, ConfigAcceptableRange<T> accept) : base(key)
    {
        Value = defaultValue;
        this.accept = accept;
    }

    public override void Load(string text)
    {
        T value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        if (accept == null || accept.IsInRange(value))
        {
            Value = value;
        }
    }

    public override string ToString() => Value.ToString();
}

public class ConfigAcceptableRange<T> where T : IComparable
{
    private readonly T min, max;

    public ConfigAcceptableRange(T min, T max)
    {
        this.min = min;
        this.max = max;
    }

    public bool IsInRange(T value) => value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
}

public static class MachineConnector
{
    // The folder of saved options, set by the host: MODID.txt for each mod, one key=value a line.
    public static string configFolder;
    private static readonly Dictionary<string, OptionInterface> registered = new Dictionary<string, OptionInterface>();

    public static void SetRegisteredOI(string modID, OptionInterface oi)
    {
        registered[modID] = oi;
        string file = Path.Combine(configFolder, modID + ".txt");
        if (!File.Exists(file))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(file))
        {
            string[] pair = line.Split(new[] { '=' }, 2);
            if (pair.Length == 2 && oi.config.configurables.TryGetValue(pair[0].Trim(), out ConfigurableBase configurable))
            {
                configurable.Load(pair[1].Trim());
            }
        }
    }

    // The menu opens a mod's page through this.
    public static OptionInterface GetRegisteredOI(string modID) => registered[modID];
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public readonly List<UIelement> items = new List<UIelement>();

        /// <summary>
        /// Owner and name are dropped here; Remix's tab keeps both.
        /// </summary>
        public OpTab(OptionInterface owner, string name)
        {
        }

        public void AddItems(params UIelement[] items) => this.items.AddRange(items);
    }

    public abstract class UIelement
    {
    }

    public class OpLabel : UIelement
    {
        /// <summary>
        /// Position, text size and text are all dropped here, whereas Remix's label shows the text
        /// at that place.
        /// </summary>
        public OpLabel(float posX, float posY, string text, bool bigText)
        {
        }
    }

    // An item that shows and sets one of the page's options.
    public abstract class UIconfig : UIelement
    {
        public readonly ConfigurableBase cfg;

        protected UIconfig(ConfigurableBase cfg)
        {
            this.cfg = cfg;
        }
    }

    public class OpSlider : UIconfig
    {
        /// <summary>
        /// Only the option is kept; position, length and direction are ignored, unlike Remix's
        /// slider, which lays itself out by them.
        /// </summary>
        public OpSlider(Configurable<int> config, Vector2 pos, int length, bool vertical) : base(config)
        {
        }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Configurable<bool> config, float posX, float posY) : base(config)
        {
        }
    }
}
