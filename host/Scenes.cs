// Unity's part: builds in code the scenes and prefabs that Unity would load from its own files,
// with every field that a script reads wired and objects named after the fields that hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Lanes sit 1.8 units apart across X, and rows within a field 1.2 units apart along Z.
    /// </summary>
    const float LaneWidth = 1.8f, RowStep = 1.2f;
    static readonly Vector3 CardSize = new Vector3(0.7f, 0.1f, 0.9f);

    public static void Register()
    {
        // Registers each scene under the name that SceneManager.LoadScene and the Splash/Home/Game
        // flow use.
        PlayerLoop.RegisterScene("Splash", Splash);
        PlayerLoop.RegisterScene("Home", Home);
        PlayerLoop.RegisterScene("Game", Game);
        // The two end screens share one builder and differ only in object name and title text.
        PlayerLoop.RegisterResource("UI/VictoryScreen", () => EndScreen("VictoryScreen", "Victory!"));
        PlayerLoop.RegisterResource("UI/DefeatScreen", () => EndScreen("DefeatScreen", "Defeat"));
        // Each VFX resource is a bare named GameObject; the foreach variable is captured afresh
        // per iteration, so each lambda keeps its own name.
        foreach (var vfx in new[] { "TargetVFX", "AbilityActivatedVFX", "CharacterDestroyed", "FeatActivatedVFX" })
            PlayerLoop.RegisterResource("VFX/" + vfx, () => PlayerLoop.Prefab(() => new GameObject(vfx)));
    }

    // ---- building blocks ----
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float scale = 1)
    {
        var go = new GameObject(name);
        // Parents with worldPositionStays false, so the x, y, z and scale given below are relative
        // to the parent. For example, a child at z 0.6 under a slot sits 0.6 above that slot.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localScale = Vector3.one * scale;
        return go;
    }

    /// <summary>
    /// Deactivates the object and hands it back, so screens and highlights can be built hidden in
    /// one expression.
    /// </summary>
    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    static Text Label(string name, GameObject parent, string text = "") { var t = Obj(name, parent).AddComponent<Text>(); t.text = text; return t; }

    static Image Picture(string name, GameObject parent, Sprite sprite = null) { var i = Obj(name, parent).AddComponent<Image>(); i.sprite = sprite; return i; }

    static GameObject Shape(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = Obj(name, parent, x, y, z);
        go.AddComponent<Renderer>();
        return go;
    }

    /// <summary>
    /// Sets the layer by name and the tag that input code can filter on, and sizes the box
    /// collider. Card, Feat, Deck, EndTurn, ActivatedAction and the areas are told apart only by
    /// these values.
    /// </summary>
    static Collider Touchable(GameObject go, string layer, string tag, Vector3 size)
    {
        go.layer = LayerMask.NameToLayer(layer);
        go.tag = tag;
        var c = go.AddComponent<Collider>();
        c.size = size;
        return c;
    }

    /// <summary>
    /// Buttons carry their caption on a child named "label", while the Button itself carries the
    /// name that the click command matches.
    /// </summary>
    static Button Button(string name, GameObject parent, string label)
    {
        var go = Obj(name, parent);
        Label("label", go, label);
        return go.AddComponent<Button>();
    }

    /// <summary>Sets a private serialized field, as Unity's loader would.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    static Sprite Art(string name) => new Sprite { name = name };

    static Music Music()
    {
        var go = new GameObject("Music");
        var music = go.AddComponent<Music>();
        // Music owns its AudioSource on the same object, at half volume.
        music.audioSource = go.AddComponent<AudioSource>();
        music.audioSource.volume = 0.5f;
        music.clips = new[] { new AudioClip("track0", 150), new AudioClip("track1", 170), new AudioClip("track2", 190) };
        return music;
    }

    static Texture2D Cursor() => new Texture2D(32, 32) { name = "cursor" };

    // ---- scenes ----
    static void Splash()
    {
        var music = Music();
        var splash = new GameObject("SplashScreen").AddComponent<SplashScreen>();
        // Each splash group is a CanvasGroup over one text child, so the splash script can fade it
        // as a whole.
        CanvasGroup Group(string name, string text)
        {
            var go = Obj(name, splash.gameObject);
            Label("text", go, text);
            return go.AddComponent<CanvasGroup>();
        }
        splash.text0 = Group("text0", "A card game for phones");
        splash.text1 = Group("text1", "Achieve three feats first");
        splash.splash = Group("splash", "Loading");
        splash.cursor = Cursor();
        splash.music = music;
    }

    static void Home()
    {
        var music = Music();
        // The Home script receives every button and sub-screen it switches between; all are
        // children of one object.
        var home = new GameObject("Home").AddComponent<Home>();
        var go = home.gameObject;
        home.playButton = Button("playButton", go, "Play");
        home.keywordsButton = Button("keywordsButton", go, "Keywords");
        home.howToButton = Button("howToButton", go, "How to play");
        home.creditsButton = Button("creditsButton", go, "Credits");
        home.tutorialResetButton = Button("tutorialResetButton", go, "Reset tutorial");
        // The credits, keywords and tutorial screens start inactive, so only the main buttons are
        // showing after load.
        home.creditsScreen = Inactive(Obj("creditsScreen", go));
        Label("credits", home.creditsScreen, "Credits");
        home.backFromCreditsButton = Button("backFromCreditsButton", home.creditsScreen, "Back");
        home.keywordsScreen = Inactive(Obj("keywordsScreen", go));
        // Joins every keyword description with spaces and trims the ends, giving one block of
        // text.
        Label("keywords", home.keywordsScreen, string.Join(" ", Cards.keywordDescription).Trim());
        home.backFromKeywordsButton = Button("backFromKeywordsButton", home.keywordsScreen, "Back");
        home.tutorialContainer = Inactive(Obj("tutorialContainer", go));
        // Five tutorial pages, howTo0 to howTo4, that the tutorial image is expected to step
        // through.
        home.tutorialScreens = Enumerable.Range(0, 5).Select(i => Art("howTo" + i)).ToArray();
        home.tutorial = Picture("tutorial", home.tutorialContainer);
        home.nextHowTo = Button("nextHowTo", home.tutorialContainer, "Next");
        home.backHowTow = Button("backHowTow", home.tutorialContainer, "Back");
        home.musicOn = Art("musicOn");
        home.musicOff = Art("musicOff");
        home.muteMusicButton = Button("muteMusicButton", go, "Music");
        // The mute icon starts on the musicOn sprite and is a child of its button.
        home.muteMusicIcon = Picture("muteMusicIcon", home.muteMusicButton.gameObject, home.musicOn);
        home.music = music;
    }

    /// <summary>
    /// Both end screens are built only when their resource is requested, each with the rematch and
    /// main-menu buttons that EndScreen wires.
    /// </summary>
    static GameObject EndScreen(string name, string title) => PlayerLoop.Prefab(() =>
    {
        var screen = new GameObject(name).AddComponent<EndScreen>();
        Label("title", screen.gameObject, title);
        screen.rematchButton = Button("rematchButton", screen.gameObject, "Rematch");
        screen.mainMenuButton = Button("mainMenuButton", screen.gameObject, "Main menu");
        return screen.gameObject;
    });

    /// <summary>The match, seen from above: world X across the screen, world Z up it, Y towards the camera.</summary>
    static void Game()
    {
        // The Music object is created so the scene has one, even though Game keeps no reference to
        // it.
        Music();
        var audio = new GameObject("PR_Audio").AddComponent<PR_Audio>();
        audio.sounds = ScriptableObject.CreateInstance<PR_AudioBatch>();
        // Every PR_SFX name gets one clip of the same name, in enum order, so a sound can be
        // looked up by its enum value.
        audio.sounds.clips = Enum.GetNames(typeof(PR_SFX)).Select(n => new AudioClip(n, 1)).ToArray();
        audio.sounds.music = new AudioClip[0];
        audio.music = Obj("music", audio.gameObject).AddComponent<AudioSource>();
        audio.SFXLoop = Obj("SFXLoop", audio.gameObject).AddComponent<AudioSource>();
        audio.SFX = Obj("SFX", audio.gameObject).AddComponent<AudioSource>();

        var core = new GameObject("PR_Core").AddComponent<PR_Core>();
        var board = core.gameObject;
        core.Audio = audio;
        // The details anchors sit at height 5, above the board and toward the camera, and at scale
        // 2. Top and bottom differ only in Z (2.4 vs -1.6), and the left/right ones are offset 1.2
        // across X.
        core.topDetailsTransform = Obj("topDetailsTransform", board, 0, 5, 2.4f, 2).transform;
        core.bottomDetailsTransform = Obj("bottomDetailsTransform", board, 0, 5, -1.6f, 2).transform;
        core.topLeftDetailsTransform = Obj("topLeftDetailsTransform", board, -1.2f, 5, 2.4f, 2).transform;
        core.topRightDetailsTransform = Obj("topRightDetailsTransform", board, 1.2f, 5, 2.4f, 2).transform;
        core.topRightFeatDetailsTransform = Obj("topRightFeatDetailsTransform", board, 1.2f, 5, 2.4f, 2).transform;
        core.featSpawnTransform = Obj("featSpawnTransform", board, 0, 4, 6).transform;
        core.ideaPlayTransform = Obj("ideaPlayTransform", board, 0, 6, 0).transform;
        core.discardTransform = Obj("discardTransform", board, -2.7f, 1, 0).transform;
        // The two achieved-feat anchors sit side by side at x -1 and 1, high above the board.
        core.feathAchieved0 = Obj("feathAchieved0", board, -1, 6, 0).transform;
        core.feathAchieved1 = Obj("feathAchieved1", board, 1, 6, 0).transform;
        core.wisdomSprite = Art("wisdom");
        core.scienceSprite = Art("science");
        core.artSprite = Art("art");
        core.cultureSprite = Art("culture");
        core.laborSprite = Art("labor");
        // One color per card category, in the array order that the core indexes.
        core.cardColors = new[] { new Color(0.3f, 0.6f, 1), new Color(0.6f, 0.3f, 0.9f), new Color(1, 0.4f, 0.4f), new Color(1, 0.8f, 0.2f), new Color(0.6f, 0.4f, 0.2f) };
        core.bigMessage = Label("bigMessage", board);

        // The keyword line is itself a prefab, so a card can spawn as many keyword descriptions as
        // it needs.
        var keyword = PlayerLoop.Prefab(() => { var k = new GameObject("keywordDescription"); Label("text", k); return k; });
        core.cardPrefab = CardPrefab(keyword);
        core.FeatPrefab = FeatPrefab();
        core.activatedActionPrefab = PlayerLoop.Prefab(() =>
        {
            var a = new GameObject("ActivatedAction").AddComponent<PR_ActivatedAction>();
            Touchable(a.gameObject, "Default", "ActivatedAction", new Vector3(0.8f, 0.1f, 0.8f));
            a.graphic = Shape("graphic", a.gameObject);
            return a.gameObject;
        });
        core.targetArrowPrefab = PlayerLoop.Prefab(() =>
        {
            var arrow = new GameObject("TargetArrow").AddComponent<PR_TargetArrow>();
            arrow.arrowDrawer = arrow.gameObject.AddComponent<ArrowDrawer>();
            return arrow.gameObject;
        });
        core.featAchievedSFX = PlayerLoop.Prefab(() => new GameObject("featAchievedSFX"));

        // Counter, fleeting counter and feat marker prefabs are built once and shared by both
        // players and both fields.
        var marker = PlayerLoop.Prefab(() =>
        {
            var m = new GameObject("featMarker").AddComponent<PR_FeatResourceCounter>();
            m.empty = Picture("empty", m.gameObject, Art("empty"));
            m.science = Picture("science", m.gameObject, core.scienceSprite);
            m.wisdom = Picture("wisdom", m.gameObject, core.wisdomSprite);
            m.art = Picture("art", m.gameObject, core.artSprite);
            m.fleeting = Picture("fleeting", m.gameObject, Art("fleeting"));
            // Only the empty marker is visible at first; the science, wisdom, art and fleeting
            // images are switched on when a resource lands.
            foreach (var shown in new Image[] { m.science, m.wisdom, m.art, m.fleeting }) shown.gameObject.SetActive(false);
            return m.gameObject;
        });
        var counter = PlayerLoop.Prefab(() => { var c = new GameObject("counter"); Picture("icon", c, Art("counter")); return c; });
        var fleetingCounter = PlayerLoop.Prefab(() => { var c = new GameObject("fleetingCounter"); Picture("icon", c, Art("fleetingCounter")); return c; });

        // Both players and fields are built from one helper, and the bool picks which side of the
        // board (negative Z for me) they occupy.
        core.mePlayerPres = Player("mePlayerPres", true, counter, fleetingCounter);
        core.enemyPlayer = Player("enemyPlayer", false, counter, fleetingCounter);
        core.myField = Field("myField", true, core.mePlayerPres, marker);
        core.enemyField = Field("enemyField", false, core.enemyPlayer, marker);

        core.featSlots = new PR_FeatSlot[3];
        for (int i = 0; i < 3; i++)
        {
            // Feat slot i sits on lane i, so with LaneWidth 1.8 the three slots land at x -1.8, 0
            // and 1.8.
            core.featSlots[i] = Obj("featSlot" + i, board, (i - 1) * LaneWidth, 0.5f, 0).AddComponent<PR_FeatSlot>();
            core.featSlots[i].laneIndex = i;
        }
        (core.featSlot0, core.featSlot1, core.featSlot2) = (core.featSlots[0], core.featSlots[1], core.featSlots[2]);

        var cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        // The camera sits high above the board looking straight down; the 90° X rotation turns its
        // view onto the XZ plane.
        cameraObject.transform.position = new Vector3(0, 50, 0);
        cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
        var camera = cameraObject.AddComponent<Camera>();
        // An orthographic half-height of 5.4 shows Z from -5.4 to 5.4, which fits the hand area at
        // -4.7 and the enemy field at 4.7.
        camera.orthographicSize = 5.4f;
        var prCamera = cameraObject.AddComponent<PR_Camera>();
        prCamera.gameCamera = camera;
        prCamera.cursor = Cursor();

        core.gameInput = new GameObject("GameInput").AddComponent<GameInput>();
        core.gameInput.camera = camera;

        // End turn sits at the right edge, at the same X as the deck.
        core.EndTurn = Obj("EndTurn", null, 2.68f, 0.5f, 0).AddComponent<PR_EndTurn>();
        Touchable(core.EndTurn.gameObject, "Default", "EndTurn", new Vector3(0.6f, 0.1f, 0.8f));
        core.EndTurn.endTurnMaterial = new Material { name = "endTurn" };
        core.EndTurn.applyAllMaterial = new Material { name = "applyAll" };
        Label("label", core.EndTurn.gameObject, "End turn");

        // The touchable board areas are the hand strip at the bottom, one 1.8 by 8 column per
        // lane, the feat row in the middle and the enemy strip at the top.
        Area(PR_GameAreaType.MY_HAND, 0, 0.2f, -4.7f, 6.1f, 1.4f);
        // LANE_0 + lane relies on the three lane values following each other in PR_GameAreaType.
        for (int lane = 0; lane < 3; lane++) Area(PR_GameAreaType.LANE_0 + lane, (lane - 1) * LaneWidth, 0, 0, LaneWidth, 8);
        Area(PR_GameAreaType.FEATS, 0, 0.2f, 0, 6.1f, 1.2f);
        Area(PR_GameAreaType.ENEMY_FIELD, 0, 0.2f, 4.7f, 6.1f, 1.4f);
        // A 20 by 20 collider on its own Table layer, one unit below everything else, under the
        // whole board.
        Touchable(Obj("Table", null, 0, -1, 0), "Table", "Untagged", new Vector3(20, 0.1f, 20));
        var deck = Obj("Deck", null, 2.68f, 0.5f, -4.6f);
        Touchable(deck, "Default", "Deck", new Vector3(0.6f, 0.1f, 0.8f));
        Label("label", deck, "Deck");

        core.tutorial = Tutorial(core);
    }

    static void Area(PR_GameAreaType type, float x, float y, float z, float width, float depth)
    {
        // Each area object is named after its type, so it can be found by that name.
        var area = Obj(type.ToString(), null, x, y, z).AddComponent<PR_GameArea>();
        area.Area = type;
        Touchable(area.gameObject, "GameArea", "Untagged", new Vector3(width, 0.1f, depth));
        // The area's highlight field may be private, so it is set through reflection; it starts
        // hidden.
        Set(area, "highlight", Inactive(Shape("highlight", area.gameObject)));
    }

    static PR_Player Player(string name, bool isMe, GameObject counter, GameObject fleetingCounter)
    {
        // Side -1 puts my objects below the centre line (negative Z), and +1 mirrors the enemy's
        // objects above it.
        float side = isMe ? -1 : 1;
        var player = new GameObject(name).AddComponent<PR_Player>();
        player.hand = Obj("hand", player.gameObject, -0.4f, 2, side * 4.75f).AddComponent<PR_Hand>();
        // Seven card locations, cardLocation0 to cardLocation6, all at the hand's origin.
        player.hand.cardLocations = Enumerable.Range(0, 7).Select(i => Obj("cardLocation" + i, player.hand.gameObject).transform).ToArray();
        PR_ResourceProgression Progression(string field, float z)
        {
            // Both progressions sit at the left edge; culture at |z| 3.2 lies further from the
            // centre than labor at |z| 2.0.
            var p = Obj(field, player.gameObject, -2.68f, 0, side * z).AddComponent<PR_ResourceProgression>();
            p.numbers = Label("numbers", p.gameObject);
            p.counterLayout = Obj("counterLayout", p.gameObject).transform;
            p.counterPrefab = counter;
            p.fleetingCounterPrefab = fleetingCounter;
            return p;
        }
        player.cultureProgression = Progression("cultureProgression", 3.2f);
        player.laborProgression = Progression("laborProgression", 2.0f);
        return player;
    }

    static PR_Field Field(string name, bool isMe, PR_Player player, GameObject marker)
    {
        float side = isMe ? -1 : 1;
        var field = new GameObject(name).AddComponent<PR_Field>();
        field.prPlayer = player;
        field.featMarkerPrefab = marker;
        // A single white entry, so every feat marker gets the same color.
        field.featMarkerColors = new[] { Color.white };
        field.deckCardSpawn = Obj("deckCardSpawn", field.gameObject, 2.68f, 3, side * 4.6f).transform;
        field.featResourcesGrids = Enumerable.Range(0, 3)
            .Select(i => Obj("featResourcesGrid" + i, field.gameObject, (i - 1) * LaneWidth, 0.1f, side * 0.5f).AddComponent<LayoutGroup>()).ToArray();
        field.slots = new PR_FieldSlot[9];
        for (int lane = 0; lane < 3; lane++)
            for (int row = 0; row < 3; row++)
            {
                // The enemy's lanes are mirrored across X, so enemy lane 0 sits at x 1.8, the same
                // column as my lane 2. This matches the 2 - lane conversions PlayBuilder uses when
                // it looks at the opposing field.
                float x = (isMe ? lane - 1 : 1 - lane) * LaneWidth;
                // The slot index is lane*3 + row, so lane 1, row 2 is slot5. Rows step outward
                // from z 1.25 to 2.45 to 3.65, times the side sign.
                var slot = Obj("slot" + (lane * 3 + row), field.gameObject, x, 0, side * (1.25f + row * RowStep)).AddComponent<PR_FieldSlot>();
                Touchable(slot.gameObject, "FieldSelectors", "Untagged", new Vector3(1.0f, 0.1f, 1.1f));
                slot.isMe = isMe;
                slot.column = lane;
                slot.row = row;
                // The character sits above the building in the same slot (y 0.6 vs 0.3), with the
                // building nudged 0.15 along Z.
                slot.characterContainer = Obj("characterContainer", slot.gameObject, 0, 0.6f, 0).transform;
                slot.buildingContainer = Obj("buildingContainer", slot.gameObject, 0, 0.3f, 0.15f).transform;
                slot.highlight = Shape("highlight", slot.gameObject);
                field.slots[lane * 3 + row] = slot;
            }
        return field;
    }

    static GameObject CardPrefab(GameObject keyword) => PlayerLoop.Prefab(() =>
    {
        var card = new GameObject("Card").AddComponent<PR_Card>();
        var go = card.gameObject;
        // The collider lies on the card root, so a hit on any card returns the PR_Card object
        // itself.
        card.collider = Touchable(go, "Default", "Card", CardSize);
        card.canvas = Obj("canvas", go, 0, 0.05f, 0);
        card.detailsContainer = Obj("detailsContainer", card.canvas);
        card.cardName = Label("cardName", card.detailsContainer);
        card.textBox = Obj("textBox", card.detailsContainer);
        card.description = Label("description", card.textBox);
        // Keyword descriptions start hidden inside the card's details.
        card.keywordsContainer = Inactive(Obj("keywordsContainer", card.detailsContainer));
        card.keywordDescriptionPrefab = keyword;
        card.costsContainer = Obj("costsContainer", card.canvas);
        card.cultureCostContainer = Obj("cultureCostContainer", card.costsContainer);
        card.cultureCostText = Label("cultureCostText", card.cultureCostContainer);
        card.laborCostContainer = Obj("laborCostContainer", card.costsContainer);
        card.laborCostText = Label("laborCostText", card.laborCostContainer);
        card.resourcesContainer = Obj("resourcesContainer", card.canvas);
        card.resourceProductionHand = Label("resourceProductionHand", card.resourcesContainer);
        card.resourceThumbnailHand = Picture("resourceThumbnailHand", card.resourcesContainer);
        card.resourceProductionField = Label("resourceProductionField", card.resourcesContainer);
        card.resourceThumbnailField = Picture("resourceThumbnailField", card.resourcesContainer);
        card.activeEffectThumbnail = Picture("activeEffectThumbnail", card.canvas);
        card.illustration = Shape("illustration", go).GetComponent<Renderer>();
        card.ideaHat = Shape("ideaHat", go);
        card.buildingHat = Shape("buildingHat", go);
        card.borderBuildingPlay = Shape("borderBuildingPlay", go);
        card.borderCharacterPlay = Shape("borderCharacterPlay", go);
        card.borderAllHand = Shape("borderAllHand", go);
        card.borderGiantHand = Shape("borderGiantHand", go);
        card.borderGiantPlay = Shape("borderGiantPlay", go);
        // The four legal-action glows are Shapes that also carry PR_Glow.
        card.cardHandActionLegal = Glow("cardHandActionLegal", go);
        card.giantHandActionLegal = Glow("giantHandActionLegal", go);
        card.cardPlayActionLegal = Glow("cardPlayActionLegal", go);
        card.giantPlayActionLegal = Glow("giantPlayActionLegal", go);
        card.CardBackPlayer = Shape("CardBackPlayer", go);
        card.CardBackEnemy = Shape("CardBackEnemy", go);
        card.VFXSpawnPoint = Obj("VFXSpawnPoint", go, 0, 0.5f, 0).transform;
        return go;
    });

    static GameObject Glow(string name, GameObject parent)
    {
        var go = Shape(name, parent);
        go.AddComponent<PR_Glow>();
        return go;
    }

    /// <summary>
    /// Both the container and its canvas take the active flag, so a details block starts wholly
    /// shown or wholly hidden.
    /// </summary>
    static PR_FeatDetails Details(string name, GameObject parent, bool active)
    {
        var container = Obj(name, parent);
        container.SetActive(active);
        var canvas = Obj(name + "Canvas", container);
        canvas.SetActive(active);
        return new PR_FeatDetails
        {
            container = container,
            canvas = canvas,
            background1 = Shape("background1", container),
            background2left = Shape("background2left", container),
            background2right = Shape("background2right", container),
            background3left = Shape("background3left", container),
            background3middle = Shape("background3middle", container),
            background3right = Shape("background3right", container),
            backgroundElements = new List<GameObject>(),
            illustration = Shape("illustration", container),
            FeatName = Label("FeatName", canvas),
            FeatDetails = Label("FeatDetails", canvas),
            FeatCost = Label("FeatCost", canvas),
            science = Picture("science", canvas, Art("science")),
            art = Picture("art", canvas, Art("art")),
            wisdom = Picture("wisdom", canvas, Art("wisdom")),
        };
    }

    static GameObject FeatPrefab() => PlayerLoop.Prefab(() =>
    {
        var feat = new GameObject("Feat").AddComponent<PR_Feat>();
        var go = feat.gameObject;
        feat.featCollider = Touchable(go, "Default", "Feat", new Vector3(0.8f, 0.1f, 0.8f));
        feat.zoomTextBox = Shape("zoomTextBox", go);
        feat.zoomTextFrame = Shape("zoomTextFrame", go);
        // Only the zoomed details start visible; the centre and achieved views are off until the
        // feat moves there.
        feat.zoom = Details("zoom", go, true);
        feat.center = Details("center", go, false);
        feat.achieved = Details("achieved", go, false);
        feat.actionLegal = Glow("actionLegal", go);
        feat.VFXSpawnPoint = Obj("VFXSpawnPoint", go, 0, 0.5f, 0).transform;
        return go;
    });

    static PR_Tutorial Tutorial(PR_Core core)
    {
        var tutorial = new GameObject("PR_Tutorial").AddComponent<PR_Tutorial>();
        var go = tutorial.gameObject;
        tutorial.shadow = Obj("shadow", go, 0, 3, 0);
        // The shadow starts fully transparent through its CanvasGroup alpha.
        tutorial.shadow.AddComponent<CanvasGroup>().alpha = 0;
        RectTransform Message(int i)
        {
            var m = Obj("message" + i, go, 0, 9, 0);
            // Messages are labelled from 1, so message0 reads "Tutorial step 1".
            Label("text", m, "Tutorial step " + (i + 1));
            return (RectTransform)m.AddComponent<RectTransform>();
        }
        (tutorial.message0, tutorial.message1, tutorial.message2, tutorial.message3) = (Message(0), Message(1), Message(2), Message(3));
        (tutorial.message4, tutorial.message5, tutorial.message6) = (Message(4), Message(5), Message(6));
        // The hand hint and finger fields receive the same prefab.
        tutorial.handHintPrefab = tutorial.fingerPrefab = PlayerLoop.Prefab(() =>
        {
            var finger = new GameObject("finger").AddComponent<PR_HandHint>();
            Shape("graphic", finger.gameObject);
            return finger.gameObject;
        });
        tutorial.featArrowPrefab = PlayerLoop.Prefab(() => { var a = new GameObject("featArrow"); a.AddComponent<PR_TutorialArrow>().MovesUp = true; return a; });
        // The resource arrows start hidden. The culture and labor arrows below point at my
        // progressions at z -3.2 and -2.0.
        tutorial.resourcesArrows = Inactive(Obj("resourcesArrows", go, 0, 8, 0));
        Obj("cultureArrow", tutorial.resourcesArrows, -2.3f, 0, -3.2f).AddComponent<PR_TutorialArrow>();
        Obj("laborArrow", tutorial.resourcesArrows, -2.3f, 0, -2.0f).AddComponent<PR_TutorialArrow>();
        return tutorial;
    }
}
