// Stand-in for Futile, the game's 2D sprite library: the atlas manager, sprites and meshes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Futile
{
    public static readonly FAtlasManager atlasManager = new FAtlasManager();
}

public class FAtlasManager
{
    public readonly List<FAtlas> atlases = new List<FAtlas>();

    // Reads PATH.txt, the atlas data in JSON-hash form, and PATH.png from the first installed mod
    // that holds them. The atlas is named after the path, as the game names it.
    public void LoadAtlas(string atlasPath)
    {
        string folder = ModManager.InstalledMods.Select(mod => mod.path).FirstOrDefault(path => File.Exists(Path.Combine(path, atlasPath + ".txt")))
            ?? throw new FileNotFoundException("No installed mod holds the atlas data " + atlasPath + ".txt");
        string file = Path.Combine(folder, atlasPath);
        // The image must be there too, though nothing here draws it.
        File.ReadAllBytes(file + ".png");
        FAtlas atlas = new FAtlas { name = atlasPath };
        foreach (JProperty frame in ((JObject)JObject.Parse(File.ReadAllText(file + ".txt"))["frames"]).Properties())
        {
            atlas.elements.Add(new FAtlasElement(frame.Name));
        }
        atlases.Add(atlas);
    }

    public bool DoesContainAtlas(string name) => atlases.Any(atlas => atlas.name == name);

    public void UnloadAtlas(string atlasPath) => atlases.RemoveAll(atlas => atlas.name == atlasPath);

    public FAtlasElement GetElementWithName(string elementName) =>
        atlases.SelectMany(atlas => atlas.elements).FirstOrDefault(element => element.name == elementName)
            ?? throw new Exception("Couldn't find element named '" + elementName + "'");
}

public class FAtlas
{
    public string name;
    public readonly List<FAtlasElement> elements = new List<FAtlasElement>();
}

public class FAtlasElement
{
    public readonly string name;

    public FAtlasElement(string name)
    {
        this.name = name;
    }

    public override string ToString() => name;
}

public class FSprite
{
    public FAtlasElement element;
    public Color color = Color.white;

    // The game's own art is not here, so a sprite made by name holds an element of that name.
    public FSprite(string elementName)
    {
        element = new FAtlasElement(elementName);
    }
}

public class TriangleMesh : FSprite
{
    public Color[] verticeColors;

    public TriangleMesh(string elementName, int vertices) : base(elementName)
    {
        verticeColors = new Color[vertices];
    }
}
