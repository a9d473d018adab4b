// Does the game's part on the stand-in in stubs/: installs the mod, enables it, starts the mods,
// opens the mod's options page, draws each object that the mod recolours in a room, and unloads.
// Usage: dotnet run --project example -- MOD_FOLDER OPTIONS_FOLDER
using System;
using System.Linq;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using SpiritSpearMod;
using UnityEngine;

ModManager.Mod mod = ModManager.InstallMod(args[0]);
// Must be set before the mods start: registering an options page through MachineConnector reads
// MODID.txt from this folder and loads its key=value lines.
MachineConnector.configFolder = args[1];
ModManager.MSC = true;
// Adds the mod's hooks to the game's methods, as the tests check, so the game calls below run
// through them.
new SpiritSpearPlugin().OnEnable();

RainWorld game = new RainWorld();
game.OnModsInit();
Console.WriteLine("Atlases loaded: " + Atlases());

OptionInterface page = MachineConnector.GetRegisteredOI(mod.id);
// Tabs[0] is read only after this has built the page.
page.Initialize();
foreach (UIconfig item in page.Tabs[0].items.OfType<UIconfig>())
{
    Console.WriteLine($"{item.GetType().Name} {item.cfg.key} = {item.cfg}");
}
Console.WriteLine("Labels: " + page.Tabs[0].items.OfType<OpLabel>().Count());

Room room = new Room();
// The camera's view spans 0..1366 by 0..768, so weapons placed at (600, 400) are in view, which
// the tests show smoke needs.
RoomCamera camera = new RoomCamera(room, new Vector2(0f, 0f));
(string, Weapon)[] weapons =
{
    ("spear", new Spear()), ("SpearMaster needle", new Spear { IsNeedle = true }), ("bug spear", new Spear { bugSpear = true }),
    ("explosive spear", new ExplosiveSpear()), ("electric spear", new ElectricSpear()), ("rock", new Rock()), ("scavenger bomb", new ScavengerBomb()),
};
foreach ((string name, Weapon weapon) in weapons)
{
    weapon.room = room;
    weapon.mode = Weapon.Mode.Thrown;
    weapon.firstChunk.pos = new Vector2(600f, 400f);
    RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser();
    weapon.InitiateSprites(sLeaser, camera);
    // Clears the room's puffs so that Print shows only this weapon's smoke.
    room.puffs.Clear();
    // Each frame updates, where a thrown weapon may leave smoke, then redraws.
    for (int frame = 0; frame < 3; frame++)
    {
        weapon.Update(false);
        weapon.DrawSprites(sLeaser, camera, 0f, camera.pos);
    }
    Print(name, sLeaser);
}
ExplosiveSpear.SpearFragment fragment = new ExplosiveSpear.SpearFragment();
RoomCamera.SpriteLeaser fragmentSprites = new RoomCamera.SpriteLeaser();
fragment.InitiateSprites(fragmentSprites, camera);
room.puffs.Clear();
fragment.DrawSprites(fragmentSprites, camera, 0f, camera.pos);
Print("explosive spear fragment", fragmentSprites);

game.UnloadResources();
Console.WriteLine("Atlases left: " + Atlases());

string Atlases() => Futile.atlasManager.atlases.Count == 0 ? "none" : string.Join(", ", Futile.atlasManager.atlases.Select(atlas => atlas.name));

void Print(string name, RoomCamera.SpriteLeaser sLeaser)
{
    Console.WriteLine(name + ":");
    for (int i = 0; i < sLeaser.sprites.Length; i++)
    {
        FSprite sprite = sLeaser.sprites[i];
        // Only a TriangleMesh, such as the scavenger bomb's trail, has per-vertex colours to show.
        string vertices = sprite is TriangleMesh mesh ? ", vertices " + string.Join(", ", mesh.verticeColors) : "";
        Console.WriteLine($"  sprite {i}: {sprite.element} {sprite.color}{vertices}");
    }
    // Puffs are grouped by colour, so two puffs of one colour print as 2 x RGBA(...).
    Console.WriteLine("  smoke: " + (room.puffs.Count == 0 ? "none" : string.Join(", ", room.puffs.GroupBy(puff => puff.color).Select(puffs => puffs.Count() + " x " + puffs.Key))));
}
