using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using UnityEngine;
using Xunit;

// The options are static, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpiritSpearMod.Tests
{
    // Runs the mod as the game does: one plug-in, enabled once, in one room with one camera.
    public class SpiritSpearTests
    {
        /// <summary>
        /// Must equal the id in the mod folder's modinfo.json: it names the saved-options file and
        /// is the key the options page is registered under.
        /// </summary>
        private const string ModId = "spirit_cat.spears.spirit_spears";
        /// <summary>
        /// Colour atlases in option order: a choice of n picks Atlases[n], so 1 gives red; the mod
        /// also loads a name + "sm" variant of each, which the needle uses.
        /// </summary>
        private static readonly string[] Atlases = { "spiritspear", "red", "orange", "yellow", "green", "blue", "purple", "pink" };
        private static readonly SpiritSpearPlugin Plugin = new SpiritSpearPlugin();
        private static readonly RainWorld Game = new RainWorld();
        private static readonly Room Room = new Room();
        /// <summary>
        /// Its view spans x 0..1366 and y 0..768 from the origin, so Thrown's (500, 300) is in
        /// view.
        /// </summary>
        private static readonly RoomCamera Camera = new RoomCamera(Room, new Vector2(0f, 0f));

        private static readonly Color RedTint = new Color(1f, 190f / 255f, 190f / 255f);
        private static readonly Color OrangeTint = new Color(1f, 226f / 255f, 196f / 255f);
        private static readonly Color YellowTint = new Color(1f, 1f, 213f / 255f);
        private static readonly Color GreenTint = new Color(214f / 255f, 1f, 212f / 255f);
        private static readonly Color BlueTint = new Color(194f / 255f, 215f / 255f, 1f);

        static SpiritSpearTests()
        {
            ModManager.InstallMod(ModFolder());
            MachineConnector.configFolder = Directory.CreateTempSubdirectory().FullName;
            ModManager.MSC = true;
            // Enabled only here, once; the first test expects exactly one hook per event.
            Plugin.OnEnable();
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the mod folder is
        /// found beside tests wherever the tests run from.
        /// </summary>
        private static string ModFolder([CallerFilePath] string file = "") => Path.Combine(Path.GetDirectoryName(file), "..", "mod");

        // Saves the options as a player would, then starts the mods.
        private static void ModsInit(string saved = "")
        {
            // Overwrites the file each time, so options saved by an earlier test do not carry
            // over; with no text no option is loaded and the tests expect the defaults.
            File.WriteAllText(Path.Combine(MachineConnector.configFolder, ModId + ".txt"), saved);
            // Registers the options page again, loading the file above through MachineConnector,
            // so the colour choices come from this call.
            Game.OnModsInit();
        }

        private static OptionInterface OptionsPage() => MachineConnector.GetRegisteredOI(ModId);

        private static RoomCamera.SpriteLeaser Sprites(Weapon weapon)
        {
            RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser();
            weapon.InitiateSprites(sLeaser, Camera);
            return sLeaser;
        }

        private static RoomCamera.SpriteLeaser Drawn(Weapon weapon)
        {
            RoomCamera.SpriteLeaser sLeaser = Sprites(weapon);
            weapon.DrawSprites(sLeaser, Camera, 0f, Camera.pos);
            return sLeaser;
        }

        /// <summary>
        /// Puts the weapon in the shared room, thrown, at (500, 300) inside the camera's view: the
        /// conditions that the smoke tests vary one at a time.
        /// </summary>
        private static T Thrown<T>(T weapon) where T : Weapon
        {
            weapon.room = Room;
            weapon.mode = Weapon.Mode.Thrown;
            weapon.firstChunk.pos = new Vector2(500f, 300f);
            return weapon;
        }

        // The colours of the puffs that one update leaves in the room.
        private static Color[] Smoke(Weapon weapon)
        {
            Room.puffs.Clear();
            weapon.Update(false);
            return Room.puffs.Select(puff => puff.color).ToArray();
        }

        [Fact]
        public void PluginStartHooksTheGamesMethods()
        {
            // Seven hook classes; FlattenHierarchy takes in the events inherited from WeaponHooks
            // and DrawHooks, whose backing fields are then read from the declaring generic class.
            Type[] hooked = { typeof(On.RainWorld), typeof(On.Spear), typeof(On.Rock), typeof(On.ExplosiveSpear), typeof(On.MoreSlugcats.ElectricSpear), typeof(On.ScavengerBomb), typeof(On.ExplosiveSpear.SpearFragment) };
            List<Delegate> hooks = hooked.SelectMany(type => type.GetEvents(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                .Select(hook => (Delegate)hook.DeclaringType.GetField(hook.Name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).ToList();

            // 2 on RainWorld, 3 each on the spear, rock, explosive and electric classes, and 1
            // each on ScavengerBomb and SpearFragment: 2 + 12 + 2 = 16.
            Assert.Equal(16, hooks.Count);
            // Every event holds exactly one delegate and its target is the one plug-in, so each
            // hook was added once and by that instance.
            Assert.All(hooks, hook => Assert.Same(Plugin, Assert.Single(hook.GetInvocationList()).Target));
        }

        [Fact]
        public void ModInitLoadsTheAtlasesAndRegistersTheOptionsWithTheirSavedValues()
        {
            // Unloaded first, so the atlas list holds only what this start loads.
            Game.UnloadResources();
            ModsInit("cfgcolorBugChoose=4");

            // Eight atlases and their sm variants under atlases/, such as atlases/red and
            // atlases/redsm: 16 names, compared without regard to order.
            Assert.Equal(Atlases.Concat(Atlases.Select(name => name + "sm")).Select(name => "atlases/" + name).OrderBy(name => name), Futile.atlasManager.atlases.Select(atlas => atlas.name).OrderBy(name => name));
            Assert.Equal("4", MachineConnector.GetRegisteredOI(ModManager.InstalledMods[0].id).config.configurables["cfgcolorBugChoose"].ToString());
        }

        [Fact]
        public void ResourceUnloadUnloadsTheAtlases()
        {
            ModsInit();
            Game.UnloadResources();

            Assert.Empty(Futile.atlasManager.atlases);
        }

        [Fact]
        public void OptionsPageHasOneTabWithTheSlidersAndCheckboxesBoundToTheOptions()
        {
            // The needle's 6 and the bomb switch's false come from the saved file; a bool option
            // prints as False, the way bool does.
            ModsInit("cfgcolorSMChoose=6\ncfgchangeBombColor=false");
            OptionInterface page = OptionsPage();
            page.Initialize();

            OpTab tab = Assert.Single(page.Tabs);
            // Sequence equality, so the sliders must appear on the tab in this order, and likewise
            // the checkboxes below.
            Assert.Equal(new[] { "cfgcolorSpearChoose=0", "cfgcolorExplosiveChoose=0", "cfgcolorElectricChoose=0", "cfgcolorBugChoose=0", "cfgcolorSMChoose=6" },
                tab.items.OfType<OpSlider>().Select(slider => slider.cfg.key + "=" + slider.cfg));
            Assert.Equal(new[] { "cfgchangeDynamiteColor=True", "cfgchangeElectricColor=True", "cfgchangeSpearMaster=False", "cfgchangeBombColor=False" },
                tab.items.OfType<OpCheckBox>().Select(checkBox => checkBox.cfg.key + "=" + checkBox.cfg));
            // Each item holds the very configurable that loading filled, so the page shows and
            // sets the saved option itself.
            Assert.All(tab.items.OfType<UIconfig>(), item => Assert.Same(page.config.configurables[item.cfg.key], item.cfg));
        }

        [Fact]
        public void SpearsTakeTheChosenAtlasesAndBugSpearTipsTheBugColour()
        {
            ModsInit("cfgcolorSpearChoose=1\ncfgcolorSMChoose=2\ncfgcolorBugChoose=3");

            Assert.Equal("red", Drawn(new Spear()).sprites[0].element.name);
            Assert.Equal("orangesm", Drawn(new Spear { IsNeedle = true }).sprites[0].element.name);
            RoomCamera.SpriteLeaser bug = Drawn(new Spear { bugSpear = true });
            // A bug spear keeps the game's shaft, and only its tip takes choice 3's yellow tint.
            Assert.Equal("SmallSpear", bug.sprites[0].element.name);
            Assert.Equal(YellowTint, bug.sprites[1].color);
        }

        [Fact]
        public void ThrownSpearInViewLeavesPuffsOfItsColour()
        {
            ModsInit("cfgcolorSpearChoose=5");
            Spear spear = Thrown(new Spear());
            // Sprites are made first, since the mod chooses the colours when they are made.
            Sprites(spear);

            // One update of a thrown spear in view leaves exactly one puff, in choice 5's blue
            // tint.
            Assert.Equal(new[] { BlueTint }, Smoke(spear));
        }

        [Fact]
        public void ExplosiveSpearTakesItsAtlasAndDynamiteColoursAndSoDoItsFragments()
        {
            ModsInit("cfgcolorExplosiveChoose=1");
            ExplosiveSpear spear = Thrown(new ExplosiveSpear());
            RoomCamera.SpriteLeaser sLeaser = Drawn(spear);
            ExplosiveSpear.SpearFragment fragment = new ExplosiveSpear.SpearFragment();
            RoomCamera.SpriteLeaser fragmentSprites = new RoomCamera.SpriteLeaser();
            fragment.InitiateSprites(fragmentSprites, Camera);
            fragment.DrawSprites(fragmentSprites, Camera, 0f, Camera.pos);

            // The red choice's dynamite colour: both dynamite sprites take it while the shaft at
            // index 1 stays white.
            Color dynamite = new Color(155f / 255f, 0f, 0f);
            Assert.Equal("red", sLeaser.sprites[1].element.name);
            Assert.Equal(new[] { dynamite, Color.white, dynamite }, sLeaser.sprites.Select(sprite => sprite.color));
            Assert.Equal(RedTint, spear.explodeColor);
            Assert.Equal(RedTint, fragmentSprites.sprites[0].color);
            Color[] smoke = Smoke(spear);
            Assert.NotEmpty(smoke);
            Assert.All(smoke, color => Assert.Equal(RedTint, color));
        }

        [Fact]
        public void ElectricSpearTakesItsAtlasAndATipOfTheChosenHue()
        {
            ModsInit("cfgcolorElectricChoose=1");
            ElectricSpear spear = Thrown(new ElectricSpear());
            // Read before drawing, since the draw replaces electricColor on the spear itself, as
            // the asserts below check.
            Color gameTip = spear.electricColor;
            RoomCamera.SpriteLeaser sLeaser = Drawn(spear);

            Assert.Equal("red", sLeaser.sprites[0].element.name);
            Color tip = sLeaser.sprites[1].color;
            Assert.NotEqual(gameTip, tip);
            Assert.Equal(spear.electricColor, tip);
            Assert.True(tip.r > tip.g && tip.r > tip.b, "a red hue: " + tip);
            Assert.All(Smoke(spear), color => Assert.Equal(RedTint, color));
        }

        [Fact]
        public void RockTakesTheSpearColoursAndLeavesSmokeWhenThrown()
        {
            ModsInit("cfgcolorSpearChoose=4");
            Rock rock = Thrown(new Rock());
            RoomCamera.SpriteLeaser sLeaser = Drawn(rock);

            Assert.Equal(GreenTint, sLeaser.sprites[0].color);
            // The shine sprite takes a separate, fuller green than the body's tint.
            Assert.Equal(new Color(29f / 255f, 229f / 255f, 18f / 255f), sLeaser.sprites[1].color);
            Assert.Equal(new[] { GreenTint }, Smoke(rock));
        }

        [Fact]
        public void ScavengerBombTakesTheExplosiveColours()
        {
            ModsInit("cfgcolorExplosiveChoose=2");
            // The colours are chosen when a spear's or rock's sprites are made.
            Sprites(new Rock());
            ScavengerBomb bomb = Thrown(new ScavengerBomb());
            RoomCamera.SpriteLeaser sLeaser = Drawn(bomb);

            Color dynamite = new Color(218f / 255f, 86f / 255f, 2f / 255f);
            Assert.Equal(dynamite, bomb.explodeColor);
            // sprites[8] is the trail, spikes.Length + 3 with five spikes; of its three vertices
            // the first takes the orange tint and the other two the dynamite colour.
            Assert.Equal(new[] { OrangeTint, dynamite, dynamite }, ((TriangleMesh)sLeaser.sprites[8]).verticeColors);
            Assert.Equal(sLeaser.sprites[0].color, sLeaser.sprites[1].color);
            // Skip(2).Take(5) are the five spikes; Assert.Single on their distinct colours
            // requires one shared colour, checked as orange by its channel order.
            Color spike = Assert.Single(sLeaser.sprites.Skip(2).Take(5).Select(sprite => sprite.color).Distinct());
            Assert.True(spike.r > spike.g && spike.g > spike.b, "orange: " + spike);
        }

        [Fact]
        public void SavedColourOutsideTheRangeFallsBackToTheFirst()
        {
            // 9 lies past the eight atlases, so the saved value is not taken and choice 0,
            // spiritspear, stays.
            ModsInit("cfgcolorSpearChoose=9");

            Assert.Equal("spiritspear", Drawn(new Spear()).sprites[0].element.name);
        }

        [Fact]
        public void EachSwitchOffLeavesTheGamesColours()
        {
            // The colour choices stay at 1 while all three switches are off, so the atlas swaps
            // still happen but the game's colours are kept.
            ModsInit("cfgcolorExplosiveChoose=1\ncfgcolorElectricChoose=1\ncfgchangeDynamiteColor=false\ncfgchangeBombColor=false\ncfgchangeElectricColor=false");

            ExplosiveSpear explosive = new ExplosiveSpear();
            Color gameDynamite = explosive.redColor, gameExplosion = explosive.explodeColor;
            RoomCamera.SpriteLeaser explosiveSprites = Drawn(explosive);
            Assert.Equal("red", explosiveSprites.sprites[1].element.name);
            Assert.Equal(new[] { gameDynamite, Color.white, gameDynamite }, explosiveSprites.sprites.Select(sprite => sprite.color));
            Assert.Equal(gameExplosion, explosive.explodeColor);

            ElectricSpear electric = new ElectricSpear();
            Color gameTip = electric.electricColor;
            RoomCamera.SpriteLeaser electricSprites = Drawn(electric);
            Assert.Equal("red", electricSprites.sprites[0].element.name);
            Assert.Equal(gameTip, electricSprites.sprites[1].color);

            ScavengerBomb bomb = Thrown(new ScavengerBomb());
            Color gameBomb = bomb.explodeColor;
            RoomCamera.SpriteLeaser bombSprites = Drawn(bomb);
            Assert.Equal(gameBomb, bomb.explodeColor);
            Assert.All(bombSprites.sprites.Take(8), sprite => Assert.Equal(Color.white, sprite.color));
            Assert.All(((TriangleMesh)bombSprites.sprites[8]).verticeColors, color => Assert.Equal(gameBomb, color));
        }

        [Fact]
        public void NeedleLeavesSmokeOnlyWithTheSpearMasterSwitchOn()
        {
            // Made before ModsInit: the options in force when its sprites are made below are the
            // ones that apply.
            Spear needle = Thrown(new Spear { IsNeedle = true });
            ModsInit("cfgcolorSMChoose=3");
            Sprites(needle);
            Assert.Empty(Smoke(needle));

            // The SpearMaster switch turns the needle's smoke on, in choice 3's yellow.
            ModsInit("cfgcolorSMChoose=3\ncfgchangeSpearMaster=true");
            Sprites(needle);
            Assert.Equal(new[] { YellowTint }, Smoke(needle));
        }

        [Fact]
        public void NoSmokeFromBugSpearsNorWithMscOffOutOfViewOrNotThrown()
        {
            ModsInit();
            Spear bug = Thrown(new Spear { bugSpear = true });
            Spear far = Thrown(new Spear());
            far.firstChunk.pos = new Vector2(2000f, 300f);
            Spear held = Thrown(new Spear());
            held.mode = Weapon.Mode.Carried;
            Rock heldRock = Thrown(new Rock());
            heldRock.mode = Weapon.Mode.Carried;
            Spear spear = Thrown(new Spear());
            Sprites(spear);

            Assert.Empty(Smoke(bug));
            Assert.Empty(Smoke(far));
            Assert.Empty(Smoke(held));
            Assert.Empty(Smoke(heldRock));
            // MSC is static and shared, so the finally switches it back even when the assertion
            // fails.
            ModManager.MSC = false;
            try
            {
                Assert.Empty(Smoke(spear));
            }
            finally
            {
                ModManager.MSC = true;
            }
        }

        [Fact]
        public void BlinkingDrawsTheBlinkColourOnSomeFrames()
        {
            ModsInit("cfgcolorSpearChoose=1\ncfgcolorSMChoose=2");

            // Choice 1's blink colour on the red shaft and choice 2's on the orange needle; each
            // set must hold white and exactly one other colour.
            Assert.Equal(new[] { Color.white, new Color(210f / 255f, 14f / 255f, 14f / 255f) }, BlinkColours(new Spear()));
            Assert.Equal(new[] { Color.white, new Color(1f, 129f / 255f, 0f) }, BlinkColours(new Spear { IsNeedle = true }));
        }

        // The shaft's colours over many frames of a blink, white first.
        private static IEnumerable<Color> BlinkColours(Spear spear)
        {
            RoomCamera.SpriteLeaser sLeaser = Drawn(spear);
            Assert.Equal(Color.white, sLeaser.sprites[0].color);
            // Only DrawSprites runs below, never Update, so blink stays at 100 for the whole loop.
            spear.blink = 100;
            HashSet<Color> colours = new HashSet<Color> { Color.white };
            for (int i = 0; i < 100; i++)
            {
                spear.DrawSprites(sLeaser, Camera, 0f, Camera.pos);
                colours.Add(sLeaser.sprites[0].color);
            }
            return colours;
        }

        [Fact]
        public void MissingAtlasMakesModInitLogTheErrorAndRethrow()
        {
            Game.UnloadResources();
            // A copy is kept so the finally can put the mods back; with none installed, LoadAtlas
            // finds no folder and throws FileNotFoundException.
            List<ModManager.Mod> installed = ModManager.InstalledMods.ToList();
            ModManager.InstalledMods.Clear();
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // The plug-in's logger writes with Console.WriteLine, so swapping Console.Out captures
            // its output.
            Console.SetOut(log);
            try
            {
                Assert.Throws<FileNotFoundException>(() => ModsInit());
            }
            finally
            {
                Console.SetOut(console);
                ModManager.InstalledMods.AddRange(installed);
            }
            // The log line carries the plug-in's name from its BepInPlugin attribute, followed by
            // the exception.
            Assert.Contains("[Error  :SpiritSpearMod] System.IO.FileNotFoundException", log.ToString());
            Assert.Contains("atlases/spiritspear.txt", log.ToString());
        }
    }
}
