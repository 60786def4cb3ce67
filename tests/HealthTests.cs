/*
 * Checks the player's health, damage, death and pickups through PlayerHealth and PlayerInventory,
 * reading both the numbers and their on-screen texts. AddEnemy puts a 1×1 enemy-tagged trigger at
 * x 6 on the player's path, so holding right runs the player into it. Time.timeScale and the
 * camera's music show the pauses around death and around the missile pack.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;

public class HealthTests : Play
{
    PlayerHealth Health => player.GetComponent<PlayerHealth>();

    void AddEnemy() => Box("Enemy", 6, 1.5f, 1, 1, "Enemy", true);

    [Fact]
    public void AnEnemyCosts8WithKnockbackAndABlinkThatTakesNoDamage()
    {
        Start(AddEnemy);
        // Going from 30 to 22 is one hit of 8.
        Until(() => Health.health < 30, 120, RightArrow);
        Assert.Equal("22", Health.health_txt.text);
        // The hit knocks the player left at more than 5 units per second.
        Assert.True(Get<Rigidbody2D>().linearVelocity.x < -5);
        Assert.True(Health.iframe_start);
        bool blinked = false;
        // Back through the enemy while blinking, then out past it.
        for (int i = 0; i < 50; i++)
        {
            Frames(1, RightArrow);
            blinked |= !Health.sprite_renderer.enabled;
        }
        Assert.True(blinked && At.x > 7, $"at {At.x}");
        Assert.Equal(22, Health.health);
        // When the blink ends, the sprite is left visible.
        Until(() => !Health.iframe_start, 60, RightArrow);
        Assert.True(Health.sprite_renderer.enabled);
        // Walking back left into the enemy after the blink costs another 8, leaving 14.
        Until(() => Health.health < 22, 120, LeftArrow);
        Assert.Equal(14, Health.health);
    }

    [Fact]
    public void GodModeTakesNoDamageAndKeepsMissilesFull()
    {
        Start(() =>
        {
            AddEnemy();
            new GameObject("God Mode").AddComponent<GodMode>();
        });
        Frames(1, Alpha1);
        Assert.True(GodMode.god_mode);
        Frames(120, RightArrow);
        Assert.True(At.x > 7);
        Assert.Equal(30, Health.health);
        // God mode shows the missile text as 255.
        Assert.Equal("255", Get<PlayerInventory>().missiletxt.text);
        Frames(1, Alpha1);
        Assert.False(GodMode.god_mode);
    }

    [Fact]
    public void AtZeroTheLevelReloadsAfterTheDeathPause()
    {
        Start(AddEnemy);
        GameObject first = player;
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        // At 5, one hit of 8 goes below zero, and the text still reads "00".
        Health.health = 5;
        Until(() => Health.health <= 0, 120, RightArrow);
        Assert.Equal("00", Health.health_txt.text);
        Frames(1);
        Assert.Equal(0, Time.timeScale);
        Assert.False(music.isPlaying);
        // The old player is still present 171 frames after death but has been replaced by 191. The
        // reload falls between about 2.85 s and 3.18 s, and frames still count while timeScale is
        // 0.
        Frames(170);
        Assert.Same(first, GameObject.Find("Player"));
        Frames(20);
        player = GameObject.Find("Player");
        Assert.NotSame(first, player);
        Assert.False(first);
        Assert.Equal(1, Time.timeScale);
        Frames(1);
        // The new player's text shows full health only one frame after the reload.
        Assert.Equal("30", Health.health_txt.text);
    }

    [Fact]
    public void AMissilePackPausesForTheJingleThenShowsTheMissiles()
    {
        Start(() => Box("Missile Pack", 4, 1.5f, 1, 1, "MissilePack", true));
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        PlayerInventory inventory = Get<PlayerInventory>();
        Until(() => inventory.hasMissiles, 60, RightArrow);
        Assert.True(inventory.missiletxt.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(music.isPlaying);
        // The pause with the pack still present lasts more than 100 frames and ends by 125, when
        // music resumes and the pack is gone.
        Frames(100);
        Assert.NotNull(GameObject.Find("Missile Pack"));
        Frames(25);
        Assert.Equal(1, Time.timeScale);
        Assert.True(music.isPlaying);
        Assert.Null(GameObject.Find("Missile Pack"));
    }

    [Fact]
    public void HealthAndMissilePickupsAddToTheirCountsAndTexts()
    {
        Start(() =>
        {
            Box("Health Pickup", 4, 1.5f, 1, 1, "HealthPickup", true);
            Box("Missile Pickup", 6, 1.5f, 1, 1, "MissilePickup", true);
            Box("Health Pickup", 8, 1.5f, 1, 1, "HealthPickup", true);
        });
        PlayerInventory inventory = Get<PlayerInventory>();
        // A health pickup adds 5, from 30 to 35.
        Until(() => Health.health == 35, 60, RightArrow);
        Assert.Equal("35", Health.health_txt.text);
        Until(() => inventory.num_missiles == 7, 60, RightArrow);
        // A missile pickup adds 7 missiles, and the text is padded to three digits.
        Assert.Equal("007", inventory.missiletxt.text);
        Health.health = 97;
        Until(() => Health.health != 97, 60, RightArrow);
        Frames(1);
        // From 97, a pickup worth 5 would reach 102; the health is held at 99 instead.
        Assert.Equal(99, Health.health);
        Assert.Equal("99", Health.health_txt.text);
        Assert.Null(GameObject.Find("Health Pickup"));
    }
}
