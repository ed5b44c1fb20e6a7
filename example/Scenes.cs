using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Util.Guage;
using Util.Singleton;
using Util.Sounds;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The build settings and the scenes' contents: every scene of SceneController.SceneName by its index, and the objects
    /// that live through every scene, made once with the first scene.
    /// </summary>
    public static class Scenes
    {
        /// <summary>Registers the scenes, names the project's layers and loads the Start scene at the next frame.</summary>
        public static void Boot()
        {
            foreach (MenuInfo.Layer layer in Enum.GetValues(typeof(MenuInfo.Layer))) LayerMask.Names[(int)layer] = layer.ToString();
            foreach (SceneController.SceneName scene in Enum.GetValues(typeof(SceneController.SceneName)))
            {
                SceneManager.Register((int)scene, scene.ToString(), () => Load(scene));
            }
            SceneManager.LoadScene((int)SceneController.SceneName.Start);
        }

        static void Load(SceneController.SceneName scene)
        {
            if (SingletonMonoBehaviour<AppData>.Instance == null) Persistent();
            if (scene >= SceneController.SceneName.Stage1 && scene <= SceneController.SceneName.Stage10)
            {
                Stage(scene - SceneController.SceneName.Stage1 + 1);
                return;
            }
            Camera();
            Slot = 8;
            var canvas = Canvas(scene + "Canvas", null);
            switch (scene)
            {
                case SceneController.SceneName.Start: Title(canvas); break;
                case SceneController.SceneName.StageSelect: StageSelect(canvas); break;
                case SceneController.SceneName.Player: Play(canvas); break;
                case SceneController.SceneName.Customize: Customize(canvas); break;
                case SceneController.SceneName.Shop: Shop(canvas); break;
                case SceneController.SceneName.Option: Option(canvas); break;
                case SceneController.SceneName.Help: Help(canvas); break;
            }
            // Options and help lay their canvas out for VR or the flat screen by the menu's rule.
            if (scene == SceneController.SceneName.Option || scene == SceneController.SceneName.Help)
            {
                canvas.gameObject.AddComponent<MenuController>().MyCanvas = canvas.GetComponent<Canvas>();
            }
        }

        /// <summary>A canvas of the 1334 x 750 layout, placed where the VR view looks at it.</summary>
        static Transform Canvas(string name, Transform parent)
        {
            var canvas = Obj(name, parent, typeof(Canvas)).transform;
            canvas.position = new Vector3(0, 0, MenuInfo.CanvasPos);
            canvas.localScale = Vector3.one * MenuInfo.CanvasScale;
            ((RectTransform)canvas).sizeDelta = new Vector2(MenuInfo.CanvasWidth, MenuInfo.CanvasHeight);
            return canvas;
        }

        static void Camera()
        {
            var camera = Obj("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
        }

        /// <summary>AppData, the sound, the scene changes, the VR pointer and the menu canvas, kept through every load.</summary>
        static void Persistent()
        {
            var root = Obj("Persistent", null);
            Object.DontDestroyOnLoad(root);
            Join(Obj("AppData", root.transform, typeof(AppData)).GetComponent<AppData>());
            Obj("SoundManager", root.transform, typeof(SoundManager));
            Obj("SceneController", root.transform, typeof(SceneController));
            Join(Obj("VRController", root.transform, typeof(VRController)).GetComponent<VRController>());

            Slot = 0;
            var canvas = Canvas("MenuCanvas", root.transform).gameObject;
            var menu = canvas.AddComponent<MenuInfo>();
            menu.DontDestroyCanvas = canvas.GetComponent<Canvas>();
            var panel = Obj("Panel", canvas.transform);
            menu.Panel = panel;
            panel.SetActive(false);
            menu.MoneyText = Label("MoneyText", panel.transform, "");
            menu.MenuButton = Tap(panel.transform, "MenuButton", () => menu.OnClick((int)MenuInfo.ButtonIndex.Menu)).gameObject;
            menu.MenuPanel = Obj("MenuPanel", panel.transform);
            menu.MenuPanel.SetActive(false);
            var buttons = new[] { MenuInfo.ButtonIndex.StageSelect, MenuInfo.ButtonIndex.Customize, MenuInfo.ButtonIndex.Shop, MenuInfo.ButtonIndex.Option, MenuInfo.ButtonIndex.Help }
                .Select(b => Tap(menu.MenuPanel.transform, b.ToString(), () => menu.OnClick((int)b))).ToList();
            menu.MenuText = buttons.Select(b => Label(b.name + "Text", b.transform, b.name)).ToArray();
            var state = Tap(panel.transform, "ControllerState", () => menu.OnClick((int)MenuInfo.ButtonIndex.Controller));
            buttons.Add(state);
            buttons.Add(menu.MenuButton.GetComponent<Button>());
            menu.ControllerState = state.GetComponent<Image>();
            menu.ControllerStateParent = state.GetComponent<BoxCollider2D>();
            menu.ControllerStateText = Label("ControllerStateText", state.transform, "");
            menu.Collider = buttons.Select(b => (RectTransform)b.transform).ToArray();
            menu.FadePanel = Add<Image>("FadePanel", canvas.transform);
            menu.FadePanel.enabled = false;
            menu.SoldOutImage = Prefab("SoldOutImage", typeof(Image));
            menu.WaitPanel = Obj("WaitPanel", canvas.transform);
            menu.WaitPanel.SetActive(false);
            var battery = Obj("BatteryGaugeObject", panel.transform);
            Set(menu, "BatteryGaugeObject", battery);
            // The menu sets the battery level afresh every frame, so its gauge shows it at once, not animated.
            var batteryGauge = Gauge(battery).GetComponent<LineGauge>();
            batteryGauge.ChangedAnimation = false;
            // Red at 30% or less, as the menu warns of a low battery, white above.
            batteryGauge.SetColorBoundaryList(new[] { new ColorBoundary(30, Color.red), new ColorBoundary(100, Color.white) });
            Set(menu, "BatteryGauge", batteryGauge);
            Join(menu, ("StageMaterial", 3), ("TransStageMaterial", 3));
        }

        /// <summary>The title: tap anywhere to start, the gyro warning, the terms of service with their links.</summary>
        static void Title(Transform canvas)
        {
            var title = canvas.gameObject.AddComponent<TapStart>();
            Tap(canvas, "TapStart", title.OnClick);
            Label("Title", canvas, "Flight");
            var tap = Add<Text>("TapText", canvas.Find("TapStart")).gameObject.AddComponent<LocalizeText>();
            Set(tap, "Texts", new System.Collections.Generic.List<string> { "画面をタップしてスタート", "Tap the screen to start", "点击屏幕开始" });
            Label("Version", canvas, "Ver ").gameObject.AddComponent<ShowVersion>();
            title.ErrorPanel = Obj("ErrorPanel", canvas);
            title.ErrorPanel.SetActive(false);
            title.errorText = Label("ErrorText", title.ErrorPanel.transform, "Location permission is needed to play.");
            Tap(title.ErrorPanel.transform, "OKButton", () => { title.ErrorPanel.SetActive(false); title.OnClickOK(); });
            var terms = Obj("TermOfServicePanel", canvas);
            terms.SetActive(false);
            Set(title, "TermOfServicePanel", terms);
            Tap(terms.transform, "Agree", title.AgreeService);
            Tap(terms.transform, "Privacy", () => title.OpenURL(0));
            Tap(terms.transform, "TermsOfService", () => title.OpenURL(1));
            Join(title);
        }

        /// <summary>Stage select: stage, machine, view, support line and VR choices, stage info and its reset, the tutorial.</summary>
        static void StageSelect(Transform canvas)
        {
            var select = canvas.gameObject.AddComponent<SelectHandController>();
            Set(select, "SelectCanvas", canvas.GetComponent<Canvas>());
            (string name, int index)[] buttons =
            {
                ("StageSelectUpButton", 0), ("StageSelectDownButton", 1), ("PlayerSelectLeftButton", 2), ("PlayerSelectRightButton", 3),
                ("ViewSelectButtonLeft", 4), ("ViewSelectButtonRight", 5), ("SupportOn", 6), ("SupportOff", 7), ("VROn", 8), ("VROff", 9), ("StartButton", 10)
            };
            foreach (var b in buttons)
            {
                int index = b.index;
                var button = Tap(canvas, b.name, () => select.OnClickButton(index));
                if (index < 4)
                {
                    Set(select, b.name, button);
                    Set(select, b.name.Replace("Button", ""), button.GetComponent<Image>());
                }
                else if (index >= 6 && index < 10)
                {
                    Set(select, b.name + "BackImage", button.GetComponent<Image>());
                }
            }
            Tap(canvas, "StageInfoReset", select.SetText);
            var reset = Obj("ResetPanel", canvas);
            reset.SetActive(false);
            Set(select, "ResetPanel", reset);
            Set(select, "ConfirmationText", Label("ConfirmationText", reset.transform, ""));
            var correction = new[] { Tap(reset.transform, "DeleteButton", select.OnClickReset), Tap(reset.transform, "CancelDeleteButton", select.OnClickCancel) };
            Set(select, "CorrectionCollider", correction.Select(b => (RectTransform)b.transform).ToArray());
            Set(select, "IgnoreRay", Obj("IgnoreRay", reset.transform, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>());
            Set(select, "ControllerErrorPanel", Panel(canvas, "ControllerErrorPanel", "CloseControllerError"));
            Set(select, "TutorialCanvas", Panel(canvas, "TutorialCanvas", "CloseTutorial"));
            var models = Obj("ObjectParent", null);
            models.SetActive(false);
            Set(select, "ObjectParent", models.transform);
            Set(select, "PlayerModelImages", Machines());
            Join(select);
        }

        /// <summary>The machines' models, one a machine of the data table.</summary>
        static GameObject[] Machines() => SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas.Select((m, i) => Prefab("Machine" + i)).ToArray();

        /// <summary>Customize: the released machines, their speed and turn held up or down, the gauges.</summary>
        static void Customize(Transform canvas)
        {
            var custom = canvas.gameObject.AddComponent<CustomizeController>();
            custom.CustomizeCanvas = canvas.GetComponent<Canvas>();
            custom.Products = Machines();
            Tap(canvas, "LeftButton", () => custom.OnClickArrows(0));
            Tap(canvas, "RightButton", () => custom.OnClickArrows(1));
            foreach (var up in new[] { true, false })
            {
                var speed = Tap(canvas, up ? "SpeedUpButton" : "SpeedDownButton", () => { });
                Press.On(speed.gameObject, () => custom.OnDownSpeedButton(up), custom.OnUp);
                Set(custom, speed.name, speed);
                var turn = Tap(canvas, up ? "TurnUpButton" : "TurnDownButton", () => { });
                Press.On(turn.gameObject, () => custom.OnDownTurnButton(up), custom.OnUp);
                Set(custom, turn.name, turn);
            }
            Set(custom, "StatusGuage", Gauge(Prefab("StatusGuage", typeof(RectTransform))));
            Join(custom, ("StatusGuageParent", 2));
        }

        /// <summary>A gauge of one bar, its image filled by value.</summary>
        static GameObject Gauge(GameObject go)
        {
            if (go.GetComponent<LineGauge>() != null) return go;
            var gauge = go.AddComponent<LineGauge>();
            var image = Obj(go.name + "Image", go.transform, typeof(Image)).AddComponent<GaugeImage>();
            image.ValueImage = image.GetComponent<Image>();
            ((RectTransform)image.transform).sizeDelta = new Vector2(200, 20);
            gauge.GuageImages = new System.Collections.Generic.List<GaugeImage> { Join(image) };
            Join(gauge);
            return go;
        }

        /// <summary>Shop: machines and their speed and turn levels to buy, the error when money is short, the sold-out cover.</summary>
        static void Shop(Transform canvas)
        {
            var shop = canvas.gameObject.AddComponent<ShopController>();
            shop.ShopCanvas = canvas.GetComponent<Canvas>();
            shop.Products = Machines();
            shop.SoldOutImage = Prefab("SoldOutCover", typeof(Image));
            Tap(canvas, "LeftButton", () => shop.OnClickArrows(0));
            Tap(canvas, "RightButton", () => shop.OnClickArrows(1));
            shop.BuyPanel = Obj("BuyPanel", canvas);
            shop.BuyButton = Tap(shop.BuyPanel.transform, "BuyButton", shop.OnClickBuy);
            shop.PriceText = Label("PriceText", shop.BuyPanel.transform, "");
            shop.LevelPanel = Obj("LevelPanel", canvas);
            shop.SpeedUpButton = Tap(shop.LevelPanel.transform, "SpeedUpButton", shop.OnClickSpeedLevel);
            shop.TurnUpButton = Tap(shop.LevelPanel.transform, "TurnUpButton", shop.OnClickTurnLevel);
            foreach (var name in new[] { "SpeedText", "TurnText" }) Set(shop, name, Label(name, shop.LevelPanel.transform, ""));
            // The costs are padded to one width by CustomText's rich-text blanks, on its own text widget.
            foreach (var name in new[] { "SpeedCostText", "TurnCostText" }) Set(shop, name, Add<Util.UI.Texts.CustomText>(name, shop.LevelPanel.transform));
            shop.ObjectParent = Obj("ObjectParent", canvas).transform;
            shop.ErrorObject = Obj("ErrorObject", canvas);
            shop.ErrorObject.SetActive(false);
            Label("ErrorText", shop.ErrorObject.transform, "Not enough money");
            Tap(shop.ErrorObject.transform, "ErrorOffButton", () =>
            {
                shop.CancelSE();
                shop.ErrorObject.SetActive(false);
                shop.ObjectParent.gameObject.SetActive(true);
            });
            Join(shop);
        }

        /// <summary>Options: the replay time, BGM and SE volumes and switches, the help overlay.</summary>
        static void Option(Transform canvas)
        {
            var option = canvas.gameObject.AddComponent<OptionController>();
            var group = canvas.gameObject.AddComponent<ToggleGroup>();
            Set(option, "ToggleGroup", group);
            foreach (var (name, field, time) in new[] { ("FullToggle", "All", MenuInfo.ReplayTime.All), ("ShortToggle", "Short", MenuInfo.ReplayTime.ShortTime), ("NormalToggle", "Long", MenuInfo.ReplayTime.LongTime) })
            {
                var go = Obj(name, canvas, typeof(Image), typeof(BoxCollider2D));
                Place(go);
                var toggle = go.AddComponent<Toggle>();
                var info = go.AddComponent<ToggleInfo>();
                info.Num = (int)time;
                info.Image = go.GetComponent<Image>();
                toggle.group = group;
                toggle.onValueChanged.AddListener(on => option.ChangeToggle(toggle));
                Set(option, field + "Toggle", toggle);
                Set(option, field + "Image", info.Image);
            }
            foreach (var kind in new[] { "BGM", "SE" })
            {
                var slider = Add<Slider>(kind + "Slider", canvas);
                slider.gameObject.AddComponent<BoxCollider2D>();
                Place(slider.gameObject);
                slider.onValueChanged.AddListener(v => { if (kind == "BGM") option.ChangeBGMSlider(); else option.ChangeSESlider(); });
                Set(option, "Volume" + kind, slider);
                Set(option, kind + "SliderTransform", slider.transform);
                var button = Tap(canvas, kind + "Button", kind == "BGM" ? option.BGMButton : option.SEButton);
                Set(option, kind + "Image", button.GetComponent<Image>());
                Set(option, kind + "Text", Label(kind + "Text", button.transform, ""));
            }
            Tap(canvas, "HelpOpen", option.OnClickHelp);
            var help = Obj("HelpObject", canvas);
            Tap(help.transform, "HelpClose", option.OnClickOK);
            help.SetActive(false);
            Set(option, "HelpObject", help);
            Join(option);
        }

        /// <summary>Help: the VR, Tap, Rule and Operation pages, paged by the arrows, and back.</summary>
        static void Help(Transform canvas)
        {
            var help = canvas.gameObject.AddComponent<HelpController>();
            var pages = Obj("Pages", canvas).AddComponent<TextController>();
            Set(help, "textController", pages);
            Set(pages, "helpController", help);
            var top = Obj("TopPanel", canvas);
            Set(help, "TopPanel", top);
            var operation = Obj("OperationPanel", canvas);
            operation.SetActive(false);
            Set(help, "OperationPanel", operation);
            foreach (var (name, index) in new[] { ("Rule", 3), ("Operation", 4) }) Tap(top.transform, name, () => help.OnClickChoiceMode(index));
            // The operation panel chooses between the VR and the tap help.
            foreach (var (name, index) in new[] { ("VR", 0), ("Tap", 1) }) Tap(operation.transform, name, () => help.OnClickChoiceMode(index));
            // One text a HelpController.TextType: VR, Tap, Rule.
            var texts = new[] { "VRPanel", "TapPanel", "RulePanel" }.Select(name =>
            {
                var panel = Obj(name, canvas);
                panel.SetActive(false);
                Set(help, name, panel);
                return Add<TMPro.TextMeshProUGUI>(name + "Text", panel.transform);
            }).ToArray();
            Set(pages, "TextMeshPro", texts);
            // The controller model whose third material blinks on the VR help's last page.
            var controller = Add<SkinnedMeshRenderer>("ControllerMesh", canvas);
            controller.materials = new[] { new Material("Body"), new Material("Pad"), new Material("Trigger") };
            Set(pages, "ControllerMesh", controller);
            var arrows = Obj("Arrows", canvas);
            Tap(arrows.transform, "LeftButton", () => pages.OnClick(false));
            Tap(arrows.transform, "RightButton", () => pages.OnClick(true));
            Set(pages, "PageText", Label("PageText", arrows.transform, ""));
            arrows.SetActive(false);
            Set(help, "Arrows", arrows);
            var back = Tap(canvas, "BackButton", () => help.OnClickChoiceMode(2)).gameObject;
            back.SetActive(false);
            Set(help, "BackButton", back);
            Join(pages);
            Join(help);
        }

        /// <summary>Play: the machine flying the stage, its view and steering arrow, the countdown, pause, result and failed panels.</summary>
        static void Play(Transform canvas)
        {
            var game = canvas.gameObject.AddComponent<GameController>();
            // The camera rides on CameraParent, which the machine and the replay move; the machine steers to the arrow
            // Pointer. The machines' templates stay in the scene, so that their copies keep both.
            var view = Obj("CameraParent", null).transform;
            var camera = UnityEngine.Camera.main;
            camera.transform.SetParent(view, false);
            canvas.GetComponent<Canvas>().worldCamera = camera;
            // The screen-space canvas stands at the camera's plane distance of 100, where CanvasScale makes it fill the view.
            canvas.position = new Vector3(0, 0, 100);
            var pointer = Obj("Pointer", null);
            pointer.transform.position = new Vector3(0, 0, 20);
            Set(game, "Pointer", pointer);
            Set(game, "CameraParent", view);
            var hand = Obj("HandController", null).AddComponent<HandController>();
            Set(hand, "Pointer", pointer.transform);
            Join(hand);
            game.SupportLinePointParent = Obj("SupportLinePointParent", null).transform;
            game.SupportLinePoint = Obj("SupportLinePoint", game.SupportLinePointParent).transform;
            game.SupportLinePoint.localPosition = new Vector3(0, 0, 20);
            game.TrajectoryLine = Add<LineRenderer>("TrajectoryLine", null);
            // The failed gauge measures the progress rays' hits against the x scale of Goal: their length.
            var goal = Obj("GoalDistance", null).transform;
            goal.localScale = new Vector3(30, 1, 1);
            Set(game, "Goal", goal);
            var models = Obj("PlayerModels", null);
            models.SetActive(false);
            var machines = SingletonMonoBehaviour<AppData>.Instance.MachineInfoDatas;
            Set(game, "PlayerModel", machines.Select((m, i) => Machine(i, models.transform, pointer.transform, view.gameObject)).ToArray());
            Set(game, "_materialList", machines.Select((m, i) => new MaterialList { List = Enumerable.Range(0, m.MaterialNum).Select(k => new Material("Machine" + i + "Replay" + k)).ToList() }).ToList());
            var start = Obj("StartPanel", canvas, typeof(Image));
            Set(game, "StartPanel", start);
            Set(game, "CountDownText", Label("CountDownText", start.transform, ""));
            var pause = Obj("PauseImages", canvas);
            Set(game, "PauseImages", pause);
            Set(game, "PauseImage", Tap(pause.transform, "PauseImage", () => game.Pause(false)).gameObject);
            var resume = Tap(pause.transform, "RestartImage", () => game.Pause(true)).gameObject;
            resume.SetActive(false);
            Set(game, "RestartImage", resume);
            var paused = Obj("PausePanel", canvas);
            Set(game, "PausePanel", paused);
            var finish = Result(game, canvas, "FinishGame", "FinishAnim", true);
            var stars = Enumerable.Range(0, 3).Select(i => Obj("Star" + i, finish.transform, typeof(Image))).ToArray();
            Set(game, "Star", stars);
            foreach (var field in new[] { "TimeText", "SupportText" }) Set(game, field, Label(field, finish.transform, ""));
            Set(game, "MoneyText", Label("GetMoneyText", finish.transform, ""));
            Tap(finish.transform, "NextButton", game.NextStage);
            var failed = Result(game, canvas, "FailedGameObject", "FailedAnim", false);
            foreach (var field in new[] { "FailedTimeText", "ClearRateText" }) Set(game, field, Label(field, failed.transform, ""));
            Set(game, "gauge", Gauge(Obj("ProgressGauge", failed.transform)).GetComponent<LineGauge>());
            foreach (var panel in new[] { paused, finish, failed })
            {
                Tap(panel.transform, "RetryButton", game.Retry);
                Tap(panel.transform, "ResetButton", game.Restart);
            }
            var hide = Tap(canvas, "HideButton", game.OnClickChangePanelActive).gameObject;
            Set(game, "PanelChengeButton", hide);
            Set(game, "ResultText", Label("ResultText", hide.transform, "Hide"));
            var replay = Obj("ReplayTimeObject", canvas);
            Set(game, "ReplayTimeObject", replay);
            Set(game, "ReplayTimeText", Label("ReplayTimeText", replay.transform, ""));
            var badge = Label("ReplayImage", canvas, "Replay").gameObject;
            Set(game, "ReplayImageObject", badge);
            foreach (var panel in stars.Append(pause).Append(paused).Append(finish).Append(failed).Append(hide).Append(replay).Append(badge)) panel.SetActive(false);
            // The horizon guide beside the course faces the camera, its cone points level away from the origin and the
            // image under it turns with the view.
            var horizon = Obj("VRHorizontalChecker", null).AddComponent<VRHorizontalChecker>();
            horizon.transform.position = new Vector3(10, -5, 20);
            Set(horizon, "camera", camera.transform);
            Set(horizon, "cameraParent", view);
            Join(horizon);
            // In VR the game casts a 3D ray from the camera at these buttons and knows them by name.
            game.UICamera = camera;
            foreach (var button in canvas.GetComponentsInChildren<Button>().Where(b => new[] { "NextButton", "RetryButton", "ResetButton", "HideButton" }.Contains(b.name)))
            {
                button.gameObject.AddComponent<BoxCollider>().size = new Vector3(150, 60, 1);
            }
            Join(game);
        }

        /// <summary>
        /// The result panel <paramref name="name"/> of a clear or a crash: its animation, which the game starts, and the
        /// button that skips it.
        /// </summary>
        static GameObject Result(GameController game, Transform canvas, string name, string animation, bool clear)
        {
            var panel = Obj(name, canvas);
            Set(game, name, panel);
            var anim = panel.AddComponent<Animator>();
            anim.length = 2;
            anim.enabled = false;
            Set(game, animation, anim);
            var skip = name.Replace("Object", "") + "Button";
            Set(game, skip, Tap(panel.transform, skip, () => game.OnClickSkipFinishAnimation(clear)));
            return panel;
        }

        /// <summary>
        /// Machine <paramref name="index"/> as it flies, under <paramref name="parent"/>: its body with a collider, the support
        /// line, the smoke. Its rigidbody floats, and a drag of 5 holds it near 1.8 units a second at speed 100.
        /// </summary>
        static GameObject Machine(int index, Transform parent, Transform pointer, GameObject view)
        {
            var machine = Obj("Player" + index, parent, typeof(Animator), typeof(Rigidbody));
            machine.layer = (int)GameController.Layer.Player;
            machine.GetComponent<Animator>().enabled = false;
            var body = machine.GetComponent<Rigidbody>();
            body.useGravity = false;
            body.drag = 5;
            var player = machine.AddComponent<Player>();
            player.Pointer = pointer;
            player.CameraParent = view;
            player.PlayerBody = Obj("PlayerBody", machine.transform, typeof(BoxCollider), typeof(MeshRenderer));
            player.PlayerBody.GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
            player.PlayerBody.GetComponent<MeshRenderer>().materials = new[] { new Material("Machine" + index) };
            Set(player, "Mesh", player.PlayerBody.GetComponent<MeshRenderer>());
            player.SupportLine = Obj("SupportLine", machine.transform);
            var line = player.SupportLine.AddComponent<SupportLine>();
            line.PlayerScript = player;
            line.Player = machine.transform;
            Set(line, "LineDistance", 30f);
            Join(line, ("lineRenderer", 4), ("PlayerDistanceLineRenderer", 4));
            Join(player, ("material", 2));
            return machine;
        }

        /// <summary>A hidden panel that its close button hides again.</summary>
        static GameObject Panel(Transform canvas, string name, string close)
        {
            var panel = Obj(name, canvas);
            Tap(panel.transform, close, () => panel.SetActive(false));
            panel.SetActive(false);
            return panel;
        }

        /// <summary>GimmickController's movements of each stage's gimmicks, by stage.</summary>
        static readonly int[][] Gimmicks = { new int[0], new int[0], new[] { 0 }, new[] { 1 }, new[] { 2 }, new[] { 5 }, new[] { 0 }, new[] { 6 }, new[] { 1 }, new[] { 3, 4 } };

        /// <summary>
        /// Stage <paramref name="number"/>: the stage root that the stage select shows in miniature and the play flies
        /// through, blank boxes for its art. The course starts where the stage's player data puts the machine and is
        /// 16 + 2 x number long: an odd stage runs straight ahead between two walls, an even one 45 degrees to the right
        /// past a wall ahead, so that the machine is steered there. Three checkpoints part it evenly up to the goal, a
        /// wall behind the goal is what the progress rays measure, and the gimmicks move beside the course.
        /// </summary>
        static void Stage(int number)
        {
            var stage = Obj("Stage" + number, null, typeof(Animator), typeof(StageManager));
            var data = SingletonMonoBehaviour<AppData>.Instance.PlayerPosDatas[number - 1];
            var start = new Vector3(data.xPos, data.yPos, data.zPos);
            float length = 16 + 2 * number;
            var way = number % 2 == 1 ? Vector3.forward : new Vector3(1, 0, 1).normalized;
            var course = new CheckPointInfo();
            for (int i = 0; i < 3; i++)
            {
                var panel = Box("CheckPanel" + i, stage.transform, MenuInfo.Layer.CheckPanel, start + way * length * (i + 1) / 4, new Vector3(8, 8, 0.2f));
                panel.AddComponent<CheckPanelInfo>().index = i;
                course.CheckPoint.Add(panel.transform);
            }
            course.CheckPoint.Add(Box("Goal", stage.transform, MenuInfo.Layer.GameClear, start + way * length, new Vector3(4, 6, 4)).transform);
            Box("GoalWall", stage.transform, MenuInfo.Layer.CheckDistance, start + way * (length + 2), new Vector3(2 * length, 12, 1)).GetComponent<BoxCollider>().isTrigger = false;
            stage.AddComponent<CheckLength>().CourseList.Add(course);
            if (number % 2 == 1)
            {
                Wall("LeftWall", stage.transform, start + new Vector3(-4, 0, length / 2), new Vector3(0.5f, 8, length + 4), true);
                Wall("RightWall", stage.transform, start + new Vector3(4, 0, length / 2), new Vector3(0.5f, 8, length + 4), true);
            }
            else
            {
                Wall("FrontWall", stage.transform, start + new Vector3(-1.5f, 0, 8), new Vector3(9, 8, 0.5f), true);
            }
            var manager = stage.GetComponent<StageManager>();
            manager.ObjectParent = Obj("Gimmicks", stage.transform);
            var gimmicks = Gimmicks[number - 1];
            manager.isMoveGimmick = gimmicks.Length > 0;
            for (int i = 0; i < gimmicks.Length; i++)
            {
                var gimmick = Wall("Gimmick" + i, manager.ObjectParent.transform, start + new Vector3(-8 - 3 * i, 0, length / 2), Vector3.one, false).AddComponent<GimmickController>();
                Set(gimmick, "Index", gimmicks[i]);
                Set(gimmick, "Time", 2.0);
            }
            Join(manager);
        }

        /// <summary>A blank box of the stage's art on <paramref name="layer"/>, a trigger of its size.</summary>
        static GameObject Box(string name, Transform stage, MenuInfo.Layer layer, Vector3 position, Vector3 size)
        {
            var box = Obj(name, stage, typeof(BoxCollider));
            box.layer = (int)layer;
            box.transform.localPosition = position;
            var collider = box.GetComponent<BoxCollider>();
            collider.size = size;
            collider.isTrigger = true;
            return box;
        }

        /// <summary>A box that ends the flight, coloured from the stage's materials: white, or one picked at random.</summary>
        static GameObject Wall(string name, Transform stage, Vector3 position, Vector3 size, bool white)
        {
            var wall = Box(name, stage, MenuInfo.Layer.GameOver, position, size);
            wall.AddComponent<MeshRenderer>().materials = new[] { new Material(name) };
            wall.AddComponent<ChangeColor>().isWhite = white;
            return wall;
        }
    }
}
