/*
 * Hooks Rain World's spear, rock, explosive spear, electric spear and scavenger bomb code. It
 * swaps spear sprites for coloured spirit atlases, recolours them and adds a smoke trail while
 * they fly. OnEnable attaches the hooks, and OnModsInit loads the eight atlases plus their "sm"
 * variants and registers SpiritSpearOptions. Each InitiateSprites hook calls chooseColor, which
 * copies the current option indices into this instance's name and colour fields, and the
 * DrawSprites and Update hooks then read those fields. Every hook calls orig first and only then
 * overwrites sprites or colours, so its values replace the game's for that call.
 */
using System;
using UnityEngine;
using RWCustom;
using BepInEx;
using MoreSlugcats;

namespace SpiritSpearMod
{
    /// <summary>
    /// The GUID here is the same string passed to MachineConnector.SetRegisteredOI, so the options
    /// interface is registered under this plugin's id.
    /// </summary>
    [BepInPlugin("spirit_cat.spears.spirit_spears", "SpiritSpearMod", "1.0.4")]
    public class SpiritSpearPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// The option value indexes this array, so 0 to 7 maps to these eight names. Each name is
        /// used both as an atlas path under "atlases/" and as a sprite element name, and appending
        /// "sm" gives the needle variant. That is why 16 atlases are loaded.
        /// </summary>
        static string[] atlasArray = { "spiritspear", "red", "orange", "yellow", "green", "blue", "purple", "pink" };

        // 根据序号选择颜色
        private String spearName = atlasArray[0];
        /// <summary>
        /// All names and colours start at index 0 and keep that value until the first chooseColor
        /// call.
        /// </summary>
        private String spearNameExplosive = atlasArray[0];
        private String spearNameElectric = atlasArray[0];
        private String spearNameBug = atlasArray[0];
        private String spearNameSM = atlasArray[0] + "sm";
        /// <summary>
        /// Pale body tints in the same order as atlasArray. They are used for rocks, smoke trails,
        /// the bug spear's second sprite, explosive fragments and the bomb blends.
        /// </summary>
        private static Color[] spearColorArray = { new Color(219f / 255f, 241f / 255f, 250f / 255f), new Color(1f, 190f / 255f, 190f / 255f), new Color(1f, 226f / 255f, 196f / 255f), new Color(1f, 1f, 213f / 255f), new Color(214f / 255f, 1f, 212f / 255f), new Color(194f / 255f, 215f / 255f, 1f), new Color(221f / 255f, 214f / 255f, 1f), new Color(254f / 255f, 214f / 255f, 1f) };
        private Color spearColor = spearColorArray[0];

        /// <summary>
        /// Saturated colours, in the same order, that the draw hooks flash on roughly half the
        /// frames while a weapon blinks.
        /// </summary>
        private static Color[] spearBlinkColorArray = { new Color(0f / 255f, 0.686f, 1f), new Color(210f / 255f, 14f / 255f, 14f / 255f), new Color(1f, 129f / 255f, 0), new Color(1f, 245f / 255f, 0), new Color(29f / 255f, 229f / 255f, 18f / 255f), new Color(8f / 255f, 26f / 255f, 218f / 255f), new Color(112f / 255f, 80f / 255f, 1f), new Color(252f / 255f, 80f / 255f, 1f) };
        private Color spearBlinkColor = spearBlinkColorArray[0];

        private Color spearColorExplosive = spearColorArray[0];
        private Color spearBlinkColorExplosive = spearBlinkColorArray[0];

        private Color spearColorElectric = spearColorArray[0];
        private Color spearBlinkColorElectric = spearBlinkColorArray[0];

        private Color spearColorBug = spearColorArray[0];
        private Color spearBlinkColorBug = spearBlinkColorArray[0];

        private Color spearColorSM = spearColorArray[0];
        private Color spearBlinkColorSM = spearBlinkColorArray[0];

        // 炸矛
        private static Color[] dynamiteColorArray = { new Color(0, 118f / 255f, 188f / 255f), new Color(155f / 255f, 0, 0), new Color(218f / 255f, 86f / 255f, 2f / 255f), new Color(1f, 223f / 255f, 31f / 255f), new Color(0, 160f / 255f, 0), new Color(0, 0, 133f / 255f), new Color(75f / 255f, 3f / 255f, 200f / 255f), new Color(220f / 255f, 13f / 255f, 223f / 255f) };
        /// <summary>
        /// The dynamite colour follows the explosive spear's slider rather than having an option of
        /// its own.
        /// </summary>
        private Color dynamiteColor = dynamiteColorArray[0];

        // 电矛 使用代码随机生成
        private static Color[] electricColorArray = { RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.55f, 0.7f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 蓝
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0f, 0.01f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 红
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.02f, 0.1f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 橙
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.1f, 0.15f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 玫红
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.2f, 0.4f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 绿
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.5f, 0.65f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 青
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.7f, 0.8f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)), // 紫
                                                      RWCustom.Custom.HSL2RGB(UnityEngine.Random.Range(0.8f, 0.95f), UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(0.3f, 0.6f)) // 粉
                                                        };
        /// <summary>
        /// The array is filled by a static initializer, so each hue, saturation and lightness is
        /// rolled once when the class is first used. Every electric spear with the same choice then
        /// shares that colour until the game restarts. For example, index 0 draws its hue from 0.55
        /// to 0.7 and its lightness from 0.3 to 0.6.
        /// </summary>
        private Color electricColor = electricColorArray[0]; //电矛的矛尖颜色

        // 选择颜色(根据选项值)
        private void chooseColor()
        {
            // 根据序号选择颜色
            spearName = atlasArray[SpiritSpearOptions.colorSpearChoose.Value];
            // The same option value indexes every array. For example, colorExplosiveChoose = 2
            // gives the "orange" atlas, spearColorArray[2], spearBlinkColorArray[2] and
            // dynamiteColorArray[2].
            spearNameExplosive = atlasArray[SpiritSpearOptions.colorExplosiveChoose.Value];
            spearNameElectric = atlasArray[SpiritSpearOptions.colorElectricChoose.Value];
            spearNameBug = atlasArray[SpiritSpearOptions.colorBugChoose.Value];
            // The needle name gets the suffix, so a value of 4 yields "greensm".
            spearNameSM = atlasArray[SpiritSpearOptions.colorSMChoose.Value] + "sm";

            spearColor = spearColorArray[SpiritSpearOptions.colorSpearChoose.Value];
            spearColorExplosive = spearColorArray[SpiritSpearOptions.colorExplosiveChoose.Value];
            spearColorElectric = spearColorArray[SpiritSpearOptions.colorElectricChoose.Value];
            spearColorBug = spearColorArray[SpiritSpearOptions.colorBugChoose.Value];
            spearColorSM = spearColorArray[SpiritSpearOptions.colorSMChoose.Value];

            spearBlinkColor = spearBlinkColorArray[SpiritSpearOptions.colorSpearChoose.Value];
            spearBlinkColorExplosive = spearBlinkColorArray[SpiritSpearOptions.colorExplosiveChoose.Value];
            spearBlinkColorElectric = spearBlinkColorArray[SpiritSpearOptions.colorElectricChoose.Value];
            spearBlinkColorBug = spearBlinkColorArray[SpiritSpearOptions.colorBugChoose.Value];
            spearBlinkColorSM = spearBlinkColorArray[SpiritSpearOptions.colorSMChoose.Value];

            dynamiteColor = dynamiteColorArray[SpiritSpearOptions.colorExplosiveChoose.Value];
            electricColor = electricColorArray[SpiritSpearOptions.colorElectricChoose.Value];
        }

        // 矛飞行时的烟雾尾迹
        private void spearWake(Spear self, bool eu)
        {
            // This is called from each spear Update hook, so it runs every tick for each hooked
            // spear, but only thrown ones leave a trail.
            if (self.mode == Weapon.Mode.Thrown)
            {
                // The trail is added only when More Slugcats is enabled.
                if (ModManager.MSC)
                {
                    Smoke.SporesSmoke sporesSmoke = null;
                    // A needle follows the switch, any other spear gets smoke unless it is a bug
                    // spear. That means needles only get smoke when the switch is on, and bug
                    // spears never get smoke.
                    if (self.IsNeedle ? SpiritSpearOptions.changeSpearMaster.Value : !self.bugSpear) // if spearmaster's spear and wanna change then change it; if spear is not a bug spear, then change.
                    {
                        // A new smoke object is built on each call that passes the test above.
                        sporesSmoke = new Smoke.SporesSmoke(self.room);
                    }
                    if (sporesSmoke != null)
                    {
                        sporesSmoke.Update(eu);
                        // Smoke is emitted only when the spear's first chunk lies within 300 units
                        // of a camera's view.
                        if (self.room.ViewedByAnyCamera(self.firstChunk.pos, 300f))
                        {
                            // Needles are tested first, so a needle takes the spearmaster colour
                            // even if another test below would also match. Bug spears never get
                            // here, because no smoke was created for them.
                            if (self.IsNeedle) // if spearmaster's, like cyan
                            {
                                sporesSmoke.EmitSmoke(self.firstChunk.pos, RWCustom.Custom.RNV(), spearColorSM);
                            }
                            else if (self is ExplosiveSpear) // else if explosive spear, explosive color
                            {
                                sporesSmoke.EmitSmoke(self.firstChunk.pos, RWCustom.Custom.RNV(), spearColorExplosive);
                            }
                            else if (self is ElectricSpear) // else if electric spear, electric color
                            {
                                sporesSmoke.EmitSmoke(self.firstChunk.pos, RWCustom.Custom.RNV(), spearColorElectric);
                            }
                            else
                            {
                                sporesSmoke.EmitSmoke(self.firstChunk.pos, RWCustom.Custom.RNV(), spearColor);
                            }
                        }
                        if (sporesSmoke.Dead)
                        {
                            sporesSmoke = null;
                        }

                    }
                }
            }
        }

        // 让模组插件生效
        public void OnEnable()
        {
            // 挂载钩子
            On.RainWorld.OnModsInit += RainWorld_OnModsInit;
            // This is the counterpart of OnModsInit and releases the atlases it loaded.
            On.RainWorld.UnloadResources += RainWorld_UnloadResources;

            On.MoreSlugcats.ElectricSpear.InitiateSprites += ElectricSpear_InitiateSprites;
            On.MoreSlugcats.ElectricSpear.DrawSprites += ElectricSpear_DrawSprites;
            On.MoreSlugcats.ElectricSpear.Update += ElectricSpear_Update;

            On.Rock.InitiateSprites += Rock_InitiateSprites;
            On.Rock.DrawSprites += Rock_DrawSprites;
            On.Rock.Update += Rock_Update;

            On.ScavengerBomb.DrawSprites += ScavengerBomb_DrawSprites;

            On.ExplosiveSpear.InitiateSprites += ExplosiveSpear_InitiateSprites;
            On.ExplosiveSpear.DrawSprites += ExplosiveSpear_DrawSprites;
            On.ExplosiveSpear.Update += ExplosiveSpear_Update;
            On.ExplosiveSpear.SpearFragment.DrawSprites += SpearFragment_DrawSprites;

            On.Spear.InitiateSprites += Spear_InitiateSprites;
            On.Spear.DrawSprites += Spear_DrawSprites;
            On.Spear.Update += Spear_Update;
        }



        /// <summary>
        /// orig runs first so the game's own mod initialization finishes before the atlases load
        /// and the options are registered.
        /// </summary>
        private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self) // hook
        {
            orig.Invoke(self);
            try
            {
                // 加载图集
                for (int i = 0; i < atlasArray.Length; i++)
                {
                    // The DoesContainAtlas guard skips atlases already loaded, so running this
                    // again does not load one twice.
                    if (!Futile.atlasManager.DoesContainAtlas("atlases/" + atlasArray[i]))
                    {
                        Futile.atlasManager.LoadAtlas("atlases/" + atlasArray[i]);
                    }
                }
                // The second pass loads the needle variants, named by the same eight names plus
                // "sm".
                for (int i = 0; i < atlasArray.Length; i++)
                {
                    if (!Futile.atlasManager.DoesContainAtlas("atlases/" + atlasArray[i] + "sm"))
                    {
                        Futile.atlasManager.LoadAtlas("atlases/" + atlasArray[i] + "sm");
                    }
                }

                // 可选设置
                MachineConnector.SetRegisteredOI("spirit_cat.spears.spirit_spears", new SpiritSpearOptions());
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so a failed load still propagates to the
                // caller.
                Logger.LogError(ex);
                throw;
            }
        }
        /// <summary>
        /// This mirrors the loading loops and unloads only the atlases that are currently present.
        /// </summary>
        private void RainWorld_UnloadResources(On.RainWorld.orig_UnloadResources orig, RainWorld self) // hook
        {
            orig.Invoke(self);
            try
            {
                // 卸载图集
                for (int i = 0; i < atlasArray.Length; i++)
                {
                    if (Futile.atlasManager.DoesContainAtlas("atlases/" + atlasArray[i]))
                    {
                        Futile.atlasManager.UnloadAtlas("atlases/" + atlasArray[i]);
                    }
                }
                for (int i = 0; i < atlasArray.Length; i++)
                {
                    if (Futile.atlasManager.DoesContainAtlas("atlases/" + atlasArray[i] + "sm"))
                    {
                        Futile.atlasManager.UnloadAtlas("atlases/" + atlasArray[i] + "sm");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw;
            }
        }

        private void Spear_InitiateSprites(On.Spear.orig_InitiateSprites orig, Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
            // Option values are re-read each time a spear's sprites are created, so slider changes
            // reach spears whose sprites are built afterward.
            chooseColor();
            if (self.IsNeedle)
            {
                // Needles get the "sm" element, a bug spear keeps its own element and only has
                // sprite 1 tinted, and any other spear has sprite 0 swapped.
                sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName(spearNameSM);
            }
            else if (self.bugSpear)
            {
                sLeaser.sprites[1].color = spearColorBug;
            }
            else
            {
                sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName(spearName);
            }
        }
        private void Spear_DrawSprites(On.Spear.orig_DrawSprites orig, Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            // orig sets the sprite colours each frame, so this hook restores the base colours
            // right after it.
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            if (self.bugSpear)
            {
                sLeaser.sprites[1].color = spearColorBug;
                // A blinking bug spear copies sprite 0's colour onto sprite 1 on about half the
                // frames, which gives a flicker.
                if (self.blink > 0 && UnityEngine.Random.value < 0.5f)
                {
                    sLeaser.sprites[1].color = sLeaser.sprites[0].color;
                }
            }
            else
            {
                // Plain spears and needles draw white so the coloured atlas shows unchanged,
                // except on blink frames.
                sLeaser.sprites[0].color = Color.white;
                if (self.blink > 0 && UnityEngine.Random.value < 0.5f)
                {
                    if (self.IsNeedle)
                    {
                        sLeaser.sprites[0].color = spearBlinkColorSM;
                    }
                    else
                    {
                        sLeaser.sprites[0].color = spearBlinkColor;
                    }
                }
            }
            // The needle element is set again on every draw after orig, not only when the sprites
            // are created.
            if (self.IsNeedle)
            {
                sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName(spearNameSM);
            }
        }
        private void Spear_Update(On.Spear.orig_Update orig, Spear self, bool eu)
        {
            orig.Invoke(self, eu);

            // The trail runs after orig so it uses the position from this tick's update.
            spearWake(self, eu);

        }

        //rock
        private void Rock_InitiateSprites(On.Rock.orig_InitiateSprites orig, Rock self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
            // Refreshes the shared fields so that Rock_DrawSprites uses the current choice.
            chooseColor();
        }
        private void Rock_DrawSprites(On.Rock.orig_DrawSprites orig, Rock self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            // Rocks take the plain spear's tint and blink colour, and sprite 1 always shows the
            // blink colour.
            sLeaser.sprites[0].color = spearColor;
            sLeaser.sprites[1].color = spearBlinkColor;
            if (self.blink > 0 && UnityEngine.Random.value < 0.5f)
            {

                sLeaser.sprites[0].color = spearBlinkColor;
            }
        }

        private void Rock_Update(On.Rock.orig_Update orig, Rock self, bool eu)
        {
            orig.Invoke(self, eu);

            // A smoke object is created on every update, before the thrown test.
            Smoke.SporesSmoke sporesSmoke = new Smoke.SporesSmoke(self.room);

            // Unlike spearWake, this trail has no More Slugcats check and no exclusions, so every
            // thrown rock emits it.
            if (self.mode.Equals(Weapon.Mode.Thrown))
            {
                if (sporesSmoke != null)
                {
                    sporesSmoke.Update(eu);
                    if (self.room.ViewedByAnyCamera(self.firstChunk.pos, 300f))
                    {
                        sporesSmoke.EmitSmoke(self.firstChunk.pos, RWCustom.Custom.RNV(), spearColor);
                    }
                    if (sporesSmoke.Dead)
                    {
                        sporesSmoke = null;
                    }
                }
            }
        }


        private void ElectricSpear_InitiateSprites(On.MoreSlugcats.ElectricSpear.orig_InitiateSprites orig, ElectricSpear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
            chooseColor();
            // The tip colour is written onto the spear only when the switch is on. The sprite
            // element below is swapped either way.
            if (SpiritSpearOptions.changeElectricColor.Value)
            {
                self.electricColor = electricColor;
            }
            sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName(spearNameElectric);
        }
        private void ElectricSpear_DrawSprites(On.MoreSlugcats.ElectricSpear.orig_DrawSprites orig, ElectricSpear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            // A white base lets the coloured atlas show, and a blink replaces it with the electric
            // blink colour on about half the frames.
            sLeaser.sprites[0].color = Color.white;
            if (self.blink > 0 && UnityEngine.Random.value < 0.5f)
            {
                sLeaser.sprites[0].color = spearBlinkColorElectric;
            }
        }
        private void ElectricSpear_Update(On.MoreSlugcats.ElectricSpear.orig_Update orig, ElectricSpear self, bool eu)
        {
            orig.Invoke(self, eu);
            spearWake(self, eu);
        }

        // explosive spear
        private void ExplosiveSpear_InitiateSprites(On.ExplosiveSpear.orig_InitiateSprites orig, ExplosiveSpear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
        {
            orig.Invoke(self, sLeaser, rCam);
            chooseColor();

            // For the explosive spear the spear body is sprite 1, not sprite 0 as for a plain
            // spear.
            sLeaser.sprites[1].element = Futile.atlasManager.GetElementWithName(spearNameExplosive);

            // When the switch is on, the explosion and the dynamite colour both take the chosen
            // palette entry.
            if (SpiritSpearOptions.changeDynamiteColor.Value)
            {
                self.explodeColor = spearColorExplosive;
                self.redColor = dynamiteColor;
            }
        }
        private void ExplosiveSpear_DrawSprites(On.ExplosiveSpear.orig_DrawSprites orig, ExplosiveSpear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) // 炸矛绘制精灵hook
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            // 绘制
            sLeaser.sprites[1].color = Color.white;

            // Sprites 0 and 2 are recoloured as the dynamite only while the switch is on.
            // Otherwise they keep whatever orig set.
            if (SpiritSpearOptions.changeDynamiteColor.Value)
            {
                sLeaser.sprites[0].color = dynamiteColor;
                sLeaser.sprites[2].color = dynamiteColor;
            }

            if (self.blink > 0 && UnityEngine.Random.value < 0.5f)
            {
                sLeaser.sprites[1].color = spearBlinkColorExplosive;
            }
        }
        private void ExplosiveSpear_Update(On.ExplosiveSpear.orig_Update orig, ExplosiveSpear self, bool eu)
        {
            orig.Invoke(self, eu);
            spearWake(self, eu);
        }

        private void SpearFragment_DrawSprites(On.ExplosiveSpear.SpearFragment.orig_DrawSprites orig, ExplosiveSpear.SpearFragment self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {

            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            // Fragments left after an explosion take the explosive spear's tint.
            sLeaser.sprites[0].color = spearColorExplosive;
        }

        private void ScavengerBomb_DrawSprites(On.ScavengerBomb.orig_DrawSprites orig, ScavengerBomb self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
        {
            orig.Invoke(self, sLeaser, rCam, timeStacker, camPos);
            // When the switch is off, orig's colours are left untouched.
            if (SpiritSpearOptions.changeBombColor.Value)
            {
                self.explodeColor = dynamiteColor;
                // Pow(r, 0.2) stays near 1; for r = 0.5 it is about 0.87. The factor is then about
                // 0.67, so spikes lean toward the explosive tint.
                Color color = Color.Lerp(Color.white, spearColorExplosive, 0.5f + 0.2f * Mathf.Pow(UnityEngine.Random.value, 0.2f));
                // The exponent 30 makes dynamite rare while unignited (0.9^30 ≈ 0.04). When
                // ignited the exponent is 3 (0.9^3 ≈ 0.73), so the colour flickers strongly.
                color = Color.Lerp(color, dynamiteColor, Mathf.Pow(UnityEngine.Random.value, self.ignited ? 3f : 30f));
                for (int i = 0; i < self.spikes.Length; i++)
                {
                    // Spike sprites start at index 2, and sprites 0 and 1 are the body.
                    sLeaser.sprites[2 + i].color = color;
                }
                color = Color.Lerp(color, dynamiteColor, Mathf.Pow(UnityEngine.Random.value, self.ignited ? 3f : 30f));
                // The sprite just after the spikes takes a second blend. With 4 spikes, the spikes
                // are 2 to 5 and this is sprite 6.
                sLeaser.sprites[self.spikes.Length + 2].color = color;
                // The body mixes dynamite with the explosive blink colour and then drifts toward
                // white with the same ignition-dependent chance.
                Color bodyColor = Color.Lerp(dynamiteColor, spearBlinkColorExplosive, 0.5f + 0.2f * Mathf.Pow(UnityEngine.Random.value, 0.2f));
                bodyColor = Color.Lerp(bodyColor, Color.white, Mathf.Pow(UnityEngine.Random.value, self.ignited ? 3f : 30f));
                for (int j = 0; j < 2; j++)
                {
                    sLeaser.sprites[j].color = bodyColor;
                }
                // While thrown, the sprite after that one is treated as a three-vertex mesh and
                // graded from the explosive tint to the dynamite colour. Its third vertex uses
                // explodeColor, which was just set to the dynamite colour.
                if (self.mode == Weapon.Mode.Thrown)
                {
                    (sLeaser.sprites[self.spikes.Length + 3] as TriangleMesh).verticeColors[0] = spearColorExplosive;
                    (sLeaser.sprites[self.spikes.Length + 3] as TriangleMesh).verticeColors[1] = dynamiteColor;
                    (sLeaser.sprites[self.spikes.Length + 3] as TriangleMesh).verticeColors[2] = self.explodeColor;
                }
            }
        }
    }
}
