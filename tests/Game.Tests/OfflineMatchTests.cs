using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 2: the offline two-player match on one device, from the try-again window's offline button: aim by drag,
/// pick ammo, fire, damage, turns, the end and the rematch; then the rules the match rests on, the banks' with them,
/// the ground's pieces and ways, and the parts that sway, follow or mirror with their parents.
/// </summary>
[Collection("Scenes")]
public class OfflineMatchTests : GameTest
{
    [Fact]
    public void AnOfflineMatchIsAimedByDragPlayedToItsLastTurnAndRematched()
    {
        StartOfflineMatch();
        var hitsBy = new HashSet<string>();
        int shots = 0;
        while (!GameReferee.P.endGame && shots < 40)
        {
            Assert.True(Play(() => GameReferee.P.endGame || (GameManager.P.canUse && !GameReferee.P.IsTurning()), 30));
            if (GameReferee.P.endGame)
            {
                break;
            }
            TankController tank = GameReferee.P.GetCurrentTank(), enemy = GameReferee.P.GetUnCurrentTank();
            float side = tank.GetTank().sessionPosition == SessionPosition.Left ? 1f : -1f;
            Program.Click(shots % 2 == 0 ? "Revolver.GoToSlot 0" : "Revolver.GoToSlot 7");
            Play(() => false, 1.5f);
            if (shots == 0)
            {
                // The move slider drives the tank while the finger holds it and springs back when it lets go.
                float x = tank.GetTank().GetXPos();
                Program.Click("drag MoveSlider 40 0");
                Play(() => false, 1f);
                Assert.True(tank.GetTank().GetXPos() > x + 0.3f);
                Assert.Equal(0f, ControlPanel.p.moveSlider.value);
            }
            if (shots < 2)
            {
                // The readout follows the drag: its direction is the elevation, its length the power.
                Drag(tank, side * (shots == 0 ? 120f : 60f), shots == 0 ? 90f : 150f);
                Assert.Equal(shots == 0 ? "36" : "68", UI_FireController.instance.angle_Text.text.Substring(0, 2));
                Assert.Equal(shots == 0 ? "60%" : "65%", UI_FireController.instance.power_Text.text);
            }
            else
            {
                AimByDrag(tank, enemy);
            }
            string ammo = Revolver.instance.GetCurrentAmmo().ammoName;
            float enemyHealth = enemy.GetTank().health;
            Vector3 landed = GameReferee.P.lastBulletPos;
            SessionPosition turn = GameReferee.P.turn;
            Program.Click("FireButton.onClick");
            Assert.True(Play(() => GameReferee.P.GetBulletsCount() > 0, 1));
            Assert.True(Play(() => GameReferee.P.turn != turn || GameReferee.P.endGame, 25));
            Assert.NotEqual(landed, GameReferee.P.lastBulletPos);
            if (enemy.GetTank().health < enemyHealth)
            {
                hitsBy.Add(ammo);
            }
            shots++;
        }
        Assert.True(GameReferee.P.endGame);
        Assert.Equal(new[] { "BEP", "Syring" }, new SortedSet<string>(hitsBy));

        // The last turn is over: the healthier tank wins, a tie goes to the right.
        float left = GameReferee.P.GetLeftTank().GetTank().health, right = GameReferee.P.GetRightTank().GetTank().health;
        Assert.True(Play(() => MessageBox.p.lableText.text.StartsWith("Winner"), 10));
        Assert.Equal(right >= left ? SessionPosition.Right : SessionPosition.Left, Match.GetWinnerPosition());
        Assert.Equal(1, Match.GetWinnerPlayer().GetWinCount());
        Assert.Contains(Match.GetWinnerPlayer().playerName, MessageBox.p.lableText.text);

        // The end dialog's Rematch loads the battle again and the win stays counted.
        Play(() => false, 2);
        GameReferee ended = GameReferee.P;
        Program.Click("okButton.onClick");
        Assert.True(Play(() => GameReferee.P != null && GameReferee.P != ended && GameReferee.P.GameRefereeIsStarted() && GameManager.P.canUse, 20));
        Assert.Equal(1, Match.GetLeftPlayer().GetWinCount() + Match.GetRightPlayer().GetWinCount());
    }

    [Fact]
    public void AShellOnATankTakesItsCostByLevelLessTheDefenceAndTheMatchEndsWhenHealthRunsOut()
    {
        StartOfflineMatch(defenceLevel: 40);
        TankController first = GameReferee.P.GetCurrentTank(), second = GameReferee.P.GetUnCurrentTank();
        first.GetTank().defenceLevel = 0;

        // BEP costs 8% of the league's 1000 coins at level 0 and 14% at its top level 14: 11% at level 7. The
        // shooter pays the cost; a shell on the tank takes all of it, less the defended part.
        float before = first.GetTank().health;
        Assert.Equal(66f, Drop(first, second, 7));
        Assert.Equal(before - 110f + 2 * 66f, first.GetTank().health);
        Assert.Equal(80f, Drop(second, first, 0));

        // A tank left with less health than the hit loses at once, before the last turn.
        second.GetTank().health = 40f;
        Drop(first, second, 0);
        Assert.True(GameReferee.P.endGame);
        Assert.True(GameReferee.GetLeftTurn() > 0);
        Assert.True(Play(() => MessageBox.p.lableText.text.StartsWith("Winner"), 10));
        Assert.Equal(first.GetTank().sessionPosition, Match.GetWinnerPosition());

        // The end dialog's Menu goes back to the AutoLogin scene.
        Play(() => false, 2);
        Program.Click("cancelButton.onClick");
        Assert.True(Play(() => SceneManager.GetActiveScene().name == "AutoLogin", 10));
    }

    [Fact]
    public void AShellOnTheBigBankPaysTheShooterItsCoinsAndTheShotsCostBack()
    {
        StartOfflineMatch();
        TankController shooter = GameReferee.P.GetCurrentTank();
        GameReferee.P.AddToBigBank(60f);
        float health = shooter.GetTank().health;
        SessionPosition turn = GameReferee.P.turn;
        shooter.Fire(GameReferee.P.bigBank.transform.position + Vector3.up * 3f, Quaternion.Euler(0f, 0f, -90f), 0f, "BEP", 0);
        Assert.True(Play(() => GameReferee.P.turn != turn, 25));
        Assert.Equal(health + 60f, shooter.GetTank().health);
        Assert.Equal(0f, GameReferee.P.bigBank.coins);
    }

    [Fact]
    public void ATurnLeftAlonePassesWhenItsTimeIsUp()
    {
        StartOfflineMatch();
        Assert.True(Play(() => GameManager.P.canUse && !GameReferee.P.IsTurning(), 30));
        SessionPosition turn = GameReferee.P.turn;
        int turnsLeft = GameReferee.GetLeftTurn();
        float health = GameReferee.P.GetCurrentTank().GetTank().health, start = Time.time;

        Assert.True(Play(() => GameReferee.P.turn != turn, GameReferee.turnTime + 5));
        Assert.True(Time.time - start >= GameReferee.turnTime);
        Assert.Equal(health, GameReferee.P.GetTankByPosition(turn).GetTank().health);
        Assert.Equal(0, GameReferee.P.GetBulletsCount());
        Assert.True(GameReferee.GetLeftTurn() < turnsLeft);
    }

    [Fact]
    public void ACardCountsItsCoinsToTheNewHealthAtASmallStake()
    {
        StartOfflineMatch();
        // At 60 frames a second a stake of 20 makes the count's step a third of a coin a frame.
        Match.GetLeague().SetCoin(20);
        Tank left = GameReferee.P.GetLeftTank().GetTank();
        left.health -= 5;
        string health = ((int)left.health).ToString();
        Assert.True(Play(() => UIManager.P.player_left.coin.text == health, 3));
    }

    [Fact]
    public void AGroundPieceCollidesWithItsDeformedMeshAndAOneNodeWayIsSearchedAtOnce()
    {
        StartOfflineMatch();

        // A ground piece that comes with its own collider on the shared mesh: the collider takes the deformed copy.
        var piece = new GameObject("piece");
        piece.SetActive(false);
        var mesh = new Mesh();
        mesh.SetVertices(new List<Vector3> { new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, -1f) });
        mesh.SetTriangles(new List<int> { 0, 1, 2 }, 0);
        piece.AddComponent<MeshFilter>().sharedMesh = mesh;
        piece.AddComponent<MeshCollider>().sharedMesh = mesh;
        piece.AddComponent<GroundMeshDeformer>().gnerateCollider = true;
        piece.SetActive(true);
        Assert.Same(piece.GetComponent<MeshFilter>().mesh, piece.GetComponent<MeshCollider>().sharedMesh);

        // A way of one node has length 0: the search by x ends on that node.
        var way = new GameObject("way");
        new GameObject("node").AddComponent<PatchNode>().transform.parent = way.transform;
        PatchCurve curve = way.AddComponent<PatchCurve>();
        Assert.True(Task.Run(() => curve.Pos_ToTime3D_BY_X(5f)).Wait(2000));
    }

    [Fact]
    public void SwayingFollowingMirroredAndAnimatedPartsKeepToTheirParentsAndTheLastSet()
    {
        Engine.Reset();
        // A swaying tree's body keeps its place under a parent turned about y.
        var tree = new GameObject("tree");
        tree.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        var sway = tree.AddComponent<AnimTools_Tree>();
        sway.body = new GameObject("body").transform;
        sway.body.SetParent(tree.transform, false);
        sway.power = 5f;
        sway.speed = 1f;

        // A constrained part copies its parent's rotation when asked to.
        var follower = new GameObject("follower").AddComponent<Constrain>();
        follower.parentTransform = tree.transform;
        follower.rot = true;

        // A delayed set is cancelled by a later one.
        var actor = new GameObject("actor");
        Animator animator = actor.AddComponent<Animator>();
        var command = actor.AddComponent<CommandControll>();
        command.Animator_SetBool("open", true, 1f);
        Play(() => false, 0.5f);
        command.Animator_SetBool("open", false);
        Play(() => false, 1f);
        Assert.False(animator.GetBool("open"));
        Assert.Equal(0f, Mathf.DeltaAngle(sway.body.localEulerAngles.y, 0f), 2);
        Assert.Equal(0f, Quaternion.Angle(tree.transform.rotation, follower.transform.rotation), 2);

        // A particle under a mirrored parent is scaled once, not on every render.
        var mirror = new GameObject("mirror");
        mirror.transform.localScale = new Vector3(-1f, 1f, 1f);
        var particle = new GameObject("particle").AddComponent<ParticleScaler>();
        particle.transform.SetParent(mirror.transform, false);
        particle.OnWillRenderObject();
        Vector3 scale = particle.transform.localScale;
        particle.OnWillRenderObject();
        Assert.Equal(scale, particle.transform.localScale);
    }

    [Fact]
    public void TheAmmoWheelComesToRestOnTheSlotItShowsAcrossAFullTurn()
    {
        StartOfflineMatch();
        Revolver wheel = Revolver.instance;
        RectTransform rect = wheel.GetComponent<RectTransform>();

        // From slot 7 the short way to slot 0 goes up to 360: the wheel comes to rest there.
        Program.Click("Revolver.GoToSlot 7");
        Play(() => wheel.state == Revolver.RevolverState.Stop, 3);
        Program.Click("Revolver.GoToSlot 0");
        Assert.True(Play(() => wheel.state == Revolver.RevolverState.Stop, 3));
        Assert.Same(wheel.slots[0], wheel.GetCurrentSlot());

        // Let go just short of a full turn, rolling forward: it snaps on to 405, slot 1, and selects that slot.
        rect.eulerAngles = new Vector3(0f, 0f, 359.5f);
        wheel.OnDragBegin();
        wheel.OnDrag();
        wheel.OnDragEnd();
        Assert.True(Play(() => wheel.state == Revolver.RevolverState.Stop, 3));
        Assert.InRange(Mathf.DeltaAngle(rect.eulerAngles.z, 45f), -1.5f, 1.5f);
        Assert.Same(wheel.slots[1], wheel.GetCurrentSlot());

        // A slot without a label takes its text all the same.
        var slot = new RevolverSlot { slot = new GameObject("Slot", typeof(RectTransform)).GetComponent<RectTransform>() };
        slot.lableText = "BEP";
        Assert.Equal("BEP", slot.lableText);

        // The HUD's wheel eases from 100 degrees toward the nearest 45 degree step, 90.
        HUD hud = UnityEngine.Object.FindObjectOfType<HUD>();
        hud.Revolver = new GameObject("HudWheel", typeof(RectTransform)).GetComponent<RectTransform>();
        hud.Revolver.eulerAngles = new Vector3(0f, 0f, 100f);
        hud.Revolver_BeginDrag();
        Play(() => false, 4);
        Assert.InRange(hud.Revolver.eulerAngles.z, 89f, 91f);
    }

    [Fact]
    public void ShellsLeaveWhatTheyCarryDrillOnlyAWhileAndFindTheTopOfTheirPath()
    {
        StartOfflineMatch();
        Tank shooter = GameReferee.P.GetCurrentTank().GetTank();
        BulletBase bep = (BulletBase)AmmoManager.GetAmmo("BEP"), frozen = (BulletBase)AmmoManager.GetAmmo("Frozen");

        // A shell with no view child lands behind the shooter: its ice block and its follow-up shell come.
        SimpleBullet bare = Shell<SimpleBullet>(shooter, shooter.GetPosition() + new Vector3(-6f, 3f, 0f), bep, b =>
        {
            b.makeObstaclePerfabWhenHit = frozen.makeObstaclePerfabWhenHit;
            b.makeBulletWhenHitPerfab = bep;
        });
        Assert.True(Play(() => GameReferee.P.currentBullet != bare, 5));
        Assert.Single(GameReferee.P.obstacles);
        Assert.Equal("Ammo_BEP(Clone)", GameReferee.P.currentBullet.name);

        // A sequence shell's child is turned by its entry's angle offset, in degrees.
        SequenceBullet sequence = Shell<SequenceBullet>(shooter, new Vector3(-20f, 30f, 0f), bep, b =>
        {
            b.type = BulletType.sequenceBullet;
            b.sequence_bullets = new[] { new sequence_bullet_class { child_perfab = bep.gameObject, speed = 1f, angleOffset = 10f } };
        });
        Assert.True(Play(() => GameReferee.P.currentBullet != sequence, 1));
        Assert.Equal(10f, Mathf.DeltaAngle(-90f, GameReferee.P.currentBullet.transform.eulerAngles.z), 2);

        // A drill shell moved on along its path drills the hill (8.75 high there) for its half second and
        // bursts inside it, above the ground.
        Play(() => GameReferee.P.GetBulletsCount() == 0 && !GameReferee.P.IsTurning(), 30);
        BulletBase drill = GameReferee.P.GetCurrentTank().Fire(new Vector3(2f, 50f, 0f), Quaternion.Euler(0f, 0f, -90f), 0f, "Drill", 0);
        drill.MoveToNearTime(new Vector3(2f, 12f, 0f));
        Vector3 landed = GameReferee.P.lastBulletPos;
        Assert.True(Play(() => GameReferee.P.lastBulletPos != landed, 10));
        Assert.InRange(GameReferee.P.lastBulletPos.y, 1f, 8.75f);

        // The top of a shell's path: from 45 degrees at speed 2 it is 25/24 units up.
        Shooting path = new GameObject("Path").AddComponent<Shooting>();
        path.SetRotation(Quaternion.Euler(0f, 0f, 45f));
        path.speed = 2f;
        Assert.Equal(25f / 24f, path.GetHighestPos().y, 3);
    }

    /// <summary>A shell of owner's built in code, as a prefab without a view child "_" is, with bep's properties.</summary>
    static T Shell<T>(Tank owner, Vector3 position, BulletBase bep, Action<T> setup) where T : BulletBase
    {
        var go = new GameObject("Shell");
        go.SetActive(false);
        go.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, 0f, -90f));
        T shell = go.AddComponent<T>();
        shell.properties = bep.properties;
        setup(shell);
        go.SetActive(true);
        shell.Owner = owner;
        return shell;
    }

    /// <summary>Launches with no server and starts an offline match from the try-again window, as the player does.</summary>
    void StartOfflineMatch(int defenceLevel = 0)
    {
        GameRun.Launch(dir, GameRun.FreePort());
        Assert.True(GameRun.RunUntil(() => AutoLogin_Scene.P != null && AutoLogin_Scene.P.tryAgainWindow.isOpen, 10));
        Program.Click("AutoLogin_Scene.PlayOffline");
        Match.GetLeftPlayer().defenceLevel = Match.GetRightPlayer().defenceLevel = defenceLevel;
        Assert.True(Play(() => GameReferee.P != null && GameReferee.P.GameRefereeIsStarted() && GameManager.P.canUse, 20));
        Assert.Equal("level_OldDesert", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// A BEP shell at the given upgrade level, fired by shooter as a shot that came over the network is (a
    /// position, a rotation, a power), dropped straight onto target; the damage target took.
    /// </summary>
    static float Drop(TankController shooter, TankController target, int level)
    {
        // The tanks roll in on a spring after the turn starts: the shell waits for the target to stand.
        Play(() => Mathf.Abs(target.GetTank().GetPosition().x - target.GetTank().GetXPos()) < 0.05f, 6);
        float health = target.GetTank().health;
        SessionPosition turn = GameReferee.P.turn;
        shooter.Fire(target.GetTank().GetPosition() + Vector3.up * 3f, Quaternion.Euler(0f, 0f, -90f), 0f, "BEP", level);
        Assert.True(Play(() => GameReferee.P.turn != turn || GameReferee.P.endGame, 25));
        return health - target.GetTank().health;
    }

    /// <summary>The player's drag from the tank (the start's typed line), held until the aim has settled.</summary>
    static void Drag(TankController tank, float dx, float dy)
    {
        Program.Click(FormattableString.Invariant($"drag {tank.name} {dx} {dy}"));
        Play(() => false, 0.6f);
    }

    /// <summary>
    /// Aims by drag: a first drag sets a 52 degree elevation toward the enemy; the second, in the same direction, is
    /// as long as the power whose shell curve (speed squared over 12 per unit of fall) reaches the enemy, at 35% of
    /// the screen height for full power.
    /// </summary>
    static void AimByDrag(TankController tank, TankController enemy)
    {
        float side = tank.GetTank().sessionPosition == SessionPosition.Left ? 1f : -1f;
        var direction = new Vector2(side * Mathf.Cos(52f * Mathf.Deg2Rad), Mathf.Sin(52f * Mathf.Deg2Rad));
        Drag(tank, direction.x * 100f, direction.y * 100f);
        Transform spine = tank.gunTube1.gunSpine;
        Vector3 target = enemy.GetTank().GetPosition() + Vector3.up * 0.4f;
        float off = Vector3.Distance(spine.position, tank.gunTube1.firePoint.position);
        float dx = target.x - spine.position.x, dy = target.y - spine.position.y;
        float u = dx / spine.right.x - off;
        float speed2 = 12f * u * u / (spine.right.y * (u + off) - dy);
        float length = Mathf.Clamp01(speed2 / 50f / GameManager.P.maxBulletSpeed) * Screen.height * 0.35f;
        Drag(tank, direction.x * length, direction.y * length);
    }

    /// <summary>Steps 1/60 s frames as fast as they run (no network here) until done or the game-time limit.</summary>
    static bool Play(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 60f)
        {
            if (done())
            {
                return true;
            }
            Engine.Step(1f / 60f);
        }
        return done();
    }
}
