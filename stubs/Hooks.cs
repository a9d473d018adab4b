// Stand-in for MonoMod's hook assembly (the On.* namespace): for each hooked game method, its
// orig_/hook_ delegates and the event that a hook is added to. The game method runs its hooks
// around its original body: the hook added last runs outermost, and each one's orig calls the
// hook added before it, down to the original body.
using System;
using UnityEngine;

namespace On
{
    internal static class HookChain
    {
        internal static TOrig Wrap<THook, TOrig>(THook hooks, TOrig orig, Func<THook, TOrig, TOrig> wrap) where THook : Delegate
        {
            if (hooks != null)
            {
                foreach (THook hook in hooks.GetInvocationList())
                {
                    orig = wrap(hook, orig);
                }
            }
            return orig;
        }
    }

    public abstract class DrawHooks<T>
    {
        public delegate void orig_DrawSprites(T self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, T self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static event hook_DrawSprites DrawSprites;

        internal static orig_DrawSprites HookedDrawSprites(orig_DrawSprites orig) =>
            HookChain.Wrap(DrawSprites, orig, (hook, inner) => (s, l, c, t, p) => hook(inner, s, l, c, t, p));
    }

    public abstract class WeaponHooks<T> : DrawHooks<T>
    {
        public delegate void orig_InitiateSprites(T self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, T self, global::RoomCamera.SpriteLeaser sLeaser, global::RoomCamera rCam);
        public delegate void orig_Update(T self, bool eu);
        public delegate void hook_Update(orig_Update orig, T self, bool eu);
        public static event hook_InitiateSprites InitiateSprites;
        public static event hook_Update Update;

        internal static orig_InitiateSprites HookedInitiateSprites(orig_InitiateSprites orig) =>
            HookChain.Wrap(InitiateSprites, orig, (hook, inner) => (s, l, c) => hook(inner, s, l, c));

        internal static orig_Update HookedUpdate(orig_Update orig) =>
            HookChain.Wrap(Update, orig, (hook, inner) => (s, e) => hook(inner, s, e));
    }

    public abstract class Spear : WeaponHooks<global::Spear> { }

    public abstract class Rock : WeaponHooks<global::Rock> { }

    public abstract class ExplosiveSpear : WeaponHooks<global::ExplosiveSpear>
    {
        public abstract class SpearFragment : DrawHooks<global::ExplosiveSpear.SpearFragment> { }
    }

    public abstract class ScavengerBomb : DrawHooks<global::ScavengerBomb> { }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public delegate void orig_UnloadResources(global::RainWorld self);
        public delegate void hook_UnloadResources(orig_UnloadResources orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        public static event hook_UnloadResources UnloadResources;

        internal static orig_OnModsInit HookedOnModsInit(orig_OnModsInit orig) =>
            HookChain.Wrap(OnModsInit, orig, (hook, inner) => s => hook(inner, s));

        internal static orig_UnloadResources HookedUnloadResources(orig_UnloadResources orig) =>
            HookChain.Wrap(UnloadResources, orig, (hook, inner) => s => hook(inner, s));
    }
}

namespace On.MoreSlugcats
{
    public abstract class ElectricSpear : WeaponHooks<global::MoreSlugcats.ElectricSpear> { }
}
