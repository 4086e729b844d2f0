/*
 * Gives every slugcat except pups and Artificer the explosive jump and parry moves, by running
 * after the game's own per-frame class-mechanics routine. OnEnable hooks mod initialization, which
 * installs that mechanics hook once. Each frame the hook ticks cooldowns, tries a jump, tries a
 * parry only if no jump fired, and then decides whether to clear the pyroJumpped flag. All state
 * lives in fields on the Player. pyroJumpCounter grows with each use, decays over time, and at
 * high values stuns and then kills.
 */
using System.Collections.Generic;
using BepInEx;
using RWCustom;
using UnityEngine;

namespace ArtiJumps;

[BepInPlugin(MOD_ID, MOD_NAME, MOD_VERSION)]

public class Plugin : BaseUnityPlugin
{
    public const string MOD_ID = "ArtiJumpsForEveryone";
    public const string MOD_NAME = "ArtiJumpsForEveryone";
    public const string MOD_VERSION = "1.0.0";

    /// <summary>
    /// Guards against OnModsInit running more than once, which would attach the mechanics hook
    /// twice and run this logic twice per frame.
    /// </summary>
    private bool isInitialized;

    private static BepInEx.Logging.ManualLogSource Logger;

    /// <summary>
    /// At or above this counter value, jumps launch higher, stuns begin, and the counter decays on
    /// the shorter GroundCooldownHigh interval.
    /// </summary>
    public const int BaseJumpThreshold = 10;
    public const int AirJumpThreshold = 10;
    public const float GroundCooldownHigh = 40;
    public const float GroundCooldownLow = 60;
    public const float FullCooldown = 150;
    public const float ParryCooldown = 40;
    public const float SmokeSize = 1;
    public const int SmokeCount = 8;
    public const int SparkCount = 10;
    public const float NoiseRadius = 500f * 16f;

    public static void DebugWarning(object ex) => Logger.LogWarning(ex);

    public void OnEnable()
	{
        Logger = base.Logger;

        On.RainWorld.OnModsInit += OnModsInit;

        DebugWarning($"{MOD_NAME}: Starting... {MOD_VERSION}");
    }

    private void OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        // The original runs first so the game's own mod setup completes before this hook is added.
        orig.Invoke(self);
        if (isInitialized) return;
        isInitialized = true;
        On.Player.ClassMechanicsArtificer += Player_ClassMechanicsArtificer;
    }

    private void Player_ClassMechanicsArtificer(On.Player.orig_ClassMechanicsArtificer orig, Player self)
    {
        // The original runs first, so any velocities set below replace what it set this frame.
        orig.Invoke(self);

        if (self.isSlugpup || self.slugcatStats.name == MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer) return;

        UpdateCooldowns(self);

        // Both moves need the pickup button. The jump is checked first, and a parry is considered
        // only when the jump conditions fail.
        if (CanPerformPyroJump(self)) PerformPyroJump(self);
        else if (CanPerformPyroParry(self)) PerformPyroParry(self);

        // Runs every frame, whether or not a move fired.
        ResetJumpFlagIfNecessary(self);
    }

    private void UpdateCooldowns(Player self)
    {
        // The counter only decays while the player is conscious or dead. Example: with counter 10,
        // when the cooldown reaches zero it resets to 40 and the counter drops to 9; the next
        // reset uses 60.
        if (self.pyroJumpCounter > 0 && (self.Consious || self.dead))
        {
            self.pyroJumpCooldown--;
            if (self.pyroJumpCooldown <= 0)
            {
                self.pyroJumpCooldown = self.pyroJumpCounter >= BaseJumpThreshold ? GroundCooldownHigh : GroundCooldownLow;
                self.pyroJumpCounter--;
            }
        }
        // Decrements without a floor, so it goes negative; the parry check only needs it to be
        // zero or below.
        self.pyroParryCooldown--;
    }

    private bool CanPerformPyroJump(Player self)
    {
        // pyroJumpped blocks a repeat until ResetJumpFlagIfNecessary clears it. canJump must be
        // zero or below.
        return self.wantToJump > 0 && self.input[0].pckp && !self.pyroJumpped && self.canJump <= 0 && self.Consious &&
               !IsInRestrictedJumpState(self) && !IsEatingOrMauling(self);
    }

    /// <summary>
    /// The state is restricted in any listed crawl, climb or swim mode or animation, or while
    /// onBack is set. Holding down also restricts it, unless the player is in ZeroG mode or gravity
    /// is 0.1 or less.
    /// </summary>
    private bool IsInRestrictedJumpState(Player self) =>
        !(self.bodyMode != Player.BodyModeIndex.Crawl && self.bodyMode != Player.BodyModeIndex.CorridorClimb &&
        self.bodyMode != Player.BodyModeIndex.ClimbIntoShortCut && self.bodyMode != Player.BodyModeIndex.WallClimb &&
        self.bodyMode != Player.BodyModeIndex.Swimming && self.animation != Player.AnimationIndex.HangFromBeam &&
        self.animation != Player.AnimationIndex.ClimbOnBeam && self.animation != Player.AnimationIndex.AntlerClimb &&
        self.animation != Player.AnimationIndex.VineGrab && self.animation != Player.AnimationIndex.ZeroGPoleGrab &&
        self.onBack == null) || (self.input[0].y < 0 && self.bodyMode != Player.BodyModeIndex.ZeroG && !(self.gravity <= 0.1f));

    private bool IsEatingOrMauling(Player self) => self.eatMeat >= 20 || self.maulTimer >= 15;

    private void PerformPyroJump(Player self)
    {
        // Set before anything else so later frames cannot trigger another jump until the flag is
        // cleared.
        self.pyroJumpped = true;
        self.noGrabCounter = 5;
        Vector2 origin = self.firstChunk.pos;

        CreatePyroEffects(self, origin);

        if (IsZeroG(self))
        {
            ApplyZeroGJumpVelocity(self);
        }

        else
        {
            ApplyGroundJumpVelocity(self);
            }

        // The counter has already been raised by the velocity method. Example: counter 12 stuns
        // for 60 × (12 − 9) = 180 ticks; reaching 15 calls PyroDeath.
        if (self.pyroJumpCounter >= BaseJumpThreshold) self.Stun(60 * (self.pyroJumpCounter - (BaseJumpThreshold - 1)));
        if (self.pyroJumpCounter >= 15) self.PyroDeath();
    }

    private void CreatePyroEffects(Player self, Vector2 origin)
    {
        for (int i = 0; i < SmokeCount; i++) self.room.AddObject(new Explosion.ExplosionSmoke(origin, Custom.RNV() * 5f * Random.value, SmokeSize));
        self.room.AddObject(new Explosion.ExplosionLight(origin, 160f, 1f, 3, Color.white));
        for (int i = 0; i < SparkCount; i++)
        {
            Vector2 dir = Custom.RNV();
            self.room.AddObject(new Spark(origin + (dir * Random.value * 40f), dir * Mathf.Lerp(4f, 30f, Random.value), Color.white, null, 4, 18));
        }
        self.room.PlaySound(SoundID.Fire_Spear_Explode, origin, 0.3f + (Random.value * 0.3f), 0.5f + (Random.value * 2f));
        self.room.InGameNoise(new Noise.InGameNoise(origin, NoiseRadius, self, 1f));
    }

    private bool IsZeroG(Player self) => self.bodyMode == Player.BodyModeIndex.ZeroG || self.room.gravity == 0f || self.gravity == 0f;

    private void ApplyZeroGJumpVelocity(Player self)
    {
        int x = self.input[0].x;
        int y = self.input[0].y;
        // With no directional input, each axis is 0 with probability 0.33, otherwise +1 or −1 with
        // equal odds. The loop repeats until the two axes are not both zero.
        while (x == 0 && y == 0)
        {
            x = Random.value <= 0.33f ? 0 : (Random.value <= 0.5f ? 1 : -1);
            y = Random.value <= 0.33f ? 0 : (Random.value <= 0.5f ? 1 : -1);
        }
        // The first chunk gets slightly more speed than the second along the same direction.
        self.bodyChunks[0].vel = new Vector2(9f * x, 9f * y);
        self.bodyChunks[1].vel = new Vector2(8f * x, 8f * y);
        self.pyroJumpCooldown = FullCooldown;
        self.pyroJumpCounter += 1;
    }

    private void ApplyGroundJumpVelocity(Player self)
    {
        int x = self.input[0].x;
        int y = self.input[0].y;
        if (x != 0)
        {
            // Horizontal input adds lift on top of any upward velocity, ignoring downward
            // velocity.
            self.bodyChunks[0].vel.y = Mathf.Max(self.bodyChunks[0].vel.y, 0f) + 8f;
            self.bodyChunks[1].vel.y = Mathf.Max(self.bodyChunks[1].vel.y, 0f) + 7f;
            self.jumpBoost = 6f;
        }
        // The upward branches overwrite the lift set above. Example: x = 1, y = 1, counter 3 gives
        // vertical 11/10, jumpBoost 8 and horizontal 10/8.
        bool applyUpwardForce = x == 0 || y == 1;
        if (self.pyroJumpCounter >= BaseJumpThreshold && applyUpwardForce)
        {
            self.bodyChunks[0].vel.y = 16f;
            self.bodyChunks[1].vel.y = 15f;
            self.jumpBoost = 10f;
        }
        else if (applyUpwardForce)
        {
            self.bodyChunks[0].vel.y = 11f;
            self.bodyChunks[1].vel.y = 10f;
            self.jumpBoost = 8f;
        }
        // Holding up trades horizontal speed for height. With x = 0 both horizontal velocities
        // become zero.
        float firstChunkSpeed = (y == 1) ? 10f : 15f;
        float secondChunkSpeed = (y == 1) ? 8f : 13f;
        self.bodyChunks[0].vel.x = firstChunkSpeed * x;
        self.bodyChunks[1].vel.x = secondChunkSpeed * x;
        self.animation = Player.AnimationIndex.Flip;
        self.pyroJumpCounter += 1;
        self.pyroJumpCooldown = FullCooldown;
        self.bodyMode = Player.BodyModeIndex.Default;
    }

    private bool CanPerformPyroParry(Player self)
    {
        // Needs down or crawling, plus either canJump above zero or down held, and an elapsed
        // parry cooldown.
        return self.input[0].pckp && !self.submerged && !self.pyroJumpped && !IsEatingOrMauling(self) &&
               (self.input[0].y < 0 || self.bodyMode == Player.BodyModeIndex.Crawl) && (self.canJump > 0 || self.input[0].y < 0) &&
               self.Consious && self.pyroParryCooldown <= 0f;
    }

    private void PerformPyroParry(Player self)
    {
        // Only a parry with canJump at zero or below adds a small hop and sets pyroJumpped, which
        // blocks a jump right after it.
        if (self.canJump <= 0)
        {
            self.pyroJumpped = true;
            self.bodyChunks[0].vel.y = 8f;
            self.bodyChunks[1].vel.y = 6f;
            self.jumpBoost = 6f;
            self.forceSleepCounter = 0;
        }
        // Example: counter 9 becomes 11, which stuns for 60 × 2 = 120 ticks; counter 11 becomes
        // 12.
        self.pyroJumpCounter += self.pyroJumpCounter <= BaseJumpThreshold ? 2 : 1;
        self.pyroParryCooldown = ParryCooldown;
        self.pyroJumpCooldown = FullCooldown;
        Vector2 origin = self.firstChunk.pos;

        CreatePyroEffects(self, origin);
        self.room.AddObject(new ShockWave(origin, 200f, 0.2f, 6, false));
        HandleParryWeapons(self, origin);

        // Overuse stuns and kills as it does after a jump; the counter already includes this parry.
        if (self.pyroJumpCounter >= BaseJumpThreshold) self.Stun(60 * (self.pyroJumpCounter - (BaseJumpThreshold - 1)));
        if (self.pyroJumpCounter >= 15) self.PyroDeath();
    }

    private void HandleParryWeapons(Player self, Vector2 origin)
    {
        var parryWeapons = new List<Weapon>();
        // Gathers every thrown weapon within 300 units of the first chunk before changing any of
        // them.
        foreach (var objectList in self.room.physicalObjects)
            foreach (var physObj in objectList)
                if (physObj is Weapon weapon && weapon.mode == Weapon.Mode.Thrown && Custom.Dist(origin, weapon.firstChunk.pos) < 300f)
                {
                    parryWeapons.Add(weapon);
                }
        // In arena play, one parry is counted per activation however many weapons were caught, and
        // it goes to the first entry in the player list.
        if (parryWeapons.Count > 0 && self.room.game.IsArenaSession)
            self.room.game.GetArenaGameSession.arenaSitting.players[0].parries++;
        foreach (var weapon in parryWeapons)
        {
            weapon.ChangeMode(Weapon.Mode.Free);
            // Each weapon becomes free and is flung directly away from the parry origin at speed
            // 20.
            weapon.firstChunk.vel = Custom.DegToVec(Custom.AimFromOneVectorToAnother(origin, weapon.firstChunk.pos)) * 20f;
            weapon.SetRandomSpin();
        }
    }

    private void ResetJumpFlagIfNecessary(Player self)
    {
        // The flag clears whenever canJump is above zero, the player is unconscious or stunned, or
        // the state is restricted, so landing re-arms the jump. In zero gravity it also clears
        // once jump or pickup is released, allowing repeated jumps without touching a surface.
        if (!(self.canJump <= 0 && self.Consious && !self.Stunned && !IsInRestrictedJumpState(self)) ||
            (IsZeroG(self) && (self.wantToJump == 0 || !self.input[0].pckp)))
        {
            self.pyroJumpped = false;
        }
    }
}
