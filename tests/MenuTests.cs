/*
 * Covers the main menu and pause panels, the signed-in email display, the table and popup panels,
 * the text copy and fade helpers, keeping a panel on screen, and the third-person, 2D platformer
 * and camera rig examples. Most objects are built by hand with GameScene.Node. Private serialized
 * fields are filled through UnityHost.SetField.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets._2D;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Copy._2D;
using Xunit;

public class MenuTests : SceneTest
{
    static GameObject Node(string name, Transform parent = null) => GameScene.Node(name, parent);

    /// <summary>
    /// Finds the named child button under the panel and fires its onClick directly, with no pointer
    /// event.
    /// </summary>
    static void Click(Component panel, string button) => panel.transform.Find(button).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void MainMenuAndPausePanelsSwapAndQuit()
    {
        UnityHost.Load(() => GameScene.Build(sample: false));
        var menu = Find<MainMenu>();
        var pause = Find<UIPause>();
        UnityHost.Frame();
        // One frame after the scene is built, orientation is expected to be LandscapeLeft.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        pause.panelPause.SetActive(true);
        Click(pause.panelPause.transform, "Quit");
        // Quit on the pause panel returns to the main menu, and Play is then expected to hide both
        // the main menu and panelGame.
        Assert.True(menu.panelMainMenu.activeSelf && !pause.panelPause.activeSelf);
        Click(menu.panelMainMenu.transform, "Play");
        Assert.True(!menu.panelMainMenu.activeSelf && !menu.panelGame.activeSelf);
        Click(menu.panelMainMenu.transform, "Quit");
        // Quit on the main menu ends in Application.Quit, which in the stub only sets this flag.
        Assert.True(UnityHost.quitRequested);
    }

    [Fact]
    public void SignedInEmailShowsWhenThePanelIsEnabled()
    {
        UnityHost.Load(() => GameScene.Build(sample: false));
        // The sign-in JSON carries Id, Email and DisplayName. After Play, ShowEmail's text is
        // expected to be EmailPrefix followed by the email.
        Find<GoogleData>().OnSignIn("{\"Id\":\"7\",\"Email\":\"ann@mail.test\",\"DisplayName\":\"Ann\"}");
        Find<MainMenu>().ClickedPlay();
        Assert.Equal(UIStrings.EmailPrefix + "ann@mail.test", Find<ShowEmail>().GetComponent<Text>().text);
    }

    [Fact]
    public void TableAndPopupPanels()
    {
        var table = Node("Table").AddComponent<Table>();
        (table.tablePabel, table.buttonUp, table.buttonDown) = (Node("Panel"), Node("Up"), Node("Down"));
        // Opening shows the panel and the down button and hides the up button, and closing
        // reverses all three.
        table.OpenTablePanel();
        Assert.True(table.tablePabel.activeSelf && table.buttonDown.activeSelf && !table.buttonUp.activeSelf);
        table.CloseTablePanel();
        Assert.True(!table.tablePabel.activeSelf && !table.buttonDown.activeSelf && table.buttonUp.activeSelf);

        var popup = Node("Popup").AddComponent<UIPopup>();
        popup.panel = Node("PopupPanel");
        popup.panel.SetActive(false);
        popup.messageText = Node("Text").AddComponent<Text>();
        popup.messageText.text = "old";
        // The first Show on the hidden panel replaces "old", and the second appends after a
        // newline, giving "one\ntwo".
        popup.Show("one");
        popup.Show("two");
        Assert.Equal("one\ntwo", popup.messageText.text);
    }

    [Fact]
    public void TextCopiesFollowTheirSources()
    {
        TextMesh source = null, name = null, text = null;
        Text ui = null;
        UnityHost.Load(() =>
        {
            source = Node("Source").AddComponent<TextMesh>();
            name = Node("Name").AddComponent<TextMeshCopyName>().GetComponent<TextMesh>();
            // TextMeshCopyName takes a GameObject as its source while TextMeshCopyText takes the
            // TextMesh itself, so after one frame the name copies follow the rename and the text
            // copy follows the text.
            UnityHost.SetField(name.GetComponent<TextMeshCopyName>(), "source", source.gameObject);
            text = Node("Text").AddComponent<TextMeshCopyText>().GetComponent<TextMesh>();
            UnityHost.SetField(text.GetComponent<TextMeshCopyText>(), "source", source);
            ui = Node("UI").AddComponent<Text>();
            ui.gameObject.AddComponent<UITextCopyName>().source = source.gameObject;
        });
        source.name = "renamed";
        source.text = "said";
        UnityHost.Frame();
        Assert.Equal(("renamed", "said", "renamed"), (name.text, text.text, ui.text));
    }

    [Fact]
    public void TextFadesAfterItsDelay()
    {
        TextMesh mesh = null;
        UnityHost.Load(() =>
        {
            var fade = Node("Fade").AddComponent<TextMeshFadeAlpha>();
            UnityHost.SetField(fade, "delay", 1f);
            UnityHost.SetField(fade, "duration", 2f);
            mesh = fade.GetComponent<TextMesh>();
        });
        // With delay 1 and duration 2, four 0.25 s frames reach 1 s and the text is still opaque.
        // Two more frames reach 1.5 s, half a second into the fade, so alpha is 1 - 0.5 / 2 =
        // 0.75.
        UnityHost.Frames(4, 0.25f);
        Assert.Equal(1f, mesh.color.a);
        UnityHost.Frames(2, 0.25f);
        Assert.Equal(0.75f, mesh.color.a, 3);
    }

    [Fact]
    public void PanelPastTheTopLeftCornerComesBackOnScreen()
    {
        var panel = Node("Panel");
        var rect = panel.AddComponent<RectTransform>();
        (rect.sizeDelta, rect.pivot) = (new Vector2(200, 150), new Vector2(0.5f, 0.5f));
        // On the stub's 1920×1080 screen a 200×150 panel centred at (-30, 1050) sticks out left
        // and top. Clamping puts its centre at x = 200 / 2 = 100 and y = 1080 - 150 / 2 = 1005.
        rect.position = new Vector3(-30, 1050, 0);
        panel.AddComponent<UIKeepInScreen>();
        UnityHost.Frame();
        Assert.Equal(new Vector3(100, 1005, 0), rect.position);
    }

    [Fact]
    public void ThirdPersonMovesRelativeToTheCameraWithGravity()
    {
        var camera = Node("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The camera looks down and forward, so flattening its forward gives +z. Full 咱.剽 input
        // over 0.5 s is expected to move 5 along z and drop y by 9.81 × 0.5 = 4.905.
        camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, 1));
        var body = Node("Body").AddComponent<ThidPersonExampleController>().transform;
        UnityHost.SetAxis(咱.剽, 1);
        UnityHost.Frame(0.5f);
        Assert.Equal(new Vector3(0, -4.905f, 5), body.position);
        Assert.True((body.forward - Vector3.forward).magnitude < 1e-4f);
        // Inputs of 0.02 are expected to leave x, z and facing unchanged while y drops by another
        // 4.905, reaching -9.81.
        UnityHost.SetAxis(咱.剽, 0.02f);
        UnityHost.SetAxis(咱.剼, -0.02f);
        UnityHost.Frame(0.5f);
        Assert.Equal(new Vector3(0, -9.81f, 5), body.position);
        Assert.True((body.forward - Vector3.forward).magnitude < 1e-4f);
    }

    [Fact]
    public void PlatformerRunsFlipsJumpsWhenGroundedAndRestarts()
    {
        // The ground's layer 8 matches m_WhatIsGround (1 << 8). The ground's top is at y = -0.5,
        // exactly where GroundCheck sits under the hero at the origin.
        UnityHost.RegisterScene("Level", () =>
        {
            var hero = Node("Hero");
            hero.tag = "Player";
            hero.AddComponent<Animator>();
            hero.AddComponent<Rigidbody2D>();
            hero.AddComponent<BoxCollider2D>();
            Node("GroundCheck", hero.transform).transform.localPosition = new Vector3(0, -0.5f, 0);
            UnityHost.SetField(hero.AddComponent<Platformer2DUserControl>().GetComponent<PlatformerCharacter2D>(), "m_WhatIsGround", (LayerMask)(1 << 8));
            var ground = Node("Ground");
            ground.layer = 8;
            ground.transform.position = new Vector3(0, -1, 0);
            ground.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
            var restart = Node("Restart");
            restart.transform.position = new Vector3(20, 0, 0);
            restart.AddComponent<BoxCollider2D>().isTrigger = true;
            restart.AddComponent<Restarter>();
        });
        SceneManager.LoadScene("Level");
        var body = GameObject.Find("Hero").GetComponent<Rigidbody2D>();
        UnityHost.SetAxis(咱.剼, -0.5f);
        UnityHost.SetAxis(咱.剻, 1);
        UnityHost.Frames(2);
        // Half-left input with 咱.剻 held while grounded is expected to give velocity (-5, 8), and
        // moving left flips localScale.x to -1.
        Assert.Equal(new Vector2(-5, 8), body.velocity);
        Assert.Equal(-1, body.transform.localScale.x);

        body.velocity = Vector2.zero;
        body.transform.position = new Vector3(0, 5, 0);
        // At height 5 the ground check is far from the ground, and the stub Rigidbody2D applies no
        // gravity. The expected zero velocity means neither the held input nor the jump acts while
        // not grounded.
        UnityHost.Frames(2);
        Assert.Equal(Vector2.zero, body.velocity);

        body.transform.position = new Vector3(20, 0, 0);
        // Placing the hero on the Restart trigger fires OnTriggerEnter2D during the frame. The old
        // body is then destroyed and the reloaded Hero starts at the origin.
        UnityHost.Frame();
        Assert.False(body);
        Assert.Equal(Vector3.zero, GameObject.Find("Hero").transform.position);
    }

    /// <summary>
    /// Exposes the rig's protected m_Cam and m_Pivot so the test can read them.
    /// </summary>
    class Rig : PivotBasedCameraRig { public (Transform, Transform) Found => (m_Cam, m_Pivot); }

    [Fact]
    public void CameraRigFindsItsCameraAndPivot()
    {
        var root = Node("Rig");
        var pivot = Node("Pivot", root.transform);
        var camera = Node("Camera", pivot.transform).AddComponent<Camera>();
        // Right after AddComponent the rig is expected to have found the camera's transform and
        // its parent, the pivot.
        Assert.Equal((camera.transform, pivot.transform), root.AddComponent<Rig>().Found);
    }
}
