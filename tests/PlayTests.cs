/*
 * Drives real play through mouse input: each test starts a round with Play, pulls the bow by
 * dragging, then reads the arrow's physics, the hit and miss events, the score and the scene. Each
 * arrow is found by the name "arrow" and then renamed, so each later Find returns the next new
 * arrow.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The bow stands at (-6, 0); a screen pixel is 1/72 world unit, so (424, 360) is the world point
/// (-3, 0) and (208, 360) is (-6, 0). The target comes to rest at (0, 0) after Play.
/// </summary>
public class PlayTests : GameTest, System.IDisposable
{
    /// <summary>
    /// PullY 353 is 7 pixels below the press, a world pull of (3, 7/72) that aims just above
    /// horizontal. A release at y 600 is above the press and aims downward.
    /// </summary>
    const float PressX = 424, PressY = 360, PullX = 208, PullY = 353;
    /// <summary>
    /// Filled by the static Arrow events; xUnit creates a new instance for each test, so they start
    /// at zero.
    /// </summary>
    int hits, misses, lastHitScore;

    /// <summary>
    /// Subscribes before Play and runs 1.5 seconds, so the target has settled at the origin before
    /// any shot.
    /// </summary>
    public PlayTests()
    {
        Arrow.onTargetHit += OnHit;
        Arrow.onTargetMissed += OnMiss;
        Find<GameManager>("GameManager").Play();
        Host.Run(1.5f);
    }

    /// <summary>
    /// The Arrow events are static, so handlers left subscribed would keep counting into later
    /// tests' instances.
    /// </summary>
    public void Dispose()
    {
        Arrow.onTargetHit -= OnHit;
        Arrow.onTargetMissed -= OnMiss;
    }

    void OnHit(Arrow arrow, Target target) { hits++; lastHitScore = target.score; }
    void OnMiss(Arrow arrow) => misses++;

    /// <summary>
    /// seconds sets how long the flight runs before the caller inspects the returned arrow.
    /// </summary>
    static GameObject Shoot(float x2, float y2, float seconds = 1.5f)
    {
        Host.Drag(PressX, PressY, x2, y2);
        var arrow = GameObject.Find("arrow");
        arrow.name = "shot";
        Host.Run(seconds);
        return arrow;
    }

    [Fact]
    public void ALongPullTurnsTheBowAndShootsAtTwentyPerUnitAShortOneFadesTheArrow()
    {
        var bow = Find<Bow>("Bow");
        Host.Mouse(PressX, PressY, true);
        Host.Step(Host.frameTime);
        var arrow = GameObject.Find("arrow");
        arrow.name = "shot";
        Assert.Same(bow.transform, arrow.transform.parent);
        Host.Mouse(PullX, 288, true);
        Host.Run(2 * Host.frameTime);
        // Pulled back by (3, 1) world units: a pull of sqrt(10)/3, aimed up at atan(1/3).
        float pull = new Vector2(3, 1).magnitude / 3;
        Assert.Equal(18.43f, bow.transform.eulerAngles.z, 2);
        Assert.Equal(-(0.44f + pull), Find<LineRenderer>("BowString").positions[1].x, 3);
        Assert.True(Find<LineRenderer>("Helper").enabled);
        Host.Mouse(PullX, 288, false);
        Host.Step(Host.frameTime);
        var velocity = arrow.GetComponent<Rigidbody>().velocity;
        // 20 times a pull of about 1.054 gives a launch speed of about 21.08.
        Assert.Equal(20 * pull, velocity.magnitude, 3);
        Assert.Equal(1 / 3f, velocity.y / velocity.x, 3);
        Assert.Null(arrow.transform.parent);

        // A pull towards the upper left would aim behind the bow: the bow turns at most straight up.
        Host.Drag(PressX, PressY, PressX + 20, PressY - 10);
        // A release at PressX+20, PressY-10 is only about 0.31 world units from the press, too
        // short to launch. The arrow stays kinematic, fades by 0.5 seconds and is destroyed by 1.1
        // seconds.
        var weak = GameObject.Find("arrow");
        Assert.Equal(90, bow.transform.eulerAngles.z, 3);
        Assert.True(weak.GetComponent<Rigidbody>().isKinematic);
        Host.Run(0.5f);
        Assert.InRange(weak.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f);
        Host.Run(0.6f);
        Assert.True(weak == null);
    }

    [Fact]
    public void AnArrowTurnsAlongItsFlightSticksInTheRingItMeetsAndAMissedOneRaisesTheMiss()
    {
        var arrow = Shoot(PullX, PullY, 0.1f);
        var body = arrow.GetComponent<Rigidbody>();
        // Unity reports the z angle between 0 and 360, so 360 is subtracted to compare it with the
        // negative, downward flight angle from Atan2.
        Assert.Equal(Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg, arrow.transform.eulerAngles.z - 360, 1);
        Host.Run(0.5f);
        Assert.True(body.isKinematic);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.False(arrow.GetComponent<BoxCollider>().enabled);
        Assert.False(arrow.GetComponent<Arrow>().arrowHead.activeSelf);
        Assert.Equal("Ring10", arrow.transform.parent.name);
        // A stuck arrow is parented to the ring it hit, and Ring10 gives the last hit score of 10.
        Assert.Equal((1, 10, 0), (hits, lastHitScore, misses));
        Assert.True(arrow.transform.parent.parent.GetComponentsInChildren<ParticleSystem>()[0].isPlaying);

        var missed = Shoot(PullX, 600, 2);
        Assert.Equal("MissZone", missed.transform.parent.name);
        Assert.Equal((2, 1), (hits, misses));

        // A press outside the touch area starts no touch: its release does not shoot the last arrow again.
        Find<BoxCollider>("TouchArea").size = new Vector3(4, 4, 0.1f);
        Host.Drag(PressX, PressY, PullX, PullY);
        Host.Run(0.5f);
        // The null-conditional read still passes if the arrow's parent has been cleared.
        Assert.Equal("MissZone", missed.transform.parent?.name);
    }

    [Fact]
    public void AHitScoresShowsItsPointsMovesTheTargetAndTintsTheCameraAMissEndsTheGame()
    {
        var gameManager = Find<GameManager>("GameManager");
        Shoot(PullX, PullY);
        Assert.Equal(10, Level.current.Score());
        Assert.Equal(10, gameManager.score);
        // A 10-point hit shows the text Perfect instead of a number, unlike the +20 shown later.
        Assert.Equal("Perfect", Object.FindObjectOfType<Points>().text.text);
        var apple = Object.FindObjectOfType<Apple>();
        Assert.NotNull(apple);
        Assert.NotEqual(Vector3.zero, GameObject.Find("Target(Clone)").transform.position);
        Assert.Equal(gameManager.colors[0], Camera.main.backgroundColor);

        // Releasing at y 600 sends the arrow into the miss zone, which finishes the level with the
        // 10 scored as the best.
        Shoot(PullX, 600, 2);
        Assert.True(Level.current.isFinished);
        Assert.Equal(10, Level.current.BestScore());
        Assert.Equal("Best 10", Text("BestScoreText"));
        // The miss after a score restarted the round: a new target, the apple faded away.
        Assert.All(apple.fadeOuts, f => Assert.True(f == null));
        Assert.Equal(Vector3.zero, GameObject.Find("Target(Clone)").transform.position);
    }

    [Fact]
    public void TheBackgroundFollowsTheScoreAndAScoreAboveTenLeavesTheTarget()
    {
        var gameManager = Find<GameManager>("GameManager");
        // Starting from 40, the 10-point hit brings the score to 50, which is shown with the third
        // background color.
        Level.current.SetScore(40);
        Shoot(PullX, PullY);
        Assert.Equal(gameManager.colors[2], Camera.main.backgroundColor);
        gameManager.Play();
        Host.Run(1.5f);
        foreach (var ring in GameObject.Find("Target(Clone)").GetComponentsInChildren<Target>()) ring.score = 20;
        Shoot(PullX, PullY);
        // With rings worth 20, the target stays at the origin instead of moving as it did after a
        // 10-point hit.
        Assert.Equal(Vector3.zero, GameObject.Find("Target(Clone)").transform.position);
        Assert.Equal("+20", Object.FindObjectOfType<Points>().text.text);
        Assert.Equal(gameManager.colors[2], Camera.main.backgroundColor);
    }

    [Fact]
    public void AFadingRingFadesTheArrowAndATriggerRingRaisesTheHitWithoutStoppingIt()
    {
        var rings = GameObject.Find("Target(Clone)").GetComponentsInChildren<Target>();
        foreach (var ring in rings) ring.fadeOutArrow = true;
        var arrow = Shoot(PullX, PullY, 0.5f);
        Assert.InRange(arrow.GetComponent<SpriteRenderer>().color.a, 0.2f, 0.8f);

        foreach (var ring in rings) ring.GetComponent<BoxCollider>().isTrigger = true;
        Find<GameManager>("GameManager").MoveTo(Vector3.zero);
        Host.Run(1.5f);
        arrow = Shoot(PullX, PullY, 0.3f);
        // hits counts every hit since the constructor, across both shots. The last hit came from a
        // ring worth 1, and the arrow stays non-kinematic, so the trigger rings did not stop it.
        Assert.Equal((4, 1), (hits, lastHitScore));
        Assert.False(arrow.GetComponent<Rigidbody>().isKinematic);
    }
}
