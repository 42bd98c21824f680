// The map's [CustomLuaClass] pieces (CameraShake, PositionCloseChecker, PositionVisibleChecker,
// TransformDetecter).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapCheckerTests : EngineTest
{
    readonly List<string> seen = new List<string>();

    [Fact]
    public void CameraShakeShakesForItsDurationThenRestsAndTurnsItselfOff()
    {
        var cam = new GameObject("camera");
        cam.transform.localPosition = new Vector3(1, 2, -10);
        var shake = cam.AddComponent<CameraShake>();
        Assert.Same(cam.transform, shake.camTransform);
        shake.shakeDuration = 0.5f;
        shake.shakeAmount = 0.3f;
        shake.decreaseFactor = 2;
        PlayerLoop.Tick(0.1f);
        // Each shake offset stays within shakeAmount of the rest position.
        Assert.InRange((cam.transform.localPosition - new Vector3(1, 2, -10)).magnitude, 0, 0.3f);
        // Duration drops by dt * decreaseFactor: 0.5 - 0.1 * 2 = 0.3.
        Assert.Equal(0.3f, shake.shakeDuration, 4);
        // Two more ticks take the duration from 0.3 to about -0.1, so it is still enabled. The
        // next tick ends the shake: duration 0, position restored, component disabled.
        Run(0.2f, 0.1f);
        Assert.True(shake.enabled);
        PlayerLoop.Tick(0.1f);
        Assert.False(shake.enabled);
        Assert.Equal(0, shake.shakeDuration);
        Assert.Equal(new Vector3(1, 2, -10), cam.transform.localPosition);

        // Enabled again where the camera rests now, it shakes around that point.
        cam.transform.localPosition = new Vector3(5, 5, -10);
        shake.shakeDuration = 1;
        shake.enabled = true;
        PlayerLoop.Tick(0.1f);
        Assert.InRange((cam.transform.localPosition - new Vector3(5, 5, -10)).magnitude, 0, 0.3f);
    }

    [Fact]
    public void CloseCheckerReportsEachCrossingOfEachRadius()
    {
        var hero = new GameObject("hero").AddComponent<PositionCloseChecker>();
        hero.Add("door", new Vector2(3, 0), 2, () => seen.Add("enter door"), () => seen.Add("exit door"));
        hero.Add("well", new Vector2(1, 0), 2, () => seen.Add("enter well"), () => seen.Add("exit well"));
        hero.Add("edge", new Vector2(0, 2), 2, () => seen.Add("enter edge"), () => seen.Add("exit edge"));
        // Distances from the origin are door 3, well 1 and edge 2. Only the well is entered on
        // Add, and the edge follows on the tick.
        Assert.Equal(new[] { "enter well" }, seen);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "enter well", "enter edge" }, seen);
        // z is ignored. From (2, 0), the door at 1 enters, the edge at about 2.83 exits and the
        // well at 1 stays.
        hero.transform.position = new Vector3(2, 0, 7);
        PlayerLoop.Tick(0.02f);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "enter well", "enter edge", "enter door", "exit edge" }, seen);
        // Removing an entered point reports its exit. The edge was already out, so its removal
        // reports nothing.
        hero.Remove("door");
        hero.Remove("edge");
        Assert.Equal("exit door", seen[4]);
        Assert.Equal(5, seen.Count);

        // Disabling exits every point still in range; entries are pooled and come back clean.
        hero.enabled = false;
        Assert.Equal("exit well", seen[5]);
        hero.enabled = true;
        hero.Add("far", new Vector2(50, 0), 1, () => seen.Add("enter far"), null);
        PlayerLoop.Tick(0.02f);
        // "far" is 50 away against radius 1, so no enter is reported.
        Assert.Equal(6, seen.Count);
    }

    [Fact]
    public void VisibleCheckerReportsPointsEnteringAndLeavingTheView()
    {
        var cam = new GameObject("camera").AddComponent<Camera>();
        cam.orthographicSize = 5;
        cam.aspect = 1.5f;
        var checker = cam.gameObject.AddComponent<PositionVisibleChecker>();
        // The height is 2 * orthographicSize = 10, and the width is 10 * aspect 1.5 = 15.
        Assert.Equal(new Vector2(15, 10), checker.viewSize);
        checker.Add("shop", new Vector2(7, 4), v => seen.Add("shop " + v));
        checker.Add("port", new Vector2(10, 0), v => seen.Add("port " + v));
        // The half view is 7.5 by 5 around the origin: shop (7, 4) is inside and port (10, 0) is
        // not. From (10, -2), shop is 6 below the top limit and leaves.
        Assert.Equal(new[] { "shop True" }, seen);
        cam.transform.position = new Vector3(5, 0, -10);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "shop True", "port True" }, seen);
        cam.transform.position = new Vector3(10, -2, -10);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "shop True", "port True", "shop False" }, seen);
        checker.Remove("port");
        Assert.Equal("port False", seen[3]);
        checker.Add("pier", new Vector2(10, -2), v => seen.Add("pier " + v));
        checker.enabled = false;
        // The pier enters on Add, and disabling reports it hidden. Port was already removed, so it
        // does not repeat.
        Assert.Equal(new[] { "pier True", "pier False" }, seen.GetRange(4, 2));
        Assert.Equal(6, seen.Count);
    }

    [Fact]
    public void DetecterReportsLocalMovesAndTurns()
    {
        var parent = new GameObject("parent");
        var go = new GameObject("thing");
        go.transform.SetParent(parent.transform, false);
        var detecter = go.AddComponent<TransformDetecter>();
        detecter.onMove += () => seen.Add("move");
        detecter.onRotate += () => seen.Add("rotate");
        PlayerLoop.Tick(0.02f);
        PlayerLoop.Tick(0.02f);
        // The first ticks report one move and one rotate, and after that only real changes are
        // reported.
        Assert.Equal(new[] { "move", "rotate" }, seen);
        parent.transform.position = new Vector3(5, 0, 0);
        PlayerLoop.Tick(0.02f);
        // Moving the parent leaves the local position unchanged, so nothing is reported.
        Assert.Equal(2, seen.Count);
        go.transform.localPosition = Vector3.one;
        PlayerLoop.Tick(0.02f);
        go.transform.localRotation = Quaternion.Euler(0, 0, 30);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { "move", "rotate", "move", "rotate" }, seen);
        Object.DestroyImmediate(go);
        // Destroying the object clears the onMove handlers.
        Assert.Null(detecter.onMove);
    }
}
