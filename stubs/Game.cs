// Plain stand-in for the host game: its classes, RWCustom helpers and On hook events, with only
// what Plugin.cs uses and no physics, drawing or sound. The real game replaces it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RWCustom
{
    public static class Custom
    {
        public static Vector2 RNV() => DegToVec(UnityEngine.Random.value * 360f);
        public static float Dist(Vector2 a, Vector2 b) => (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
        // Angles are in degrees, 0 pointing up (+y) and 90 to the right (+x).
        public static float AimFromOneVectorToAnother(Vector2 a, Vector2 b) => (float)(Math.Atan2(b.x - a.x, b.y - a.y) * 180 / Math.PI);
        public static Vector2 DegToVec(float deg) => new((float)Math.Sin(deg * Math.PI / 180), (float)Math.Cos(deg * Math.PI / 180));
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName { public static readonly SlugcatStats.Name Artificer = new(); }
    }
}

namespace On
{
    // Each registered hook runs with the stand-in's own (empty) body as orig.
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;
        internal static void Run(global::RainWorld self) => OnModsInit?.Invoke(_ => { }, self);
    }

    public static class Player
    {
        public delegate void orig_ClassMechanicsArtificer(global::Player self);
        public delegate void hook_ClassMechanicsArtificer(orig_ClassMechanicsArtificer orig, global::Player self);
        public static event hook_ClassMechanicsArtificer ClassMechanicsArtificer;
        internal static void Run(global::Player self) => ClassMechanicsArtificer?.Invoke(_ => { }, self);
    }
}

public class RainWorld
{
    // The game calls this once at start.
    public void OnModsInit() => On.RainWorld.Run(this);
}

public class SlugcatStats
{
    public class Name { }
    public Name name = new();
}

public class BodyChunk { public Vector2 pos, vel; }

public class PhysicalObject
{
    public BodyChunk[] bodyChunks = { new(), new() };
    public BodyChunk firstChunk => bodyChunks[0];
}

public class Player : PhysicalObject
{
    public enum BodyModeIndex { Default, Crawl, CorridorClimb, ClimbIntoShortCut, WallClimb, Swimming, ZeroG }
    public enum AnimationIndex { None, HangFromBeam, ClimbOnBeam, AntlerClimb, VineGrab, ZeroGPoleGrab, Flip }
    public struct InputPackage { public int x, y; public bool pckp; }

    public SlugcatStats slugcatStats = new();
    public InputPackage[] input = new InputPackage[1];
    public BodyModeIndex bodyMode;
    public AnimationIndex animation;
    public Room room;
    public Player onBack;
    public bool isSlugpup, dead, pyroJumpped, submerged;
    public int pyroJumpCounter, wantToJump, canJump, eatMeat, maulTimer, noGrabCounter, forceSleepCounter, stun;
    public float pyroJumpCooldown, pyroParryCooldown, jumpBoost, gravity = 1f;

    public bool Stunned => stun > 0;
    public bool Consious => !Stunned && !dead;
    public void Stun(int st) => stun = st;
    public void PyroDeath() => dead = true;
    // The game calls this for each player on every tick.
    public void ClassMechanicsArtificer() => On.Player.Run(this);
}

public class Weapon : PhysicalObject
{
    public enum Mode { Free, Thrown }
    public Mode mode;
    public void ChangeMode(Mode newMode) => mode = newMode;
    /// <summary>
    /// Does nothing here, while the game's Weapon gives itself a random spin.
    /// </summary>
    public void SetRandomSpin() { }
}

public class Room
{
    public float gravity = 1f;
    public RainWorldGame game = new();
    public List<object> objects = new(); // what AddObject was given
    public List<List<PhysicalObject>> physicalObjects = new() { new() };
    /// <summary>
    /// Only records the object, while the game's Room also updates and draws it.
    /// </summary>
    public void AddObject(object obj) => objects.Add(obj);
    /// <summary>
    /// Plays nothing here, unlike the game's Room.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch) { }
    public void InGameNoise(Noise.InGameNoise noise) { }
}

public class RainWorldGame
{
    public bool IsArenaSession;
    public ArenaGameSession GetArenaGameSession = new();
}

public class ArenaGameSession { public ArenaSitting arenaSitting = new(); }

public class ArenaSitting
{
    public class ArenaPlayer { public int parries; }
    public List<ArenaPlayer> players = new() { new() };
}

public enum SoundID { Fire_Spear_Explode }

public static class Noise
{
    public class InGameNoise { public InGameNoise(Vector2 pos, float strength, Player sourceObject, float interesting) { } }
}

public class Explosion
{
    public class ExplosionSmoke { public ExplosionSmoke(Vector2 pos, Vector2 vel, float size) { } }
    public class ExplosionLight { public ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color color) { } }
}

public class Spark { public Spark(Vector2 pos, Vector2 vel, Color color, object graphics, int standardLifeTime, int exceptionalLifeTime) { } }

public class ShockWave { public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer) { } }
