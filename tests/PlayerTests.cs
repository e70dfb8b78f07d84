/*
 * Exercises a player's actions through the pad devices returned by Game.Pad. These cover walking,
 * pushing, picking up cannonballs and coal, using the creature, loading and firing, repairing and
 * damaging cars, refuelling boilers, and dying in the hole and the death zone. Game.Put places a
 * player beside the object a test targets. Expected values follow from the frame counts passed to
 * Game.Run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    private static PlayerManager Player(int number) => Game.Get<PlayerManager>("Player" + number);

    [Fact]
    public void LeftStickWalksFlipsTheSpriteAndSetsTheAnimator()
    {
        Game.Start();
        Game.Pad(1).LeftStickX = 1;
        Game.Run(1);
        // Full stick gives SpeedX 200/60 per second from a start at x -1.5, so after about a
        // second x ≈ -1.5 + 3.33 = 1.83, checked to one decimal.
        Assert.Equal(-1.5f + 200f / 60, Player(1).transform.position.x, 1);
        Assert.Equal(200f / 60, (float)Game.Anim("Player1", "SpeedX"), 3);
        Assert.False(Game.Get<SpriteRenderer>("Player1").flipX);
        Game.Pad(1).LeftStickX = -1;
        Game.Run(0);
        // One frame with the stick to the left flips the sprite.
        Assert.True(Game.Get<SpriteRenderer>("Player1").flipX);
    }

    [Fact]
    public void PushSendsOtherPlayersInReachAway()
    {
        Game.Start();
        // Player2 is placed within push reach of Player1.
        Game.Put("Player2", -1.5f, -2);
        Game.Pad(1).Action2.Value = 1;
        Game.Run(0);
        Assert.Equal(true, Game.Anim("Player1", "Attack"));
        Assert.True(Player(2).isPushed);
        // The push sets Player2's z velocity to 10, and isPushed clears within a quarter second.
        Assert.Equal(10, Game.Get<Rigidbody>("Player2").velocity.z, 3);
        Game.Run(0.25f);
        Assert.False(Player(2).isPushed);
        // The next push comes 3 s after the last.
        Game.Put("Player2", -1.5f, -2);
        // Releasing and pressing Action2 again, well inside those 3 s, leaves Player2 unpushed.
        Game.Pad(1).Action2.Value = 0;
        Game.Run(0);
        Game.Pad(1).Action2.Value = 1;
        Game.Run(0);
        Assert.False(Player(2).isPushed);
    }

    [Fact]
    public void WalkingIntoCannonballsAndCoalCarriesThem()
    {
        // The creature draws each type at random: new matches until both lie out.
        CollectableComponent[] lying = null;
        // Up to twenty fresh matches are started, stopping at the first whose active collectables
        // include at least two types.
        for (int i = 0; i < 20 && (lying == null || lying.Select(c => c.type).Distinct().Count() < 2); i++)
        {
            Game.Start();
            lying = EngineLoop.Objects.Where(o => o.activeSelf).Select(o => o.GetComponent<CollectableComponent>()).Where(c => c).ToArray();
        }
        foreach (CollectableComponent collectable in lying)
        {
            // Standing on each collectable for one frame picks it up and deactivates it.
            Player(1).transform.position = collectable.transform.position;
            Game.Run(0);
            Assert.False(collectable.gameObject.activeSelf);
        }
        Assert.True(Player(1).CanReload && Player(1).ballsIcon.activeSelf);
        Assert.True(Player(1).CanRefuel && Player(1).carbonIcon.activeSelf);
    }

    [Fact]
    public void CreatureSpawnsThreeThenOnePerUseWithACooldown()
    {
        Game.Start();
        int Lying() => EngineLoop.Objects.Count(o => o.activeSelf && o.GetComponent<CollectableComponent>());
        Assert.Equal(3, Lying());
        // x 1.2 puts Player1 by the creature, and a second of Action1 spawns a fourth collectable.
        Game.Put("Player1", 1.2f, 0);
        Game.Pad(1).Action1.Value = 1;
        Game.Run(1);
        Assert.Equal(4, Lying());
        Assert.Equal(true, Game.Anim("Creature", "grita"));
        Assert.NotNull(Game.Playing(AudioManager.SAPO_PERRO));
        // Action1 stays held: after 4.5 s there are still four, and after 5.5 s there are five, so
        // the next spawn falls in between.
        Game.Run(3.5f);
        Assert.Equal(4, Lying());
        Game.Run(1);
        Assert.Equal(5, Lying());
    }

    [Fact]
    public void LeftTriggerLoadsACarriedBallOnceAndSaysWhy()
    {
        Game.Start();
        StringWriter log = new StringWriter();
        System.Console.SetError(log);
        // Beside Cannon1.
        Game.Put("Player1", -7.2f, -8);
        Player(1).CanReload = true;
        Game.Pad(1).LeftTrigger.Value = 1;
        Game.Run(0);
        Assert.True(Game.Get<ShootableComponent>("Cannon1").IsLoaded);
        Assert.False(Player(1).CanReload);
        // Debug.Log writes to Console.Error, so the StringWriter set above captures the messages.
        // A second frame with the trigger held and no ball logs NO BULLET TO RELOAD.
        Game.Run(0);
        Assert.Contains("NO BULLET TO RELOAD", log.ToString());
        // With a ball again but the cannon still loaded, the ball is kept and WEAPON ALREADY
        // LOADED is logged.
        Player(1).CanReload = true;
        Game.Run(0);
        Assert.True(Player(1).CanReload);
        Assert.Contains("WEAPON ALREADY LOADED", log.ToString());
    }

    [Fact]
    public void CannonAimsAndFiresAtTheOtherCar()
    {
        Game.Start();
        Game.Put("Player1", -7.2f, -8);
        Player(1).CanReload = true;
        Game.Pad(1).RightStickX = 1;
        // A quarter second of right stick moves Crosshair1 past x 0.5, toward the other car.
        Game.Run(0.25f);
        Assert.True(GameObject.Find("Crosshair1").transform.position.x > 0.5f);
        Game.Pad(1).RightStickX = 0;
        Game.Pad(1).LeftTrigger.Value = 1;
        Game.Pad(1).RightTrigger.Value = 1;
        // Loading and firing are held together: within 0.1 s the cannon is empty again and the
        // shot sound plays.
        Game.Run(0.1f);
        Assert.False(Game.Get<ShootableComponent>("Cannon1").IsLoaded);
        Assert.NotNull(Game.Playing(AudioManager.CANNON_SHOOT));
        // Two seconds later the ball has landed, leaving Car2 at 90 and the impact sound playing.
        Game.Run(2);
        Assert.Equal(90, Game.Get<CarController>("Car2").CarHealht);
        Assert.NotNull(Game.Playing(AudioManager.BULLET_IMPACT));
    }

    [Fact]
    public void MortarBallKillsAPlayerInItsWayAndHitsTheOtherCar()
    {
        Game.Start();
        Game.Put("Player1", 1.8f, -8);
        // Player2 stands in the mortar ball's path.
        Game.Put("Player2", 0.75f, 4);
        Player(1).CanReload = true;
        Game.Pad(1).LeftTrigger.Value = 1;
        Game.Pad(1).RightTrigger.Value = 1;
        Game.Run(1.3f);
        Assert.NotNull(Game.Playing(AudioManager.MORTERO_SHOOT));
        Assert.NotNull(Game.Playing(AudioManager.DIE));
        Game.Run(1);
        // The killed Player2 is back at Spawn2 by now, and the ball still reaches Car2.
        Assert.Equal(GameObject.Find("Spawn2").transform.position, Player(2).transform.position);
        Assert.Equal(90, Game.Get<CarController>("Car2").CarHealht);
    }

    [Fact]
    public void ActionOneRepairsTheOwnCarAndDamagesTheOther()
    {
        Game.Start();
        CarController car = Game.Get<CarController>("Car1");
        car.CarHealht = 50;
        // Beside Car1, a second of Action1 raises health from 50 to 55, about 5 per second.
        Game.Put("Player1", -3, -6.8f);
        Game.Pad(1).Action1.Value = 1;
        Game.Run(1);
        Assert.Equal(55, car.CarHealht, 1);
        AudioSource loop = Game.Playing(AudioManager.REPAIR);
        Assert.True(loop.loop);
        Game.Pad(1).Action1.Value = 0;
        Game.Run(0.3f);
        // 0.3 s after Action1 is released, the looping repair sound is no longer playing.
        Assert.False(loop.isPlaying);
        // Leaving with no loop running releases the spot all the same.
        Game.Put("Player1", -1.5f, -4);
        Game.Run(0);
        Assert.Null(Game.Field(Player(1), "nearObject"));

        Game.Put("Player2", -3, -9.2f);
        // Player2 at Car1 for a second of Action1 takes the same 5 back, from 55 to 50.
        Game.Pad(2).Action1.Value = 1;
        Game.Run(1);
        Assert.Equal(50, car.CarHealht, 1);
    }

    [Fact]
    public void LeftBumperRefuelsOncePerCoalAndNotAFullBoiler()
    {
        Game.Start();
        RefilableComponent boiler = Game.Get<RefilableComponent>("Boiler1");
        Game.Run(2);
        // Two seconds of running leave 98 fuel, and one coal at Boiler1 brings it back to 100.
        Assert.Equal(98, (float)Game.Field(boiler, "fuel"));
        Game.Put("Player1", 6, -6.8f);
        Player(1).CanRefuel = true;
        Game.Pad(1).LeftBumper.Value = 1;
        Game.Run(0);
        Assert.False(Player(1).CanRefuel);
        Assert.Equal(100, (float)Game.Field(boiler, "fuel"));
        Player(1).CanRefuel = true;
        // The bumper is released for a frame so the next press is new. With the boiler full, the
        // coal is kept and the WRONG sound plays.
        Game.Pad(1).LeftBumper.Value = 0;
        Game.Run(0);
        Game.Pad(1).LeftBumper.Value = 1;
        Game.Run(0);
        Assert.True(Player(1).CanRefuel);
        Assert.NotNull(Game.Playing(AudioManager.WRONG));
    }

    [Fact]
    public void HoleAndDeathZoneKillThenTheFillerCountsDownToTheSpawn()
    {
        Game.Start();
        Vector3 spawn = GameObject.Find("Spawn1").transform.position;
        Player(1).CanReload = true;
        // x -9 drops Player1 into the hole while carrying a ball.
        Game.Put("Player1", -9, 0);
        Game.Run(0.2f);
        // 0.2 s into the fall, the player is at scale 0.4 and fully transparent, and a pooled
        // filler sits on Spawn1.
        Assert.Equal(0.4f, Player(1).transform.localScale.x, 3);
        Assert.Equal(0, Game.Get<SpriteRenderer>("Player1").color.a, 3);
        Assert.Equal(spawn, GameObject.Find("Filler(Clone)").transform.position);
        Game.Run(0.3f);
        // By 0.5 s the player is back on the spawn at scale 0.8 without the ball. The filler is
        // inactive again, so GameObject.Find, which returns only active objects, gives null.
        Assert.Equal(spawn, Player(1).transform.position);
        Assert.Equal(0.8f, Player(1).transform.localScale.x, 3);
        Assert.False(Player(1).CanReload);
        Assert.Null(GameObject.Find("Filler(Clone)"));

        Game.Put("Player1", 9, 0);
        Game.Run(0);
        // x 9 is the death zone, which sets a z velocity of -200.
        Assert.Equal(-200, Game.Get<Rigidbody>("Player1").velocity.z, 1);
        Game.Run(0.5f);
        Assert.Equal(spawn, Player(1).transform.position);
    }
}
