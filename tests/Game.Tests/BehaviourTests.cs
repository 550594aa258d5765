/*
 * Exercises the game's behaviour scripts one at a time in small scripted scenes. Each test builds
 * named objects and components from command strings, sets their fields, advances simulated time,
 * and then checks transforms, velocities, active flags, captured logs or registered resources.
 * Objects are addressed by slash-separated paths, and names with spaces are wrapped in double
 * quotes inside a command. The helpers below find root objects by name, compare vectors axis by
 * axis, and register prefab objects so that a field assignment or a spawn can refer to them by
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests : GameTest
{
    /// <summary>
    /// Matches root names exactly and copies the result into an array, so a test can count spawned
    /// copies such as "Bullet(Clone)" and can expect an empty array once they have all been
    /// destroyed.
    /// </summary>
    static GameObject[] Roots(string name) { return Engine.Roots().Where(r => r.name == name).ToArray(); }

    /// <summary>
    /// Uses xUnit's precision overload on each axis separately, so with the default of 3 both
    /// values must agree once rounded to three decimals, and a failure points at the axis that
    /// differs.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, int precision = 3)
    {
        Assert.Equal(expected.x, actual.x, precision);
        Assert.Equal(expected.y, actual.y, precision);
        Assert.Equal(expected.z, actual.z, precision);
    }

    /// <summary>
    /// Builds a GameObject named after the path with the given component types and registers it
    /// under that same path. A field assignment such as "Shoot.bulletPrefab Bullet" can then
    /// resolve to it, and its instantiated copies carry Unity's "(Clone)" suffix.
    /// </summary>
    static GameObject Prefab(string path, params Type[] components)
    {
        return Resources.Register(path, new GameObject(path, components));
    }

    [Fact]
    public void Rotate_SpinsAHundredDegreesASecondAboutY()
    {
        // One second at 100 degrees per second gives a y angle of 100, checked to one decimal
        // place.
        Do("new Spinner", "add Spinner Rotate", "run 1");

        Assert.Equal(100f, Obj("Spinner").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void FlyDemo_SwingsLocalZByCosineOfTimeOverSpeed()
    {
        Do("new Bird", "set Bird Transform.position 5,5,5",
           "add Bird FlyDemo", "set Bird FlyDemo.Speed 2", "set Bird FlyDemo.Height 3", "run 1");

        // The expected z is Height × cos(time / Speed) = 3 × cos(1 / 2) ≈ 2.633. The expected x
        // and y are zero even though the bird started at 5,5,5, so the test requires the script to
        // overwrite the whole position rather than add an offset to it.
        AssertNear(new Vector3(0f, 0f, 3f * Mathf.Cos(0.5f)), Obj("Bird").transform.localPosition);
    }

    [Fact]
    public void Limit_PullsACarPastTheRightEdgeBackAndKeepsOnlyForwardSpeed()
    {
        // The car starts at x = 8, past the right edge, with sideways speed 2, upward speed 1 and
        // forward speed 10.
        Do("new Car", "add Car Rigidbody", "add Car Limit",
           "set Car Transform.position 8,0,0", "set Car Rigidbody.velocity 2,1,10", "run 1");

        var car = Obj("Car");
        // After one second the car must sit just inside 7.5, and only the forward component of its
        // velocity may remain.
        Assert.InRange(car.transform.position.x, 7.35f, 7.5f);
        Assert.Equal(new Vector3(0f, 0f, 10f), car.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void Limit_MirrorsOnTheLeftEdgeAndLeavesTheRoadAlone()
    {
        // Left mirrors the right-edge case: it starts at -9 moving further left. Middle starts at
        // the origin as the control case.
        Do("new Left", "add Left Rigidbody", "add Left Limit",
           "set Left Transform.position -9,0,0", "set Left Rigidbody.velocity -2,0,5",
           "new Middle", "add Middle Rigidbody", "add Middle Limit",
           "set Middle Rigidbody.velocity 2,0,5", "run 1");

        Assert.InRange(Obj("Left").transform.position.x, -7.5f, -7.35f);
        Assert.Equal(new Vector3(0f, 0f, 5f), Obj("Left").GetComponent<Rigidbody>().velocity);
        // Middle's x of 2 is exactly its sideways speed of 2 over one second, and its velocity is
        // unchanged, so the limiter must not act between the edges.
        Assert.Equal(2f, Obj("Middle").transform.position.x, 3);
        Assert.Equal(new Vector3(2f, 0f, 5f), Obj("Middle").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void Depth_KeepsTheShadowAtFixedXYFollowingTheCarZ()
    {
        // The shadow takes its x and y from xPos and yPos, and its z from the car's z plus
        // zOffset. After one second at speed 10 the car is at z ≈ 10, so the shadow is expected
        // near (1, 0.5, 8).
        Do("new Car", "new Shadow", "add Car Rigidbody", "set Car Rigidbody.velocity 0,0,10",
           "add Car Depth", "set Car Depth.depth Shadow", "set Car Depth.xPos 1", "set Car Depth.yPos 0.5",
           "set Car Depth.zOffset -2", "run 1");

        AssertNear(new Vector3(1f, 0.5f, Obj("Car").transform.position.z - 2f), Obj("Shadow").transform.position);
        Assert.Equal(10f, Obj("Car").transform.position.z, 2);
    }

    [Fact]
    public void Distance_IsTheStraightLineDistanceOverAHundred()
    {
        // Start stays at the origin, so the car at (0, 300, 400) is 500 units away (a 3-4-5
        // triangle), and 500 / 100 gives the expected distance of 5.
        Do("new Start", "new Car", "set Car Transform.position 0,300,400",
           "add Car Distance", "set Car Distance.startPoint Start", "set Car Distance.carObject Car", "run 0.1");

        Assert.Equal(5f, Obj("Car").GetComponent<Distance>().distance, 3);
    }

    [Fact]
    public void Shoot_RightShiftFiresABulletThatFliesForwardThenIsRemoved()
    {
        // The bullet prefab must be registered before the Gun's bulletPrefab field refers to it by
        // name.
        Prefab("Bullet", typeof(Boollet));
        Do("new Gun", "set Gun Transform.position 1,2,3", "add Gun Shoot", "set Gun Shoot.bulletPrefab Bullet",
           "run 0.1", "key RightShift", "run 1");

        var bullet = Assert.Single(Roots("Bullet(Clone)"));
        Assert.Equal(1f, bullet.transform.position.x, 3);
        Assert.Equal(2f, bullet.transform.position.y, 3);
        // The expected z is 3 + 49 × 0.02 × 10 = 12.8, that is, 49 steps of 0.02 s at 10 units per
        // second in the second after the key press. The bullet's x and y stay at the gun's 1 and
        // 2.
        Assert.Equal(3f + 49 * 0.02f * 10f, bullet.transform.position.z, 2);

        // After a further 2.5 s, 3.5 s since firing, no clone may remain.
        Do("run 2.5");
        Assert.Empty(Roots("Bullet(Clone)"));
    }

    [Fact]
    public void Boollet_IsRemovedOnlyWhenLeavingASpawnedTrafficCar()
    {
        // The traffic object is named exactly like a spawned clone, so its quoted name contains
        // spaces and parentheses. The plain Wall collider is the control case.
        Do("new Bullet", "add Bullet Boollet", "new Wall", "add Wall BoxCollider",
           "new \"Monster (Highway)(Clone)\"", "add \"Monster (Highway)(Clone)\" BoxCollider", "run 0.1");
        var bullet = Obj("Bullet");

        // The exit messages are sent directly, and the 0.02 s run lets Unity's deferred Destroy
        // take effect. Assert.True(bullet) relies on UnityEngine.Object's bool conversion, which
        // turns false once the object is destroyed.
        Engine.Message(bullet, "OnCollisionExit", new Collision(Obj("Wall").GetComponent<Collider>(), Vector3.zero));
        Do("run 0.02");
        Assert.True(bullet);

        Engine.Message(bullet, "OnCollisionExit", new Collision(Obj("Monster (Highway)(Clone)").GetComponent<Collider>(), Vector3.zero));
        Do("run 0.02");
        Assert.False(bullet);
    }

    [Fact]
    public void DelegateExample_AKeyFiresLogsAndShowsTheBulletsLeft()
    {
        Do("new Count", "add Count Text", "new Gun", "add Gun delegateExample",
           "set Gun delegateExample.bulletCount Count", "set Gun delegateExample.bulletCounter 1", "run 0.1");

        // Only the logs raised during the key press and the following frame are captured.
        var logs = LogsOf(() => Do("key A", "run 0.02"));

        Assert.Contains("Fire", logs);
        // Starting from one bullet, a single shot must bring the counter to 0 and write "0" to the
        // Text.
        Assert.Equal(0, Obj("Gun").GetComponent<delegateExample>().bulletCounter);
        Assert.Equal("0", Obj("Count").GetComponent<Text>().text);
    }

    [Fact]
    public void DelegateExample_NeedsAKeyAndABulletToFire()
    {
        Do("new Count", "add Count Text", "new Gun", "add Gun delegateExample",
           "set Gun delegateExample.bulletCount Count", "set Gun delegateExample.bulletCounter 0");

        // Here the startup run is also captured, so that neither startup nor the key press may log
        // "Fire" when the bullet count is zero.
        var logs = LogsOf(() => Do("run 0.1"));
        // Before any key is pressed the label is untouched. The ?? treats a null text the same as
        // an empty one.
        Assert.Equal("", Obj("Count").GetComponent<Text>().text ?? "");

        logs.AddRange(LogsOf(() => Do("key A", "run 0.02")));
        Assert.DoesNotContain("Fire", logs);
        // Pressing A with no bullets still writes "0" to the label, even though nothing fires.
        Assert.Equal("0", Obj("Count").GetComponent<Text>().text);
    }

    [Fact]
    public void GetCubeInfoTest_SpawnsAsteroidsAboveTheBoxThenRemovesItself()
    {
        // A Rock prefab without components is enough for GetCubeInfoTest to instantiate. The box
        // at (10, 0, 20) with scale 10×2×6 spans x 5–15 and z 17–23.
        Prefab("Rock");
        Do("new Box", "set Box Transform.position 10,0,20", "set Box Transform.localScale 10,2,6", "new Center",
           "add Box GetCubeInfoTest", "set Box GetCubeInfoTest.centerPoint Center", "set Box GetCubeInfoTest.Astroids Rock",
           "set Box GetCubeInfoTest.minAstroidRange 3", "set Box GetCubeInfoTest.maxAstroidRange 4",
           "set Box GetCubeInfoTest.minDirectionRange 30", "set Box GetCubeInfoTest.maxDirectionRange 30",
           "set Box GetCubeInfoTest.timeToNextAstroid 0.5", "run 0.3");

        // The centre point is moved to y = 2, the box's y of 0 plus its y scale of 2, while x and
        // z stay at the box's centre.
        AssertNear(new Vector3(10f, 2f, 20f), Obj("Center").transform.position);
        // With timeToNextAstroid at 0.5, exactly one rock must exist after 0.3 s.
        Assert.Single(Roots("Rock(Clone)"));

        Do("run 2");
        var rocks = Roots("Rock(Clone)");
        // With minAstroidRange 3 and maxAstroidRange 4, exactly three rocks are expected after 2.3
        // s. Each one lies within the box's x and z extents at the centre height, and has a z
        // rotation of 30, because the minimum and maximum direction are both 30.
        Assert.Equal(3, rocks.Length);
        foreach (var rock in rocks)
        {
            Assert.InRange(rock.transform.position.x, 5f, 15f);
            Assert.Equal(2f, rock.transform.position.y, 3);
            Assert.InRange(rock.transform.position.z, 17f, 23f);
            Assert.Equal(30f, rock.transform.eulerAngles.z, 1);
        }
        // The box is expected to have destroyed itself, so the lookup returns null.
        Assert.Null(Obj("Box"));
    }

    [Fact]
    public void SampleAI_AimsThePuckFrontAtTheBallBackWhenBehindIt()
    {
        // The puck at z = -5 is behind the ball at the origin, and the goal at z = 10 is on the
        // far side.
        Do("new Puck", "set Puck Transform.position 0,0,-5", "new Ball", "new Goal", "set Goal Transform.position 0,0,10",
           "new A", "new B", "new C", "new D", "new Hit", "new Hit1", "new Hit2",
           "add Puck SampleAI", "set Puck SampleAI.puck Puck", "set Puck SampleAI.ball Ball", "set Puck SampleAI.goalCenter Goal",
           "set Puck SampleAI.gA A", "set Puck SampleAI.gB B", "set Puck SampleAI.gC C", "set Puck SampleAI.gD D",
           "set Puck SampleAI.HitPoint Hit", "set Puck SampleAI.puckHit1 Hit1", "set Puck SampleAI.puckHit2 Hit2", "run 0.02");

        // Hit is expected 0.5 behind the ball, on the side away from the goal. The two points at
        // (±√6/5, 0, -0.1) are also 0.5 from the ball, since 6/25 + 0.01 = 0.25. Hit1 and Hit2 sit
        // 0.5 before and after the puck along the same line.
        float tangent = Mathf.Sqrt(6f) / 5f;
        AssertNear(new Vector3(0f, 0f, -0.5f), Obj("Hit").transform.position);
        AssertNear(new Vector3(tangent, 0f, -0.1f), Obj("C").transform.position);
        AssertNear(new Vector3(-tangent, 0f, -0.1f), Obj("D").transform.position);
        AssertNear(new Vector3(0f, 0f, -4.5f), Obj("Hit1").transform.position);
        AssertNear(new Vector3(0f, 0f, -5.5f), Obj("Hit2").transform.position);
    }

    [Fact]
    public void SampleAI_GivesNoShotWhenThePuckIsOnTheGoalSide()
    {
        // The puck at z = 5 lies between the ball and the goal. Three markers are placed at
        // (9,9,9) first, so that ending at the origin shows they were moved rather than left where
        // they were.
        Do("new Puck", "set Puck Transform.position 0,0,5", "new Ball", "new Goal", "set Goal Transform.position 0,0,10",
           "new A", "new B", "new C", "new D", "new Hit", "new Hit1", "new Hit2",
           "set Hit Transform.position 9,9,9", "set Hit1 Transform.position 9,9,9", "set C Transform.position 9,9,9",
           "add Puck SampleAI", "set Puck SampleAI.puck Puck", "set Puck SampleAI.ball Ball", "set Puck SampleAI.goalCenter Goal",
           "set Puck SampleAI.gA A", "set Puck SampleAI.gB B", "set Puck SampleAI.gC C", "set Puck SampleAI.gD D",
           "set Puck SampleAI.HitPoint Hit", "set Puck SampleAI.puckHit1 Hit1", "set Puck SampleAI.puckHit2 Hit2", "run 0.1");

        Assert.Equal(Vector3.zero, Obj("Hit").transform.position);
        Assert.Equal(Vector3.zero, Obj("Hit1").transform.position);
        Assert.Equal(Vector3.zero, Obj("C").transform.position);
    }

    [Fact]
    public void StadiumCrowd_StepsTheSheetAcrossColumnsThenDownRows()
    {
        // The material is registered so that the test can read its mainTextureOffset directly.
        // With 4 columns and 2 rows, each cell is 0.25 wide and 0.5 tall.
        var crowd = Resources.Register("CrowdMaterial", new Material(new Shader()));
        Do("new Stand", "add Stand StadiumCrowd", "set Stand StadiumCrowd.columnCount 4", "set Stand StadiumCrowd.rowCount 2",
           "set Stand StadiumCrowd.speedFrame 100", "set Stand StadiumCrowd.materials CrowdMaterial",
           "set Stand StadiumCrowd.canAnimate true", "run 0.35");

        // After 0.35 s the sheet shows the third column of the first row (x = 2 × 0.25).
        Assert.Equal(new Vector2(0.5f, 0f), crowd.mainTextureOffset);
        Do("run 0.2");
        // By 0.55 s it has passed the fourth column and wrapped to the first column of the second
        // row (y = 0.5).
        Assert.Equal(new Vector2(0f, 0.5f), crowd.mainTextureOffset);
    }

    [Fact]
    public void StadiumCrowd_StoppedAnimationRunsOnToTheFirstCellAndRests()
    {
        var crowd = Resources.Register("CrowdMaterial", new Material(new Shader()));
        // Animation is switched off at 0.55 s.
        Do("new Stand", "add Stand StadiumCrowd", "set Stand StadiumCrowd.columnCount 4", "set Stand StadiumCrowd.rowCount 2",
           "set Stand StadiumCrowd.speedFrame 100", "set Stand StadiumCrowd.materials CrowdMaterial",
           "set Stand StadiumCrowd.canAnimate true", "run 0.55", "set Stand StadiumCrowd.canAnimate false", "run 0.25");

        // 0.25 s after being switched off, the sheet is still stepping: it shows the third column
        // of the second row.
        Assert.Equal(new Vector2(0.5f, 0.5f), crowd.mainTextureOffset);
        Do("run 1");
        // After another second it has reached the first cell, and the final 0.35 s run confirms
        // that it stays there.
        Assert.Equal(Vector2.zero, crowd.mainTextureOffset);
        Do("run 0.35");
        Assert.Equal(Vector2.zero, crowd.mainTextureOffset);
    }

    [Fact]
    public void HighwayObjectsController_SwitchedOffTogglesHideTheirObjects()
    {
        // Obstacle, fire, smoke and plant objects are not assigned to any field, and two of them
        // appear twice. Every root except Road must end hidden, so every match must be switched
        // off, not only the first. Chunks and gauges come through the controller's fields.
        Do("new obstacle", "new obstacle", "new ps_fire", "new ps_fire", "new ps_Smoke", "new Plants",
           "new Chunks", "new Gauge1", "new Gauge2", "new Road", "add Road HighwayObjectsController",
           "set Road HighwayObjectsController._chunks Chunks", "set Road HighwayObjectsController._gauges Gauge1,Gauge2",
           "run 0.1");
        Assert.All(Engine.Roots(), r => Assert.True(r.activeSelf));

        Do("set Road HighwayObjectsController.holes false", "set Road HighwayObjectsController.smokes false",
           "set Road HighwayObjectsController.plants false", "set Road HighwayObjectsController.chunks false",
           "set Road HighwayObjectsController.gauges false", "run 0.1");

        Assert.All(Engine.Roots().Where(r => r.name != "Road"), r => Assert.False(r.activeSelf));
    }

    [Fact]
    public void HighwayObjectsController_EverythingComesBackWhenSwitchedOnAgain()
    {
        var flags = new[] { "holes", "smokes", "plants", "chunks", "gauges" };
        Do("new Chunks", "new Gauge1", "new obstacle", "new ps_fire", "new ps_Smoke", "new Plants", "new Road", "add Road HighwayObjectsController",
           "set Road HighwayObjectsController._chunks Chunks", "set Road HighwayObjectsController._gauges Gauge1");
        // All five flags are switched off in one batch. The Plants check confirms this pass took
        // effect before they are switched back on.
        Do(flags.Select(f => "set Road HighwayObjectsController." + f + " false").Append("run 0.1").ToArray());
        Assert.False(Obj("Plants").activeSelf);
        Do(flags.Select(f => "set Road HighwayObjectsController." + f + " true").Append("run 0.02").ToArray());

        // A single 0.02 s run after switching on must be enough to restore every root.
        Assert.All(Engine.Roots(), r => Assert.True(r.activeSelf));
    }

    [Fact]
    public void ChunkRemover_PlayerHidesTheChunkGroupAndClearsTheHoles()
    {
        // The trigger is a child of ChunkGroup, and HoleMaker starts with two child holes.
        // Entering as a TrafficCar must change nothing.
        Do("new ChunkGroup", "new ChunkGroup/Trigger", "add ChunkGroup/Trigger ChunkRemover",
           "new HoleMaker", "new HoleMaker/Hole1", "new HoleMaker/Hole2",
           "set ChunkGroup/Trigger ChunkRemover.holeMaker HoleMaker",
           "new Traffic", "tag Traffic TrafficCar", "new Car", "tag Car Player", "run 0.1",
           "trigger ChunkGroup/Trigger Traffic", "run 0.02");
        Assert.True(Obj("ChunkGroup").activeSelf);
        Assert.Equal(2, Obj("HoleMaker").transform.childCount);

        // Only the Player tag hides the trigger's parent group. It also leaves HoleMaker with no
        // children once the frame has run.
        Do("trigger ChunkGroup/Trigger Car", "run 0.02");
        Assert.False(Obj("ChunkGroup").activeSelf);
        Assert.Equal(0, Obj("HoleMaker").transform.childCount);
    }

    [Fact]
    public void RoadRemover_PlayerRemovesThePassedRoadAndTheTrigger()
    {
        // Same pattern as the chunk test: a TrafficCar entering leaves both objects in place.
        Do("new Road1", "new Remover", "add Remover RoadRemover", "set Remover RoadRemover.road Road1",
           "new Traffic", "tag Traffic TrafficCar", "new Car", "tag Car Player", "run 0.1",
           "trigger Remover Traffic", "run 0.02");
        Assert.NotNull(Obj("Road1"));
        Assert.NotNull(Obj("Remover"));

        // The Player entering destroys both the referenced road and the remover's own object, so
        // both lookups return null.
        Do("trigger Remover Car", "run 0.02");
        Assert.Null(Obj("Road1"));
        Assert.Null(Obj("Remover"));
    }

    [Fact]
    public void TestExplosion_PlayerEnteringActivatesEveryPrefab()
    {
        // Both prefabs start inactive, and the TrafficCar entering must not activate them.
        Do("new Fire1", "new Fire2", "active Fire1 off", "active Fire2 off",
           "new Zone", "add Zone testExplosion", "set Zone testExplosion.prefabs Fire1,Fire2",
           "new Traffic", "tag Traffic TrafficCar", "new Car", "tag Car Player", "run 0.1",
           "trigger Zone Traffic", "run 0.02");
        Assert.False(Obj("Fire1").activeSelf);

        // The Player entering must activate every entry in the prefabs array.
        Do("trigger Zone Car", "run 0.02");
        Assert.True(Obj("Fire1").activeSelf);
        Assert.True(Obj("Fire2").activeSelf);
    }

    [Fact]
    public void CarSideParticleEffect_SparksShowWhileATrafficCarIsAlongside()
    {
        // The sparks start inactive. The untagged Wall entering is the control case.
        Do("new Sparks", "add Sparks ParticleSystem", "active Sparks off",
           "new Side", "add Side CarSideParticleEffect", "set Side CarSideParticleEffect.sideParticle Sparks",
           "new Wall", "new Traffic", "tag Traffic TrafficCar", "run 0.1",
           "trigger Side Wall", "run 0.02");
        Assert.False(Obj("Sparks").activeSelf);

        // A TrafficCar entering activates the sparks and starts them playing.
        Do("trigger Side Traffic", "run 0.02");
        Assert.True(Obj("Sparks").activeSelf);
        Assert.True(Obj("Sparks").GetComponent<ParticleSystem>().isPlaying);

        // The exit message is sent directly, and the sparks must be hidden again afterwards.
        Engine.Message(Obj("Side"), "OnTriggerExit", Obj("Traffic").GetComponent<Collider>());
        Do("run 0.02");
        Assert.False(Obj("Sparks").activeSelf);
    }

    [Fact]
    public void Damage_SecondHitStartsTheLightSmokeAndTheFourthSwapsInTheHeavy()
    {
        // Both smoke systems start inactive, and the first DamageCar call must change neither.
        Do("new Car", "new Car/Smoke1", "add Car/Smoke1 ParticleSystem", "active Car/Smoke1 off",
           "new Car/Smoke2", "add Car/Smoke2 ParticleSystem", "active Car/Smoke2 off",
           "add Car Damage", "set Car Damage.damageSmoke1 Car/Smoke1", "set Car Damage.damageSmoke2 Car/Smoke2", "run 0.1",
           "call Car Damage.DamageCar", "run 0.02");
        Assert.False(Obj("Car/Smoke1").activeSelf);

        // The second call shows and plays the light smoke while the heavy smoke stays hidden.
        Do("call Car Damage.DamageCar", "run 0.02");
        Assert.True(Obj("Car/Smoke1").activeSelf);
        Assert.True(Obj("Car/Smoke1").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Obj("Car/Smoke2").activeSelf);

        // The third and fourth calls hide the light smoke and leave the heavy smoke playing.
        Do("call Car Damage.DamageCar", "call Car Damage.DamageCar", "run 0.02");
        Assert.False(Obj("Car/Smoke1").activeSelf);
        Assert.True(Obj("Car/Smoke2").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void DamagedCarPrefabHandler_EnablingHidesPartsAtTheirStartPosesAndShowsThemInTurn()
    {
        // The parts start at x = 1, 2 and 3, and the markers are assigned as positions.
        Do("new Wreck", "new Wreck/Part1", "new Wreck/Part2", "new Wreck/Part3",
           "set Wreck/Part1 Transform.position 1,0,0", "set Wreck/Part2 Transform.position 2,0,0",
           "set Wreck/Part3 Transform.position 3,0,0", "new Marks", "new Marks/M1", "new Marks/M2", "new Marks/M3",
           "add Wreck DamagedCarPrefabHandler", "set Wreck DamagedCarPrefabHandler.objects Wreck/Part1,Wreck/Part2,Wreck/Part3",
           "set Wreck DamagedCarPrefabHandler.positions Marks/M1,Marks/M2,Marks/M3", "run 0.2");
        // At 0.2 s the first part is still hidden. By 0.4 s it is shown while the second is not,
        // and by 1.0 s the third is shown.
        Assert.False(Obj("Wreck/Part1").activeSelf);

        Do("run 0.2");
        Assert.True(Obj("Wreck/Part1").activeSelf);
        Assert.False(Obj("Wreck/Part2").activeSelf);

        Do("run 0.6");
        Assert.True(Obj("Wreck/Part3").activeSelf);

        // Part2 is moved away and the wreck is disabled and enabled again. Part2 must then be
        // hidden and back at (2, 0, 0), its pose at the first enable, not a marker position.
        Do("set Wreck/Part2 Transform.position 50,0,0", "active Wreck off", "run 0.02", "active Wreck on", "run 0.1");
        Assert.False(Obj("Wreck/Part2").activeSelf);
        AssertNear(new Vector3(2f, 0f, 0f), Obj("Wreck/Part2").transform.position);
    }

    [Fact]
    public void ProjectorRotation_PointsDownFollowingOnlyTheRootYaw()
    {
        // The root is pitched by 20 and turned 45 degrees about y.
        Do("new Car", "set Car Transform.eulerAngles 20,45,0", "new Car/Projector",
           "add Car/Projector OBDAVIO_ProjectorRotation", "run 0.1");

        var projector = Obj("Car/Projector").transform;
        // The projector looks straight down, and its up vector follows only the 45 degree yaw,
        // giving (√0.5, 0, √0.5). The root's pitch has no effect.
        AssertNear(new Vector3(0f, -1f, 0f), projector.forward);
        AssertNear(new Vector3(Mathf.Sqrt(0.5f), 0f, Mathf.Sqrt(0.5f)), projector.up);
    }

    [Fact]
    public void InstanceManager_CountsSecondsFromAwake()
    {
        Do("new Managers", "add Managers InstanceManager", "run 3.5");

        var manager = Obj("Managers").GetComponent<InstanceManager>();
        // The static Instance must be this very component.
        Assert.Same(manager, InstanceManager.Instance);
        // After 3.5 s of running, the test expects a count of 4, not 3.
        Assert.Equal(4, manager.now);
    }

    [Fact]
    public void ScreenSleepTimeoutController_LetsTheScreenSleepOnlyAfterInitialAndTimeout()
    {
        Do("new Managers", "add Managers InstanceManager", "new Screen", "add Screen ScreenSleepTimeoutController",
           "set Screen ScreenSleepTimeoutController.sleepTimeOut 5", "run 10");
        // Without a call to initial, even 10 s does not let the screen sleep.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Do("call Screen ScreenSleepTimeoutController.initial", "run 4");
        // 4 s after initial is still under the 5 s timeout.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Do("run 3");
        // 3 s more, 7 s in all, passes the timeout, and sleep returns to the system setting.
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }
}
