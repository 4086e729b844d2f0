using System;
using System.Linq;
using ArtiJumps;
using UnityEngine;
using Xunit;

// Goes in as the game does: the loader enables the plugin once, the game runs mods init, then
// calls ClassMechanicsArtificer for a player in a room once per tick.
public class PluginTests
{
    /// <summary>
    /// Runs once, before the first test. ModsInitHooksTheMechanicsOnce then calls OnModsInit again
    /// and still expects a single run per tick.
    /// </summary>
    static PluginTests()
    {
        new Plugin().OnEnable();
        new RainWorld().OnModsInit();
    }

    // An airborne player pressing jump with pickup held.
    static Player Airborne(int x = 0, int y = 0)
    {
        // canJump is left at 0, which the tests treat as being off the ground. The parry test uses
        // 5 for standing.
        var player = new Player { room = new Room(), wantToJump = 1 };
        player.input[0] = new Player.InputPackage { x = x, y = y, pckp = true };
        return player;
    }

    static int Count<T>(Player player) => player.room.objects.OfType<T>().Count();

    static Weapon Thrown(Player player, float x, float y)
    {
        var weapon = new Weapon { mode = Weapon.Mode.Thrown };
        weapon.firstChunk.pos = new Vector2(x, y);
        weapon.firstChunk.vel = new Vector2(-30, 0);
        player.room.physicalObjects[0].Add(weapon);
        return weapon;
    }

    [Fact]
    public void ModsInitHooksTheMechanicsOnce()
    {
        new RainWorld().OnModsInit();
        var player = Airborne();
        player.ClassMechanicsArtificer();
        Assert.Equal(1, player.pyroJumpCounter);
        // pyroParryCooldown starts at 0, so -1 shows it was lowered exactly once in the tick
        // despite the second mods init.
        Assert.Equal(-1f, player.pyroParryCooldown); // the cooldowns were updated once
    }

    [Fact]
    public void AirJumpLaunchesWithEffects()
    {
        var player = Airborne();
        player.ClassMechanicsArtificer();
        Assert.Equal((11f, 10f, 8f), (player.bodyChunks[0].vel.y, player.bodyChunks[1].vel.y, player.jumpBoost));
        Assert.Equal(Player.AnimationIndex.Flip, player.animation);
        Assert.Equal((1, 150f), (player.pyroJumpCounter, player.pyroJumpCooldown));
        Assert.Equal((8, 1, 10), (Count<Explosion.ExplosionSmoke>(player), Count<Explosion.ExplosionLight>(player), Count<Spark>(player)));
    }

    [Theory]
    [InlineData(1, 0, 0, 15f, 13f, 8f, 7f, 6f)]   // sideways: lift with downward speed cancelled
    [InlineData(-1, 1, 0, -10f, -8f, 11f, 10f, 8f)] // sideways holding up: burst, less speed
    [InlineData(0, 0, 10, 0f, 0f, 16f, 15f, 10f)]  // straight when overused: bigger burst
    public void JumpVelocitiesFollowDirection(int x, int y, int counter, float vx0, float vx1, float vy0, float vy1, float boost)
    {
        // Every row starts falling at -5 with cooldown 100. Only the held direction and the
        // charges already used vary between rows.
        var player = Airborne(x, y);
        player.pyroJumpCounter = counter;
        player.pyroJumpCooldown = 100;
        player.bodyChunks[0].vel.y = player.bodyChunks[1].vel.y = -5;
        player.ClassMechanicsArtificer();
        Assert.Equal((vx0, vx1, vy0, vy1, boost), (player.bodyChunks[0].vel.x, player.bodyChunks[1].vel.x,
            player.bodyChunks[0].vel.y, player.bodyChunks[1].vel.y, player.jumpBoost));
    }

    [Fact]
    public void OveruseStunsThenKills()
    {
        var player = Airborne();
        // A jump from 11 used charges reaches 12 and brings a 180-tick stun but not death. A jump
        // from 14 is expected to kill.
        player.pyroJumpCounter = 11;
        player.pyroJumpCooldown = 100;
        player.ClassMechanicsArtificer();
        Assert.Equal((12, 180, false), (player.pyroJumpCounter, player.stun, player.dead));

        var doomed = Airborne();
        doomed.pyroJumpCounter = 14;
        doomed.pyroJumpCooldown = 100;
        doomed.ClassMechanicsArtificer();
        Assert.True(doomed.dead);
    }

    [Fact]
    public void ChargesDrainAsCooldownRunsOutButNotWhileStunned()
    {
        var player = new Player { room = new Room(), pyroJumpCounter = 10, pyroJumpCooldown = 1 };
        void Ticks(int n) { for (int i = 0; i < n; i++) player.ClassMechanicsArtificer(); }
        Ticks(1);
        Assert.Equal((9, 40f), (player.pyroJumpCounter, player.pyroJumpCooldown));
        Ticks(40);
        Assert.Equal((8, 60f), (player.pyroJumpCounter, player.pyroJumpCooldown));
        player.stun = 100;
        Ticks(60);
        Assert.Equal((8, 60f), (player.pyroJumpCounter, player.pyroJumpCooldown));
        player.dead = true;
        Ticks(60);
        Assert.Equal(7, player.pyroJumpCounter);
    }

    [Theory]
    [InlineData(5, 10, 12, 0f)] // on the ground: two charges, no lift
    [InlineData(0, 11, 12, 8f)] // airborne: one charge above 10, and lift
    public void ParryDeflectsThrownWeaponsInRange(int canJump, int counter, int after, float lift)
    {
        // Holding down with pickup while a thrown weapon is in range is the parry setup. The arena
        // session lets the test read the parry count.
        var player = new Player { room = new Room(), canJump = canJump, pyroJumpCounter = counter, pyroJumpCooldown = 100 };
        player.input[0] = new Player.InputPackage { y = -1, pckp = true };
        player.room.game.IsArenaSession = true;
        // The player sits at the origin, so near is exactly 100 away. Its expected new velocity
        // (12, 16) is speed 20 along the direction (0.6, 0.8) from the player to the weapon. Far,
        // 300 to the left, is out of reach and keeps flying.
        var near = Thrown(player, 60, 80);
        var far = Thrown(player, -300, 10);
        player.ClassMechanicsArtificer();
        Assert.Equal(Weapon.Mode.Free, near.mode);
        Assert.Equal(12f, near.firstChunk.vel.x, 3);
        Assert.Equal(16f, near.firstChunk.vel.y, 3);
        Assert.Equal((Weapon.Mode.Thrown, -30f), (far.mode, far.firstChunk.vel.x));
        Assert.Equal(1, Count<ShockWave>(player));
        Assert.Equal((after, 40f, 150f, 180), (player.pyroJumpCounter, player.pyroParryCooldown, player.pyroJumpCooldown, player.stun));
        Assert.Equal(lift, player.bodyChunks[0].vel.y);
        Assert.Equal(1, player.room.game.GetArenaGameSession.arenaSitting.players[0].parries);
        // Stun is cleared so that only the 40-tick parry cooldown can stop a second parry.
        player.stun = 0;
        player.ClassMechanicsArtificer(); // the parry cooldown holds off the next one
        Assert.Equal(after, player.pyroJumpCounter);
    }

    [Fact]
    public void ArtificerAndSlugpupsGetNothing()
    {
        var artificer = Airborne();
        artificer.slugcatStats.name = MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Artificer;
        var pup = Airborne();
        pup.isSlugpup = true;
        // Not even the parry cooldown is lowered here, unlike ModsInitHooksTheMechanicsOnce, where
        // it reaches -1.
        foreach (var player in new[] { artificer, pup })
        {
            player.ClassMechanicsArtificer();
            Assert.Equal((0, 0f, 0), (player.pyroJumpCounter, player.pyroParryCooldown, player.room.objects.Count));
        }
    }

    [Fact]
    public void RestrictedStatesBlockTheJump()
    {
        var blockers = new Action<Player>[]
        {
            p => p.bodyMode = Player.BodyModeIndex.Crawl,
            p => p.animation = Player.AnimationIndex.ClimbOnBeam,
            p => p.onBack = new Player(),
            p => p.input[0].y = -1,
            p => p.eatMeat = 20,
            p => p.maulTimer = 15,
        };
        // Each blocker is applied alone to a fresh airborne player, so each must stop the jump by
        // itself.
        foreach (var block in blockers)
        {
            var player = Airborne();
            block(player);
            player.ClassMechanicsArtificer();
            Assert.NotEqual(Player.AnimationIndex.Flip, player.animation);
        }
        var light = Airborne(y: -1); // down does not block at low gravity
        light.gravity = 0.1f;
        light.ClassMechanicsArtificer();
        Assert.Equal(Player.AnimationIndex.Flip, light.animation);
    }

    [Fact]
    public void ZeroGJumpFollowsHeldOrRandomDirection()
    {
        // Holding (1, -1) in ZeroG mode sends the jump along that diagonal: 9 per axis on chunk 0
        // and 8 on chunk 1.
        var held = Airborne(1, -1);
        held.bodyMode = Player.BodyModeIndex.ZeroG;
        held.ClassMechanicsArtificer();
        Assert.Equal((9f, -9f, 8f, -8f), (held.bodyChunks[0].vel.x, held.bodyChunks[0].vel.y, held.bodyChunks[1].vel.x, held.bodyChunks[1].vel.y));
        Assert.Equal((1, 150f), (held.pyroJumpCounter, held.pyroJumpCooldown));

        var idle = Airborne();
        // Only room gravity is 0 and body mode stays Default, yet the zero-g pattern is expected.
        // With no direction held, the direction is random, so only a nonzero velocity and the 8/9
        // ratio between chunks are checked.
        idle.room.gravity = 0;
        idle.ClassMechanicsArtificer();
        var vel = idle.bodyChunks[0].vel;
        Assert.NotEqual((0f, 0f), (vel.x, vel.y));
        Assert.Equal((vel.x / 9 * 8, vel.y / 9 * 8), (idle.bodyChunks[1].vel.x, idle.bodyChunks[1].vel.y));
    }

    [Fact]
    public void AirJumpFlagReArms()
    {
        var player = Airborne();
        player.ClassMechanicsArtificer();
        // The counter stays at 1, so pyroJumpped holds off repeats until canJump signals a
        // landing.
        player.ClassMechanicsArtificer(); // no second jump in the same flight
        Assert.Equal((1, true), (player.pyroJumpCounter, player.pyroJumpped));
        player.canJump = 5; // landed
        player.ClassMechanicsArtificer();
        Assert.False(player.pyroJumpped);

        var floating = Airborne();
        // Zero gravity has no landing, so releasing pickup is what clears pyroJumpped.
        floating.room.gravity = 0;
        floating.ClassMechanicsArtificer();
        floating.ClassMechanicsArtificer();
        Assert.True(floating.pyroJumpped);
        floating.input[0].pckp = false; // released in zero-g
        floating.ClassMechanicsArtificer();
        Assert.False(floating.pyroJumpped);
    }
}
