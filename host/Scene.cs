// The scene and prefabs that Unity's scene and prefab files hold for this game, and the assets that Unity
// imports for it, built with the engine stand-in's own GameObject and AddComponent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using StbImageSharp;
using UnityEngine;

/// <summary>
/// Load must run before any other member, because the helpers read what it sets, in this order:
/// Prefab needs the prefabs root, and Element needs the ui root and the default theme.
/// </summary>
public static class Scene
{
    // Tile types beside ground 000000 and wall FFFFFF, as the map textures colour them
    public const string Spawn = "8ED70F", Base = "DF463E", Tree = "2E7D32", Rock = "9E9E9E", Turret = "1565C0";

    /// <summary>
    /// Inactive root of every template. Because activeInHierarchy checks parents, no template
    /// counts as active. Instantiate gives a copy with no parent that keeps the template's own
    /// activeSelf (true), so the copy is active.
    /// </summary>
    static GameObject prefabs, ui;
    static Theme theme, themeOff;
    /// <summary>
    /// Keyed by name only, so the size from the first call wins; for example, every Button shares
    /// the one 200 by 50 "button" texture.
    /// </summary>
    static readonly Dictionary<string, Texture2D> art = new Dictionary<string, Texture2D>();

    public static void Load()
    {
        PlayerLoop.Reset();
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(5.5f, 11, 3.5f);
        // Euler(90, 0, 0) turns the camera's local z, its view direction, to (0, -1, 0), so it
        // looks straight down from height 11.
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        CameraHandler cameraHandler = camera.AddComponent<CameraHandler>();
        cameraHandler.moveSpeed = 5;
        cameraHandler.camOffsetPos = new Vector3(0, -5, -6);
        cameraHandler.camOffsetRot = new Vector3(-35, 0, 0);

        ui = new GameObject("UI");
        EventHandler eventHandler = ui.AddComponent<EventHandler>();
        // GamePrefab parents its templates under prefabs, so this call must come after prefabs is
        // created above.
        eventHandler.gamePrefab = GamePrefab();
        // Takes every .png in the Maps folder beside the executable, sorted by path. The indexed
        // Select passes each file's position to LoadMap, so the first sorted map gets id 0. A
        // missing folder, or a .png without its .txt, makes Load throw.
        eventHandler.maps = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Maps"), "*.png").OrderBy(f => f).Select(LoadMap).ToList();
        // Keys (0, 1) and (1, 0): the curve starts at 1 and falls to 0 at time 1.
        eventHandler.defaultAnim = Curve(1, 0);
        eventHandler.currentCond = new CurrentCond(UIState.LOADING, string.Empty);
        eventHandler.textStyle = new GUIStyle { fontSize = 20 };

        GameObject themes = new GameObject("Themes");
        // Colours are given in the order idle, hover, active, disabled. Both themes are components
        // on the one Themes object, and themeOff is used only as the toggle's false-state theme.
        theme = Theme(themes, "C0C0C0", "FFFFFF", "808080", "404040");
        themeOff = Theme(themes, "C08080", "FFC0C0", "804040", "402020");

        // Menus and Hud both call Element, which reads ui and theme, so they must run last.
        Menus();
        Hud();
    }

    static void Menus()
    {
        const HorizontalWeight centre = HorizontalWeight.CENTRE;
        const VerticalWeight middle = VerticalWeight.CENTRE;

        // Arguments are id, command, button text, space-separated UIState names, tile filter,
        // anchors, x and y offsets, then the animation direction. The three menu buttons sit 80
        // apart, at y -80, 0 and 80.
        Button("MENU PLAY", "PLAY", "PLAY", "MENU", "*", centre, middle, 0, -80, Direction.RIGHT);
        Button("MENU OPTIONS", "OPTIONS", "OPTIONS", "MENU", "*", centre, middle, 0, 0, Direction.RIGHT);
        Button("MENU EXIT", "EXIT", "EXIT", "MENU", "*", centre, middle, 0, 80, Direction.RIGHT);

        // The slider, the toggle and the return button each list both option states, so the main
        // menu and the pause menu show the same three elements.
        Slider slider = Element<Slider>("VOLUME", "MENU_OPTIONS PAUSED_OPTIONS", "*", centre, middle, 0, -80, Direction.RIGHT, Art("slider frame", 300, 40));
        slider.slider = Art("slider bar", 300, 40);
        slider.grabber = Art("grabber", 20, 40);
        Toggle toggle = Element<Toggle>("FULLSCREEN", "MENU_OPTIONS PAUSED_OPTIONS", "*", centre, middle, 0, 0, Direction.RIGHT, Art("toggle", 60, 60));
        toggle.themeFalse = themeOff;
        toggle.active = Art("tick", 40, 40);
        toggle.inactive = Art("cross", 40, 40);
        Button("OPTIONS RETURN", "RETURN", "RETURN", "MENU_OPTIONS PAUSED_OPTIONS", "*", centre, middle, 0, 80, Direction.RIGHT);

        // Four paused buttons, 80 apart and centred on 0: y is -120, -40, 40 and 120.
        Button("PAUSED PLAY", "PLAY", "PLAY", "PAUSED", "*", centre, middle, 0, -120, Direction.RIGHT);
        Button("PAUSED RELOAD", "RELOAD", "RELOAD", "PAUSED", "*", centre, middle, 0, -40, Direction.RIGHT);
        Button("PAUSED OPTIONS", "OPTIONS", "OPTIONS", "PAUSED", "*", centre, middle, 0, 40, Direction.RIGHT);
        Button("PAUSED EXIT", "EXIT", "EXIT", "PAUSED", "*", centre, middle, 0, 120, Direction.RIGHT);
    }

    static void Hud()
    {
        const HorizontalWeight centre = HorizontalWeight.CENTRE;
        const VerticalWeight bottom = VerticalWeight.BOTTOM;

        Decor("STATUS ROCK", "rock icon", "*", HorizontalWeight.LEFT, VerticalWeight.TOP, 10, 10);
        Decor("STATUS WOOD", "wood icon", "*", HorizontalWeight.LEFT, VerticalWeight.TOP, 140, 10);
        Decor("WAVECOUNTER", "wave icon", "*", centre, VerticalWeight.TOP, 0, 10);
        Button("READY", "READY", "READY", "PLAYING", "*", HorizontalWeight.RIGHT, bottom, 10, 10, Direction.DOWN);
        Button("PAUSE", "PAUSE", "PAUSE", "PLAYING", "*", HorizontalWeight.RIGHT, VerticalWeight.TOP, 10, 10, Direction.UP);

        // What a selected tile offers: harvest a tree or rock, build on ground
        foreach (string type in new[] { Tree, Rock })
        {
            // For Tree this gives id and command "CLEAR 2E7D32" with tile filter "2E7D32". The two
            // panels flank the button at x -170 and 170.
            Button("CLEAR " + type, "CLEAR " + type, "CLEAR", "PLAYING", type, centre, bottom, 0, 10, Direction.DOWN);
            Decor("CLEAR ROCK " + type, "rock icon", type, centre, bottom, -170, 15);
            Decor("CLEAR WOOD " + type, "wood icon", type, centre, bottom, 170, 15);
        }

        // The wall entry uses the wall colour FFFFFF as its type, and both entries filter on
        // ground, 000000. For the turret at x -160, its rock panel lands at -225 and its wood
        // panel at -95, both at y 70.
        foreach ((string type, string text, float x) in new[] { (Turret, "TURRET", -160f), ("FFFFFF", "WALL", 160f) })
        {
            Button("PLACE " + type, "PLACE " + type, text, "PLAYING", "000000", centre, bottom, x, 10, Direction.DOWN);
            Decor("PLACE ROCK " + type, "rock icon", "000000", centre, bottom, x - 65, 70);
            Decor("PLACE WOOD " + type, "wood icon", "000000", centre, bottom, x + 65, 70);
        }
    }

    /// <summary>
    /// Builds one UI element under ui with the shared default theme. The states must be exact
    /// UIState names separated by single spaces, since Enum.Parse throws on any other text,
    /// including the empty entry a double space produces.
    /// </summary>
    static T Element<T>(string id, string states, string tileTypes, HorizontalWeight horiz, VerticalWeight vert, float x, float y, Direction dir, Texture2D sprite) where T : Interactable
    {
        GameObject element = new GameObject(id);
        element.transform.parent = ui.transform;

        T interactable = element.AddComponent<T>();
        interactable.ID = id;
        interactable.weight = new ButtonWeight { horiz = horiz, vert = vert };
        interactable.position = new Vector2(x, y);
        // Tile types are split the same way but kept as text, so "*" stays a literal entry in the
        // list.
        interactable.triggerCond = new TriggerCond(states.Split(' ').Select(Enum.Parse<UIState>).ToList(), tileTypes.Split(' ').ToList());
        interactable.anim.dir = dir;
        interactable.sprite = sprite;
        interactable.theme = theme;
        return interactable;
    }

    static void Button(string id, string command, string text, string states, string tileTypes, HorizontalWeight horiz, VerticalWeight vert, float x, float y, Direction dir)
    {
        Button button = Element<Button>(id, states, tileTypes, horiz, vert, x, y, dir, Art("button", 200, 50));
        button.command = command;
        button.text = text;
    }

    // A HUD panel in play, with its icon; its text is bound by the game
    static void Decor(string id, string icon, string tileTypes, HorizontalWeight horiz, VerticalWeight vert, float x, float y)
    {
        // Panels anchored at the top animate UP and all others DOWN. Every panel shares the 120 by
        // 40 "panel" art and lists only the PLAYING state.
        Decor decor = Element<Decor>(id, "PLAYING", tileTypes, horiz, vert, x, y, vert == VerticalWeight.TOP ? Direction.UP : Direction.DOWN, Art("panel", 120, 40));
        decor.icon = Art(icon, 24, 24);
    }

    static Theme Theme(GameObject themes, string idle, string hover, string active, string disabled)
    {
        // Each call adds another Theme component to the same object, so the two themes differ only
        // in their colours.
        Theme theme = themes.AddComponent<Theme>();
        theme.idle = Hex(idle);
        theme.hover = Hex(hover);
        theme.active = Hex(active);
        theme.disabled = Hex(disabled);
        return theme;
    }

    /// <summary>
    /// The game template holds GameHandler, MapHandler and WaveHandler on one object, with the
    /// tile, indicator and mob templates held as references. Instantiate copies the handlers'
    /// fields but keeps references to engine objects as they are, so every copy still points at
    /// these same templates.
    /// </summary>
    static GameObject GamePrefab()
    {
        GameObject game = Prefab("Game");
        GameHandler gameHandler = game.AddComponent<GameHandler>();
        gameHandler.rockInv = 10;
        gameHandler.woodInv = 10;
        // Rock and wood costs per type: tree 0 rock and 4 wood, rock 4 rock and 0 wood. The build
        // list below gives the turret 6 and 6 and the wall 2 rock.
        gameHandler.harvestInfo = new List<ModInfo> { Mod(Tree, 0, 4), Mod(Rock, 4, 0) };
        gameHandler.buildInfo = new List<ModInfo> { Mod(Turret, 6, 6), Mod("FFFFFF", 2, 0) };

        MapHandler mapHandler = game.AddComponent<MapHandler>();
        mapHandler.tileHandler = Prefab("Tile");
        TileHandler tileHandler = mapHandler.tileHandler.AddComponent<TileHandler>();
        // The spawn animation starts ACTING on a curve from 1 to 0, while the selection animation
        // rests on a curve from 0 to 0.3; both run at speed 4.
        tileHandler.spawnAnim = new AnimHandler { state = State.ACTING, anim = Curve(1, 0), animSpeed = 4 };
        tileHandler.selectAnim = new AnimHandler { state = State.REST, anim = Curve(0, 0.3f), animSpeed = 4 };
        mapHandler.rangeIndicatorPrefab = Prefab("RangeIndicator", true);
        // Ground and wall come first in the list; the decorations are then appended in the order
        // Spawn, Base, Tree, Rock, Turret.
        mapHandler.tilePrefabs = new TypeList { types = { Composite("000000", false), Composite("FFFFFF", true) } };

        // Single decorations, placed over the tile's ground quads
        mapHandler.tilePrefabs.types.Add(Decoration(Spawn, Prefab("Spawn", true)));
        GameObject baseTile = Prefab("Base", true);
        BaseAgent baseAgent = baseTile.AddComponent<BaseAgent>();
        // The base has 3 health and a green bar.
        baseAgent.health = 3;
        Bar(baseAgent, "40C040");
        mapHandler.tilePrefabs.types.Add(Decoration(Base, baseTile));
        mapHandler.tilePrefabs.types.Add(Decoration(Tree, Prefab("Tree", true)));
        mapHandler.tilePrefabs.types.Add(Decoration(Rock, Prefab("Rock", true)));
        GameObject turretTile = Prefab("Turret", true);
        TurretAgent turret = turretTile.AddComponent<TurretAgent>();
        turret.power = 10;
        turret.fireRate = 50;
        turret.range = 3;
        turret.aoePower = 5;
        turret.aoeRange = 1;
        Bar(turret, "E0C040");
        mapHandler.tilePrefabs.types.Add(Decoration(Turret, turretTile));

        WaveHandler waveHandler = game.AddComponent<WaveHandler>();
        GameObject mob = Prefab("Mob", true);
        MobAgent mobAgent = mob.AddComponent<MobAgent>();
        mobAgent.health = 30;
        mobAgent.power = 1;
        mobAgent.moveSpeed = 2;
        mobAgent.healthTimerMax = 100;
        mobAgent.healthTimerFade = 50;
        // The mob's bar is red, over the dark 402020 background that Bar gives every agent.
        Bar(mobAgent, "C04040");
        waveHandler.mobPrefabs = new List<GameObject> { mob };
        return game;
    }

    // Walls and ground are joined by the quads that MapHandler.GenID asks for; walls are drawn, ground is the floor
    static TileType Composite(string type, bool drawn)
    {
        // Five quads, named 0, 1, 2, 12 and 123, are built for each composite type. Ground passes
        // drawn false, so its quads get no Renderer, and only 000000 is traversable.
        List<GameObject> quads = new[] { "0", "1", "2", "12", "123" }.Select(id => Prefab(id, drawn)).ToList();
        return new TileType { type = type, composite = true, quads = quads, traversable = type == "000000" };
    }

    static TileType Decoration(string type, GameObject prefab)
    {
        return new TileType { type = type, composite = false, quads = new List<GameObject> { prefab } };
    }

    /// <summary>
    /// Templates are parented to the prefabs root, which sits at the origin, so their world and
    /// local places match; only drawn templates get a Renderer.
    /// </summary>
    static GameObject Prefab(string name, bool drawn = false)
    {
        GameObject prefab = new GameObject(name);
        prefab.transform.parent = prefabs.transform;
        if (drawn) prefab.AddComponent<Renderer>();
        return prefab;
    }

    static void Bar(Agent agent, string colour)
    {
        // Every agent shares the one 40 by 6 "bar" texture.
        agent.bar = Art("bar", 40, 6);
        agent.barPrimary = Hex("402020");
        agent.barSecondary = Hex(colour);
    }

    static ModInfo Mod(string tileType, int rockCost, int woodCost)
    {
        return new ModInfo { tileType = tileType, rockCost = rockCost, woodCost = woodCost };
    }

    static AnimationCurve Curve(float from, float to) => new AnimationCurve(new Keyframe(0, from), new Keyframe(1, to));

    static Color Hex(string hex)
    {
        // Prefixes '#' to a six-digit code, so "C0C0C0" becomes "#C0C0C0" and parses as an opaque
        // colour, returned through the out value.
        ColorUtility.TryParseHtmlString("#" + hex, out Color color);
        return color;
    }

    // A blank placeholder for the art, named so that the screen says what is drawn
    static Texture2D Art(string name, int width, int height)
    {
        // Looks up and stores by name; the texture's name is set to the same text, so
        // GUI.DrawTexture records it.
        if (!art.TryGetValue(name, out Texture2D texture))
            art[name] = texture = new Texture2D(width, height) { name = name };
        return texture;
    }

    // A map texture, one pixel a tile (Unity's y = 0 is the image's bottom row), with its waves file
    static Map LoadMap(string file, int id)
    {
        // Decoded as four bytes per pixel (red, green, blue, alpha), with rows running from the
        // top of the image.
        ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
        Texture2D texture = new Texture2D(image.Width, image.Height) { name = Path.GetFileNameWithoutExtension(file) };
        for (int y = 0; y < image.Height; y++)
        {
            for (int x = 0; x < image.Width; x++)
            {
                // Flips the rows: in a 10-high image, texture row y = 0 reads image row 9,
                // starting at byte (9 * width + x) * 4.
                int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                // Each byte from 0 to 255 is scaled to the range 0 to 1, so 255 gives 1.
                texture.SetPixel(x, y, new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f));
            }
        }

        // As Unity's serializer makes it, without running its constructor
        Map map = (Map)RuntimeHelpers.GetUninitializedObject(typeof(Map));
        // id is the file's place in the sorted list.
        map.id = id;
        map.tex = texture;
        // The waves text comes from the same path with a .txt extension, and the asset takes the
        // map's file name without extension.
        map.waves = new TextAsset(File.ReadAllText(Path.ChangeExtension(file, ".txt"))) { name = texture.name };
        return map;
    }
}
