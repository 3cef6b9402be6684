/*
 * Checks the screen-dependent scripts on hand-built scenes: device class and border, rotation
 * switching, the sliding main camera, the responsive scale and position fixes, panels easing in
 * and the button carousel. Load resets the player, sets the screen, registers the test's build
 * callback as a scene named UI and runs one frame. Scenes are put together with Make and Add, and
 * each script's fields are filled through Set before that frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static AppScenes;

public class UiTests : AppTest
{
    /// <summary>Loads a scene of the test's own on the given device; its scripts are awake after.</summary>
    static void Load(int width, int height, float dpi, DeviceOrientation orientation, Action build)
    {
        Player.Reset();
        Player.SetScreen(width, height, dpi, orientation);
        SceneManager.Register("UI", build);
        SceneManager.LoadScene("UI");
        Player.Frame();
    }

    /// <summary>
    /// Builds a UI object with a RectTransform and the given component and returns that component.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();

    [Fact]
    public void SetUIClassifiesPhoneAndTablet()
    {
        // Physical size is pixels over DPI: 1080/420 ≈ 2.57 by 1920/420 ≈ 4.57 inches is
        // Smartphone M and 1536/326 ≈ 4.71 by 2048/326 ≈ 6.28 is Tablet S; tablets get border 20
        // and ClassicTv, phones 10 and Widescreen.
        foreach (var device in new[] { (1080, 1920, 420f, DeviceOrientation.Portrait, "Smartphone M", SetUI.DeviceAspectRatio.Widescreen, 10f),
                                       (1536, 2048, 326f, DeviceOrientation.Portrait, "Tablet S", SetUI.DeviceAspectRatio.ClassicTv, 20f),
                                       (2048, 1536, 264f, DeviceOrientation.LandscapeLeft, "Tablet M", SetUI.DeviceAspectRatio.ClassicTv, 20f),
                                       (1440, 2560, 490f, DeviceOrientation.Portrait, "Smartphone L", SetUI.DeviceAspectRatio.Widescreen, 10f) })
        {
            Text info = null, size = null;
            Load(device.Item1, device.Item2, device.Item3, device.Item4, () =>
            {
                info = Add<Text>("Info");
                size = Add<Text>("Size");
                Make("SetUI").AddComponent<SetUI>().Set("deviceInfo", info).Set("debugDeviceSize", size)
                    .Set("borderSmartphone", 10f).Set("borderTablet", 20f).Set("borderMonitor", 30f);
            });
            Assert.Equal(device.Item5, size.text);
            Assert.Equal((device.Item6, device.Item7), (SetUI.deviceRatio, SetUI.border));
            Assert.Contains("DPI = " + device.Item3, info.text);
            Assert.Contains("Resolution = " + device.Item1 + " x " + device.Item2 + " @ 60Hz", info.text);
            // Width and height over DPI give the physical size the info text must end with.
            Assert.EndsWith("Physical size = X: " + device.Item1 / device.Item3 + " Y: " + device.Item2 / device.Item3, info.text);
            Assert.Equal(device.Item4 == DeviceOrientation.Portrait ? SetUI.DeviceRotation.Portrait : SetUI.DeviceRotation.Landscape, SetUI.currentRotation);
        }
    }

    [Fact]
    public void RotationSwitchesObjectsCanvasesTextAndScrollbars()
    {
        CanvasScaler phone = null, tablet = null;
        GameObject landscapeOnly = null, portraitOnly = null;
        Text text = null;
        ScrollRect scroll = null;
        void Build(int width, int height, float dpi, DeviceOrientation orientation) => Load(width, height, dpi, orientation, () =>
        {
            Make("SetUI", null, typeof(SetUI));
            ScreenRotation rotation = Make("Rotation", null, typeof(ScreenRotation)).GetComponent<ScreenRotation>();
            phone = Add<CanvasScaler>("PhoneCanvas");
            tablet = Add<CanvasScaler>("TabletCanvas");
            landscapeOnly = Make("LandscapeOnly");
            portraitOnly = Make("PortraitOnly");
            Make("Manager").AddComponent<RotationManager>().Set("screenRotation", rotation).Set("canvases", new List<CanvasScaler> { phone, tablet })
                .Set("landscapeOn", new[] { landscapeOnly }).Set("portraitOn", new[] { portraitOnly })
                .Set("phoneCanvases", new[] { phone }).Set("tabletCanvases", new[] { tablet });
            text = Add<Text>("Text");
            Make("Special").AddComponent<SpecialRotationBehaviour>().Set("screenRotation", rotation).Set("text", text);
            scroll = Make("Scroll", null, typeof(ScrollRect), typeof(ScrollViewManager)).GetComponent<ScrollRect>();
        });

        Build(1080, 1920, 420, DeviceOrientation.Portrait);
        // Cleared so the next frame has to write Portrait anew.
        text.text = "";
        Player.Frame();
        Assert.Equal("Portrait", text.text);
        // On a phone only the phone canvas can be found.
        Assert.True(GameObject.Find("TabletCanvas") == null && GameObject.Find("PhoneCanvas") != null);
        Assert.True(portraitOnly.activeSelf && !landscapeOnly.activeSelf);
        // The reference resolution follows the orientation: 1080 by 1920 in portrait, 1920 by 1080
        // after the turn.
        Assert.Equal("(1080.00, 1920.00)", phone.referenceResolution.ToString());
        Assert.Equal((ScrollRect.ScrollbarVisibility.AutoHide, ScrollRect.ScrollbarVisibility.Permanent), (scroll.horizontalScrollbarVisibility, scroll.verticalScrollbarVisibility));

        // The turn updates text and objects with no extra frame.
        Player.SetScreen(1920, 1080, 420, DeviceOrientation.LandscapeLeft);
        Assert.Equal("Landscape", text.text);
        Assert.True(landscapeOnly.activeSelf && !portraitOnly.activeSelf);
        Assert.Equal("(1920.00, 1080.00)", phone.referenceResolution.ToString());

        // A 2048 by 1536 tablet in landscape keeps the tablet canvas at 1920 by 1080 and shows the
        // horizontal scrollbar always.
        Build(2048, 1536, 264, DeviceOrientation.LandscapeLeft);
        Player.Frame();
        Assert.True(GameObject.Find("PhoneCanvas") == null && GameObject.Find("TabletCanvas") != null);
        Assert.Equal("(1920.00, 1080.00)", tablet.referenceResolution.ToString());
        Assert.Equal(ScrollRect.ScrollbarVisibility.Permanent, scroll.horizontalScrollbarVisibility);
    }

    [Fact]
    public void SlideCameraDragsSnapsSavesAndReturns()
    {
        GameObject[] slides = null;
        CameraMovementSnapV2 Camera()
        {
            GameObject cam = Make("Main Camera");
            cam.tag = "MainCamera";
            // Five slides 1366 apart; with invertX a drag to the left moves the camera right, and
            // playerPrefs saves the active slide.
            return cam.AddComponent<CameraMovementSnapV2>().Set("SlidexValues", new[] { 0f, 1366f, 2732f, 4098f, 5464f })
                .Set("Slides", slides).Set("playerPrefs", true).Set("invertX", true).Set("screensaver_back_to_slide", true);
        }
        CameraMovementSnapV2 camera = null;
        Load(1920, 1080, 96, DeviceOrientation.LandscapeLeft, () =>
        {
            slides = Enumerable.Range(0, 5).Select(i => Make("Slide" + i)).ToArray();
            camera = Camera();
        });
        // With a delay of 5, six idle seconds are enough to move the camera back.
        PlayerPrefs.SetInt("screensaverdelay", 5);
        float X() => camera.transform.position.x;
        void Mouse(float x, bool held) => Player.SetMouse(new Vector3(x, 500, 0), held);
        void Drag(params float[] xs)
        {
            foreach (float x in xs)
            {
                Mouse(x, true);
                Player.Frame();
            }
        }
        void Release(float x)
        {
            Mouse(x, false);
            Player.RunFrames(60);
        }

        // Two frames pass before the breakpoint is read; 1920/1080 ≈ 1.78 gives xl.
        Player.RunFrames(2);
        Assert.Equal(("xl", 1920f / 1080f), (camera.responsiveBreakPoint, camera.screenAspect));
        // A drag from 1000 to 900 moves the camera to x 100; a release while held still returns it
        // to slide 0.
        Drag(1000, 900, 900);
        Assert.Equal(100, X());
        Release(900);
        Assert.Equal((0, 0f), (camera.activeSlide, X()));

        // A 300 drag snaps to slide 1 at 1366.
        Drag(1000, 700, 700);
        Release(700);
        Assert.Equal((1, 1366f), (camera.activeSlide, X()));

        // The mouse moves 40, then 60 more at the release, 100 in all like the first drag, yet the
        // camera goes on to slide 2; the first drag ended still.
        Drag(1000, 960);
        Release(900);
        Assert.Equal((2, 2732f), (camera.activeSlide, X()));

        // CamDrag(4) goes straight to slide 4 at 4 × 1366 = 5464; only that slide and slide 3 stay
        // active, and the index is saved.
        camera.CamDrag(4);
        Drag(500);
        Release(500);
        Assert.Equal((4, 5464f), (camera.activeSlide, X()));
        Assert.Equal(4, PlayerPrefs.GetInt("activeMainSlide"));
        Assert.Equal(new[] { false, false, false, true, true }, slides.Select(s => s.activeSelf));

        // A camera made after the old one is destroyed starts on the saved slide 4.
        UnityEngine.Object.Destroy(camera.gameObject);
        Player.Frame();
        camera = Camera();
        Player.Frame();
        Assert.Equal((4, 5464f), (camera.activeSlide, X()));

        // Six idle seconds bring slide 0; with screenSaverSlide 9, past the five slides, the next
        // wait ends on the last slide, 4.
        Player.RunSeconds(6);
        Assert.Equal((0, 0f), (camera.activeSlide, X()));
        PlayerPrefs.SetInt("screenSaverSlide", 9);
        Player.RunSeconds(6);
        Assert.Equal((4, 5464f), (camera.activeSlide, X()));

        // A portrait screen after 1.1 seconds gives breakpoint m and aspect 1080/1920.
        Player.SetScreen(1080, 1920, 420, DeviceOrientation.Portrait);
        Player.RunSeconds(1.1f);
        Assert.Equal(("m", 1080f / 1920f), (camera.responsiveBreakPoint, camera.screenAspect));

        // Without snapping and with invertX off, the camera runs on after the release the way it was dragged.
        Load(1920, 1080, 96, DeviceOrientation.LandscapeLeft, () => camera = Make("Free Camera").AddComponent<CameraMovementSnapV2>().Set("snap_slides", false));
        // The mouse covers 200 in all, yet x ends above 200 after sixty frames.
        Drag(1000, 1100);
        Release(1200);
        Assert.True(X() > 200, "x " + X());
    }

    [Fact]
    public void ResponsiveScriptsFollowTheCamerasBreakpointAndAspect()
    {
        RectTransform panel = null, child = null, item = null;
        CanvasScaler canvas = null;
        // A tagged Main Camera with the slide script is in the scene; the 2560 by 1080 screen
        // gives aspect ≈ 2.370.
        Load(2560, 1080, 96, DeviceOrientation.LandscapeLeft, () =>
        {
            Make("Main Camera", null, typeof(CameraMovementSnapV2)).tag = "MainCamera";
            panel = Make("Panel", null, typeof(RectTransform)).GetComponent<RectTransform>();
            panel.localPosition = new Vector3(100, 50, 0);
            child = Make("Child", panel, typeof(RectTransform)).GetComponent<RectTransform>();
            ResponsiveUI responsive = panel.gameObject.AddComponent<ResponsiveUI>();
            responsive.pieceType = ResponsiveUI.PieceType.TopRight;
            responsive.zMultiplyerFix = new List<float> { 0.5f };
            canvas = Add<CanvasScaler>("Canvas");
            canvas.referenceResolution = new Vector2(1920, 1080);
            item = Make("Item", canvas.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            item.anchoredPosition = new Vector2(200, 100);
            canvas.gameObject.AddComponent<ResponsiveCameraScaleUI>();
        });
        Player.RunFrames(3);

        float aspect = 2560f / 1080f;
        // The panel scales to 1/1.05² ≈ 0.907.
        Assert.Equal(1 / (1.05f * 1.05f), panel.localScale.x, 4);
        // With aspect − 1.778 ≈ 0.592, the correction is 0.592 × (255.2 − 200) ≈ 32.7, so the
        // panel moves from x 100 to about 67.3 and the child, at factor 0.5, sits at world x ≈
        // 16.35.
        float correction = (aspect - 1.778f) * 2.2f * 116 + (aspect - 1.778f) * -200;
        Assert.Equal(100 - correction, panel.localPosition.x, 2);
        Assert.Equal(0.5f * correction, child.position.x, 2);
        // The canvas factor is 0.907 + 0.592/2 ≈ 1.203, giving a reference width near 2310 and an
        // item x near 240.6.
        float scale = 1 / (1.05f * 1.05f) + (aspect - 1.778302f) / 2;
        Assert.Equal(1920 * scale, canvas.referenceResolution.x, 2);
        Assert.Equal(200 * scale, item.anchoredPosition.x, 2);
    }

    [Fact]
    public void PanelStartsOffScreenAndEasesIn()
    {
        Func<RectTransform, float> top = r => r.offsetMax.y, bottom = r => r.offsetMin.y, right = r => r.offsetMax.x;
        // On a 1920 by 1080 canvas with givenPercent 0.4, a panel starts a screen off its edge and
        // a partial one ends 0.4 of the screen in: −1080 + 432 = −648 at the top, 1080 − 432 = 648
        // at the bottom, −1920 + 768 = −1152 on the right; the left-to-right partial panel instead
        // starts at 768 and ends at 0.
        foreach (var (direction, format, edge, start, end) in new[]
        {
            (PanelMovement.MovementDirection.BotTop, PanelMovement.PanelFormat.Fullscreen, top, -1080f, 0f),
            (PanelMovement.MovementDirection.BotTop, PanelMovement.PanelFormat.GivenPercent, top, -1080f, -648f),
            (PanelMovement.MovementDirection.TopBot, PanelMovement.PanelFormat.Fullscreen, bottom, 1080f, 0f),
            (PanelMovement.MovementDirection.TopBot, PanelMovement.PanelFormat.GivenPercent, bottom, 1080f, 648f),
            (PanelMovement.MovementDirection.RightLeft, PanelMovement.PanelFormat.Fullscreen, right, -1920f, 0f),
            (PanelMovement.MovementDirection.RightLeft, PanelMovement.PanelFormat.GivenPercent, right, -1920f, -1152f),
            (PanelMovement.MovementDirection.LeftRight, PanelMovement.PanelFormat.Fullscreen, right, 1920f, 0f),
            (PanelMovement.MovementDirection.LeftRight, PanelMovement.PanelFormat.GivenPercent, right, 768f, 0f),
        })
        {
            PanelMovement movement = null;
            Load(1920, 1080, 96, DeviceOrientation.LandscapeLeft, () =>
            {
                CanvasScaler canvas = Add<CanvasScaler>("Canvas");
                canvas.referenceResolution = new Vector2(1920, 1080);
                movement = Add<PanelMovement>("Panel", canvas.transform);
                movement.panel = format;
                movement.direction = direction;
                movement.givenPercent = 0.4f;
            });
            // One more frame puts the panel at its start before the speed is set.
            Player.Frame();
            RectTransform panel = movement.GetComponent<RectTransform>();
            Assert.Equal(start, edge(panel), 2);
            // Sixty frames at speed 0.5 reach the end within two decimals.
            movement.movementSpeed = 0.5f;
            Player.RunFrames(60);
            Assert.Equal(end, edge(panel), 2);
        }
    }

    /// <summary>
    /// Content x values to try and the button each must latch, for five and for four buttons 180
    /// apart.
    /// </summary>
    [Theory]
    [InlineData(5, new[] { 360f, 0f, -360f }, new[] { 0, 2, 4 })]
    [InlineData(4, new[] { 270f, 90f, -90f, -270f }, new[] { 0, 1, 2, 3 })]
    public void CarouselLatchesOntoTheNearestButton(int count, float[] contentX, int[] expected)
    {
        List<int> clicked = new List<int>();
        ScrollRectManager manager = null;
        RectTransform content = null;
        Button[] buttons = new Button[count];
        Load(1920, 1080, 96, DeviceOrientation.LandscapeLeft, () =>
        {
            GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(Canvas));
            GameObject scroll = Make("Scroll", canvas.transform, typeof(RectTransform), typeof(ScrollRect));
            content = Make("Content", scroll.transform, typeof(RectTransform)).GetComponent<RectTransform>();
            for (int i = 0; i < count; i++)
            {
                int number = i;
                buttons[i] = Add<Button>("Button" + i, content);
                buttons[i].onClick.AddListener(() => clicked.Add(number));
            }
            manager = scroll.AddComponent<ScrollRectManager>().Set("buttons", buttons).Set("startingButton", 1).Set("distance", 180f)
                .Set("tweenSpeed", 20f).Set("content", content).Set("minVelocity", 2f);
        });
        Assert.True(Player.RunUntil(() => Player.idle));
        // Content width is (count + 3.5) × 180, 1530 for five buttons and 1350 for four; the
        // buttons sit symmetrically and the content starts at minus button 1's x.
        Assert.Equal((count + 3.5f) * 180, content.sizeDelta.x);
        Assert.Equal(-buttons[0].transform.localPosition.x, buttons[count - 1].transform.localPosition.x);
        Assert.Equal(-buttons[1].transform.localPosition.x, content.localPosition.x, 1);

        // Each content x must latch the button the page would centre there, as the start does for
        // button 1: for five buttons, 360 gives button 0 and 0 the middle one; the listener
        // records the index.
        for (int i = 0; i < contentX.Length; i++)
        {
            content.localPosition = new Vector3(contentX[i], 0, 0);
            manager.LatchingButton();
            Assert.Equal(expected[i], clicked.Last());
        }

        ScrollRect scrollRect = manager.GetComponent<ScrollRect>();
        clicked.Clear();
        // At velocity 50, above minVelocity 2, no button is clicked; once it drops to 1, the next
        // frame clicks the last expected button.
        scrollRect.velocity = new Vector2(50, 0);
        manager.LatchingButton();
        Player.Frame();
        Assert.Empty(clicked);
        scrollRect.velocity = new Vector2(1, 0);
        Player.Frame();
        Assert.Equal(new[] { expected[^1] }, clicked);
    }
}
