// Stand-in for the game itself: the mod loader, rooms and cameras, the weapons that the mod
// recolours, their smoke and the colour helpers. Each weapon's original InitiateSprites creates
// the sprites that the mod's hooks index; positions and art are not drawn here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class RainWorld
{
    // The game's own part of these is not here: the hooks run around an empty body.
    public void OnModsInit() => On.RainWorld.HookedOnModsInit(self => { })(this);

    public void UnloadResources() => On.RainWorld.HookedUnloadResources(self => { })(this);
}

public static class ModManager
{
    public static bool MSC;
    public static readonly List<Mod> InstalledMods = new List<Mod>();

    // A mod is known by its folder's modinfo.json.
    public static Mod InstallMod(string folder)
    {
        JObject info = JObject.Parse(File.ReadAllText(Path.Combine(folder, "modinfo.json")));
        Mod mod = new Mod { id = (string)info["id"], path = Path.GetFullPath(folder) };
        InstalledMods.Add(mod);
        return mod;
    }

    public class Mod
    {
        public string id;
        public string path;
    }
}

public class Room
{
    public readonly List<RoomCamera> cameras = new List<RoomCamera>();
    public readonly List<Smoke.Puff> puffs = new List<Smoke.Puff>();

    // Whether the position lies in a camera's view or within margin of it.
    public bool ViewedByAnyCamera(Vector2 pos, float margin) => cameras.Any(camera =>
        pos.x >= camera.pos.x - margin && pos.x <= camera.pos.x + RoomCamera.sSize.x + margin &&
        pos.y >= camera.pos.y - margin && pos.y <= camera.pos.y + RoomCamera.sSize.y + margin);
}

public class RoomCamera
{
    public static readonly Vector2 sSize = new Vector2(1366f, 768f);
    public Vector2 pos;

    // A camera whose view's lower left corner is at pos.
    public RoomCamera(Room room, Vector2 pos)
    {
        this.pos = pos;
        room.cameras.Add(this);
    }

    public class SpriteLeaser
    {
        public FSprite[] sprites;
    }
}

public class BodyChunk
{
    public Vector2 pos;
}

public abstract class Weapon
{
    public enum Mode { Free, Thrown, Carried }

    public Mode mode;
    public Room room;
    public BodyChunk firstChunk = new BodyChunk();
    public int blink;

    public abstract void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);

    public abstract void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);

    // A blink lasts as many frames as it is set to.
    public virtual void Update(bool eu)
    {
        if (blink > 0)
        {
            blink--;
        }
    }
}

public class Spear : Weapon
{
    public bool bugSpear;
    public bool IsNeedle { get; set; }

    // sprites[0] is the shaft and sprites[1] the tip.
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) =>
        On.Spear.HookedInitiateSprites((self, s, c) => s.sprites = new[] { new FSprite(self.IsNeedle ? "SpearNeedle" : "SmallSpear"), new FSprite("SpearTip") })(this, sLeaser, rCam);

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        On.Spear.HookedDrawSprites((self, s, c, t, p) => { })(this, sLeaser, rCam, timeStacker, camPos);

    public override void Update(bool eu) => On.Spear.HookedUpdate((self, e) => base.Update(e))(this, eu);
}

public class ExplosiveSpear : Spear
{
    public Color explodeColor = new Color(1f, 0.4f, 0.3f);
    public Color redColor = new Color(0.9f, 0.1f, 0.1f);

    // sprites[1] is the shaft, with the dynamite at 0 and 2.
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) =>
        On.ExplosiveSpear.HookedInitiateSprites((self, s, c) => s.sprites = new[] { new FSprite("Dynamite"), new FSprite("SmallSpear"), new FSprite("Dynamite") })(this, sLeaser, rCam);

    // The dynamite is drawn in redColor.
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        On.ExplosiveSpear.HookedDrawSprites((self, s, c, t, p) => s.sprites[0].color = s.sprites[2].color = self.redColor)(this, sLeaser, rCam, timeStacker, camPos);

    public override void Update(bool eu) => On.ExplosiveSpear.HookedUpdate((self, e) => base.Update(e))(this, eu);

    // A piece of the spear left by its explosion.
    public class SpearFragment
    {
        public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) => sLeaser.sprites = new[] { new FSprite("SpearFragment") };

        public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
            On.ExplosiveSpear.SpearFragment.HookedDrawSprites((self, s, c, t, p) => { })(this, sLeaser, rCam, timeStacker, camPos);
    }
}

namespace MoreSlugcats
{
    public class ElectricSpear : Spear
    {
        public Color electricColor = new Color(0.4f, 0.7f, 1f);

        // sprites[0] is the shaft and sprites[1] the tip, drawn in electricColor.
        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) =>
            On.MoreSlugcats.ElectricSpear.HookedInitiateSprites((self, s, c) => s.sprites = new[] { new FSprite("SmallSpear"), new FSprite("SpearTip") })(this, sLeaser, rCam);

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
            On.MoreSlugcats.ElectricSpear.HookedDrawSprites((self, s, c, t, p) => s.sprites[1].color = self.electricColor)(this, sLeaser, rCam, timeStacker, camPos);

        public override void Update(bool eu) => On.MoreSlugcats.ElectricSpear.HookedUpdate((self, e) => base.Update(e))(this, eu);
    }
}

public class Rock : Weapon
{
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) =>
        On.Rock.HookedInitiateSprites((self, s, c) => s.sprites = new[] { new FSprite("Pebble"), new FSprite("PebbleShine") })(this, sLeaser, rCam);

    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        On.Rock.HookedDrawSprites((self, s, c, t, p) => { })(this, sLeaser, rCam, timeStacker, camPos);

    public override void Update(bool eu) => On.Rock.HookedUpdate((self, e) => base.Update(e))(this, eu);
}

public class ScavengerBomb : Weapon
{
    public Vector2[] spikes = new Vector2[5];
    public bool ignited;
    public Color explodeColor = new Color(1f, 0.4f, 0.3f);

    // Two body sprites, one per spike, one more, then the trail.
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[spikes.Length + 4];
        sLeaser.sprites[0] = new FSprite("BombBody");
        sLeaser.sprites[1] = new FSprite("BombShine");
        for (int i = 0; i < spikes.Length; i++)
        {
            sLeaser.sprites[2 + i] = new FSprite("BombSpike");
        }
        sLeaser.sprites[spikes.Length + 2] = new FSprite("BombFuse");
        sLeaser.sprites[spikes.Length + 3] = new TriangleMesh("Futile_White", 3);
    }

    // A thrown bomb's trail is drawn in explodeColor.
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) =>
        On.ScavengerBomb.HookedDrawSprites((self, s, c, t, p) =>
        {
            if (self.mode == Mode.Thrown)
            {
                Color[] trail = ((TriangleMesh)s.sprites[self.spikes.Length + 3]).verticeColors;
                for (int i = 0; i < trail.Length; i++)
                {
                    trail[i] = self.explodeColor;
                }
            }
        })(this, sLeaser, rCam, timeStacker, camPos);
}

namespace Smoke
{
    public class Puff
    {
        public Vector2 pos, vel;
        public Color color;
    }

    public class SporesSmoke
    {
        private readonly Room room;
        private readonly List<Puff> puffs = new List<Puff>();

        public SporesSmoke(Room room)
        {
            this.room = room;
        }

        // Smoke that no room holds is gone.
        public bool Dead => room == null;

        // Its puffs drift on by their speed.
        public void Update(bool eu)
        {
            foreach (Puff puff in puffs)
            {
                puff.pos += puff.vel;
            }
        }

        // Puts a puff of that colour at that place into the room.
        public void EmitSmoke(Vector2 pos, Vector2 vel, Color color)
        {
            Puff puff = new Puff { pos = pos, vel = vel, color = color };
            puffs.Add(puff);
            room.puffs.Add(puff);
        }
    }
}

namespace RWCustom
{
    public static class Custom
    {
        // Hue, saturation and lightness, each 0..1, to red, green and blue.
        public static Color HSL2RGB(float h, float s, float l)
        {
            float q = l < 0.5f ? l * (1f + s) : l + s - l * s;
            float p = 2f * l - q;
            return new Color(HueToChannel(p, q, h + 1f / 3f), HueToChannel(p, q, h), HueToChannel(p, q, h - 1f / 3f));
        }

        private static float HueToChannel(float p, float q, float t)
        {
            t = t < 0f ? t + 1f : t > 1f ? t - 1f : t;
            if (t < 1f / 6f)
            {
                return p + (q - p) * 6f * t;
            }
            if (t < 0.5f)
            {
                return q;
            }
            return t < 2f / 3f ? p + (q - p) * (2f / 3f - t) * 6f : p;
        }

        // A random vector of length 1.
        public static Vector2 RNV()
        {
            float angle = UnityEngine.Random.value * 2f * (float)Math.PI;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
    }
}
