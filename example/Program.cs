// Does the game's part with the stand-ins: enables the plugin as the loader does, runs mods init,
// then reads one tick a line from standard input, "x y keys", and prints what the tick did.
using System;
using System.Linq;
using ArtiJumps;
using UnityEngine;

// OnModsInit only fires handlers already registered on the On.RainWorld event, so the plugin is
// enabled first, as the loader does before the game starts.
new Plugin().OnEnable();
new RainWorld().OnModsInit();
var player = new Player { room = new Room() };
// ReadLine returns null at the end of input, which ends the loop.
for (int tick = 1; Console.ReadLine() is string line; tick++)
{
    // A line "1 0 jg" gives x 1, y 0 and keys jg. Missing fields mean 0 and no keys, and a
    // non-number makes int.Parse throw.
    var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string keys = parts.Length > 2 ? parts[2] : "";
    player.input[0] = new Player.InputPackage
    {
        x = parts.Length > 0 ? int.Parse(parts[0]) : 0,
        y = parts.Length > 1 ? int.Parse(parts[1]) : 0,
        pckp = keys.Contains('p'),
    };
    player.wantToJump = keys.Contains('j') ? 1 : 0;
    // Key g means standing: canJump becomes 5 and both chunks are stopped.
    player.canJump = keys.Contains('g') ? 5 : 0;
    if (keys.Contains('g')) player.bodyChunks[0].vel = player.bodyChunks[1].vel = new Vector2(0, 0);
    bool zeroG = keys.Contains('z');
    player.room.gravity = player.gravity = zeroG ? 0 : 1;
    player.bodyMode = zeroG ? Player.BodyModeIndex.ZeroG : Player.BodyModeIndex.Default;
    Weapon weapon = null;
    // The list is cleared each tick, so a w weapon lasts one tick. It starts 100 to the right of
    // the player and flies left at 30.
    player.room.physicalObjects[0].Clear();
    if (keys.Contains('w'))
    {
        weapon = new Weapon { mode = Weapon.Mode.Thrown };
        weapon.firstChunk.pos = player.firstChunk.pos + new Vector2(100, 0);
        weapon.firstChunk.vel = new Vector2(-30, 0);
        player.room.physicalObjects[0].Add(weapon);
    }
    if (player.stun > 0) player.stun--;
    player.room.objects.Clear();

    player.ClassMechanicsArtificer();

    var added = player.room.objects.GroupBy(o => o.GetType().Name).Select(g => $"{g.Key} x{g.Count()}");
    Console.WriteLine($"tick {tick}: vel {player.bodyChunks[0].vel} {player.bodyChunks[1].vel}, counter {player.pyroJumpCounter}, " +
        $"cooldown {player.pyroJumpCooldown}, parry cooldown {player.pyroParryCooldown}, stun {player.stun}, dead {player.dead}, " +
        $"added [{string.Join(", ", added)}]" + (weapon == null ? "" : $", weapon {weapon.mode} {weapon.firstChunk.vel}"));
}
