/*
 * Tests the visual-effect and small scene helper components one at a time. Each test builds its
 * own objects in the fresh scene from the base constructor, advances the simulated clock with
 * Host.Run or Host.Frame, and then checks transforms, activity or destruction. Timing checks look
 * at a boundary from both sides, so they catch a step that happens too early as well as one that
 * happens too late. The one static flag changed, CFX_Demo_RotateCamera.rotating, is restored in a
 * finally block because later tests share the engine.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void ShurikenEffectIsDestroyedOrOnlyDeactivatedAtTheCheckAfterItsAndItsChildrensParticlesStop()
    {
        // Runs the same timeline twice, once with OnlyDeactivate off and once with it on, so both
        // outcomes face identical particle lifetimes.
        foreach (bool onlyDeactivate in new[] { false, true })
        {
            var effect = new GameObject("Effect").AddComponent<CFX_AutoDestructShuriken>();
            effect.OnlyDeactivate = onlyDeactivate;
            GameObject g = effect.gameObject;
            // A child system is added so the check has to wait for the children's particles as
            // well as the root's own.
            ParticleSystem sparks = MatchScene.Child(g, "Sparks").AddComponent<ParticleSystem>();
            g.GetComponent<ParticleSystem>().Play();
            sparks.Play();
            Host.Run(0.8f);
            g.GetComponent<ParticleSystem>().Stop();
            // With only the root stopped and the child still playing, the object must survive 0.3
            // s.
            Host.Run(0.3f);
            Assert.True(g != null && g.activeSelf);
            sparks.Stop();
            // Both systems are now stopped, but 0.3 s is still short of the check, so the object
            // must still stand.
            Host.Run(0.3f);
            Assert.True(g != null && g.activeSelf);
            // The extra 0.2 s, 0.5 s after the last stop, crosses the check. With onlyDeactivate
            // false the object is destroyed and compares equal to null through Unity's overloaded
            // ==. With it true the object is kept.
            Host.Run(0.2f);
            Assert.Equal(onlyDeactivate, g != null);
            // The && short-circuits, so activeSelf is never read on the destroyed object in the
            // destroy pass.
            Assert.False(onlyDeactivate && g.activeSelf);
        }
    }

    [Fact]
    public void EffectDestroysItselfOnceItsLastChildIsGone()
    {
        var effect = new GameObject("Effect");
        effect.AddComponent<CFX_AutodestructWhenNoChildren>();
        GameObject spark = MatchScene.Child(effect, "Spark");
        // The component first runs while its child still exists.
        Host.Run(0.1f);
        // Object.Destroy takes effect at the end of the frame, so the child is gone only after the
        // next Host.Frame.
        Object.Destroy(spark);
        Host.Frame();
        // One frame after the child goes, the effect is still there; its own removal is expected
        // one frame later.
        Assert.True(effect != null);
        Host.Frame();
        Assert.True(effect == null);
    }

    [Fact]
    public void RandomDirTurnsTheObjectWithinItsBoundsAtAwake()
    {
        var g = new GameObject("Effect");
        // Created inactive so that min and max are set before Awake. SetActive(true) then triggers
        // the random turn at once, with no frame needed.
        g.SetActive(false);
        var dir = g.AddComponent<CFX_Demo_RandomDir>();
        dir.min = new Vector3(10, 20, 30);
        dir.max = new Vector3(40, 50, 60);
        g.SetActive(true);
        Vector3 angles = g.transform.eulerAngles;
        Assert.InRange(angles.x, 10, 40);
        Assert.InRange(angles.y, 20, 50);
        Assert.InRange(angles.z, 30, 60);
    }

    [Fact]
    public void DemoCameraCirclesItsCentreWhileRotatingIsOn()
    {
        // The camera starts 10 units along +x from the centre (0,0,5). At 90 degrees a second, one
        // second is a quarter turn about the vertical axis: offset (10,0,0) becomes (0,0,-10),
        // giving (0,2,-5) at the same height and a yaw of 90.
        var center = new GameObject("Center");
        center.transform.position = new Vector3(0, 0, 5);
        var camera = new GameObject("Camera").AddComponent<CFX_Demo_RotateCamera>();
        camera.transform.position = new Vector3(10, 2, 5);
        camera.rotationCenter = center.transform;
        camera.speed = 90;
        Host.Run(1);
        // Unity's Vector3 and Quaternion == allow a small tolerance, so float drift over the
        // frames does not fail these checks.
        Assert.True(camera.transform.position == new Vector3(0, 2, -5));
        Assert.True(camera.transform.rotation == Quaternion.Euler(0, 90, 0));
        // rotating is static, so the finally block restores it to keep later tests from starting
        // with a frozen camera.
        CFX_Demo_RotateCamera.rotating = false;
        try
        {
            Host.Run(1);
            Assert.True(camera.transform.position == new Vector3(0, 2, -5));
        }
        finally { CFX_Demo_RotateCamera.rotating = true; }
    }

    [Fact]
    public void InspectorHelpUnlockMenuClearsLocked()
    {
        var help = new GameObject("Help").AddComponent<CFX_InspectorHelp>();
        help.Locked = true;
        // The menu method is found by its ContextMenu label, searching public and non-public
        // instance methods. Single fails if no method or more than one carries that label.
        typeof(CFX_InspectorHelp).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == "Unlock editing").Invoke(help, null);
        Assert.False(help.Locked);
    }

    [Fact]
    public void UIElementKeepsItsStartRotationAndWorldOffsetWhileItsTankTurnsAndMoves()
    {
        var tank = new GameObject("Tank");
        tank.transform.position = new Vector3(1, 0, 2);
        GameObject bar = MatchScene.Child(tank, "HealthCanvas");
        bar.transform.localPosition = new Vector3(0, 3, 1);
        bar.transform.localRotation = Quaternion.Euler(90, 0, 0);
        bar.AddComponent<UIDirectionControl>();
        // The first frame lets UIDirectionControl record the start rotation and the world offset
        // (0,3,1) between tank (1,0,2) and bar (1,3,3).
        Host.Frame();
        tank.transform.rotation = Quaternion.Euler(0, 90, 0);
        tank.transform.position = new Vector3(5, 0, -4);
        Host.Frame();
        // Plain parenting after the 90 degree turn would put the bar at (6,3,-4) with a turned
        // rotation. The expected (5,3,-3) is the new tank position plus the unchanged offset.
        Assert.True(bar.transform.position == new Vector3(5, 3, -3));
        Assert.True(bar.transform.rotation == Quaternion.Euler(90, 0, 0));
    }

    [Fact]
    public void ChatPanelSlidesOutToItsLimitParksTheButtonThereAndSlidesBack()
    {
        var canvas = new GameObject("Canvas");
        GameObject panel = MatchScene.Child(canvas, "Chat");
        panel.transform.localPosition = new Vector3(-370, 100, 0);
        var drag = panel.AddComponent<DragChat>();
        drag.speed = 299;
        drag.Button = MatchScene.Child(canvas, "ChatButton");
        // An initial frame lets DragChat start before the first toggle.
        Host.Frame();
        // The first pass slides out from -370 to -71, and the second slides back to -370.
        foreach (float limit in new[] { -71f, -370f })
        {
            float from = panel.transform.localPosition.x;
            drag.SetActive();
            Host.Frame();
            Assert.False(drag.Button.activeSelf);
            // After one frame the panel has moved 5.98 units toward the limit, which is the speed
            // 299 times 0.02. The height is already 153.3, and the button is hidden for the slide.
            Assert.True(panel.transform.localPosition == new Vector3(from + (limit > from ? 5.98f : -5.98f), 153.3f, 0));
            // The distance between the limits is 299 units, about one second at speed 299, so 1.1
            // s leaves a margin to arrive and park the button.
            Host.Run(1.1f);
            Assert.True(drag.Button.activeSelf);
            Assert.True(panel.transform.localPosition == new Vector3(limit, 153.3f, 0));
            Assert.True(drag.Button.transform.localPosition == panel.transform.localPosition);
        }
    }
}
