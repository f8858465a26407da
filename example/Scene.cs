// The game's scene, as Unity's editor would hold it: objects, components and the inspector's fields,
// with every button bound as the scene's OnClick would be. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every object in the constructor and keeps handles to the main components. Between frames,
/// Click presses one registered name and Status reports the result.
/// </summary>
public class Scene
{
    /// <summary>
    /// Ball prices in shop order. Index 0 costs 0, which ShopCore.IsBought counts as owned, so the
    /// first ball needs no purchase. The array sets both how many SopProducts and how many product
    /// buttons are made, and the two counts must match because UpdateShop indexes listProduct by
    /// button index.
    /// </summary>
    public static readonly int[] Prices = { 0, 50, 100, 250 };
    /// <summary>
    /// Each SKU becomes a shop button named after the SKU itself, so "click" takes the SKU string.
    /// </summary>
    public static readonly string[] Skus = {
        GoogleBillingManager.PURCHAS_REMOVE_ADS, GoogleBillingManager.PURCHAS_BUY_ALL, GoogleBillingManager.PURCHAS_800,
        GoogleBillingManager.PURCHAS_2000, GoogleBillingManager.PURCHAS_6000, GoogleBillingManager.PURCHAS_8000, GoogleBillingManager.PURCHAS_10000 };

    /// <summary>
    /// Maps a name to its object and bound action. A null action makes Click treat the entry as a
    /// world object with a collider.
    /// </summary>
    public readonly Dictionary<string, (GameObject obj, Action click)> Buttons = new Dictionary<string, (GameObject, Action)>();
    public CoreGame core;
    public PlayerController ball;
    public GeneratorMap map;
    public DataBloc dataBloc;
    public CameraController cam;
    public AudioCore audio;
    public ShopCore shop;
    public ButtonShare share;
    public WindowBanner banner;

    public Scene()
    {
        // Must run before the first GameObject is made. Reset replaces the engine's object list
        // and clears the static fields, such as the myAddress singletons.
        Engine.Reset();

        GameObject audioObj = Obj("AudioCore", null, typeof(AudioSource));
        audio = audioObj.AddComponent<AudioCore>();
        audio.AudioSounds = audioObj.GetComponent<AudioSource>();
        // One clip for each TypeSound name, in declaration order, named after that name.
        audio.SoundClip = Enum.GetNames(typeof(AudioCore.TypeSound)).Select(n => new AudioClip { name = n }).ToArray();
        audio.OnSound = Blank("SoundOn");
        audio.OffSound = Blank("SoundOff");

        GameObject camObj = Obj("Main Camera", null, typeof(Camera));
        camObj.transform.position = new Vector3(-8, 10, -8);
        cam = camObj.AddComponent<CameraController>();
        cam.particle_1 = Obj("Particle_1", camObj, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        cam.particle_2 = Obj("Particle_2", camObj, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

        GameObject ballObj = Obj("Ball", null, typeof(SpriteRenderer));
        ballObj.transform.position = new Vector3(0, 1, 0);
        ball = ballObj.AddComponent<PlayerController>();
        // The ball and camera refer to each other. PlayerController calls
        // cameraController.Teleport and Restart, and the camera gets the ball's transform as its
        // target.
        ball.cameraController = cam;
        cam.target = ballObj.transform;

        GameObject mapObj = Obj("GeneratorMap", null, typeof(DataBloc));
        dataBloc = mapObj.GetComponent<DataBloc>();
        for (int i = 0; i < 16; i++)
        {
            // Indexed by the neighbour bits +z, -x, +x, -z; a border on each side without a neighbour.
            dataBloc.ListTileBloc.Add(new TileBloc { spriteId = i, BorderEnable = new[] { (i & 8) == 0, (i & 4) == 0, (i & 2) == 0, (i & 1) == 0 } });
            // Example: tile 5 (binary 0101) has neighbours on -x and -z, so its BorderEnable is
            // true, false, true, false. Its sprite is Tile_5, at the same index.
            dataBloc.ListTBSprite.Add(Blank("Tile_" + i));
        }
        map = mapObj.AddComponent<GeneratorMap>();
        map.dataBloc = dataBloc;
        // The same start block goes into both fields. Bloc reads the dataBloc and ball fields, so
        // it has to follow their assignment.
        map.StartBloc = map.startBloc = Bloc("StartBloc", mapObj, Vector3.zero, true);
        // Inactive template for new blocks, kept at z -20, away from the ball's start at the
        // origin. Only its GameObject is handed to the map.
        map.BlocObject = Bloc("Bloc", mapObj, new Vector3(20, 0, -20), false).gameObject;
        // Money bonus template at the same far point. Its InfoBonus gets its own transform by
        // hand.
        map.BonusObject = Obj("Bonus", mapObj, typeof(InfoBonus), typeof(GODestroy));
        map.BonusObject.transform.position = new Vector3(-20, 0, -20);
        map.BonusObject.GetComponent<InfoBonus>().myTransform = map.BonusObject.transform;
        map.BonusObject.GetComponent<InfoBonus>().typeBonus = InfoBonus.TypeBonus.Money;
        map.BonusObject.GetComponent<GODestroy>().playerController = ball;
        // Four portals are made in advance. TeleportCore starts inactive, so the ball's checks
        // skip a portal until Init arms it.
        for (int i = 0; i < 4; i++)
        {
            GameObject portal = Obj("Portal_" + i, mapObj, typeof(TeleportCore), typeof(GODestroy));
            portal.transform.position = new Vector3(-20, 0, -20);
            portal.GetComponent<GODestroy>().playerController = ball;
            map.Teleport.Add(portal.GetComponent<TeleportCore>());
        }

        // Only MainMenu is made with Obj and so starts active. Panel makes the game, game over and
        // shop panels inactive.
        GameObject canvas = Obj("Canvas", null, typeof(RectTransform));
        GameObject menu = Obj("MainMenu", canvas, typeof(RectTransform), typeof(Animator));
        GameObject game = Panel("GameMenu", canvas);
        GameObject over = Panel("GameOverMenu", canvas);
        GameObject shopPanel = Panel("Shop", canvas);

        core = Obj("CoreGame").AddComponent<CoreGame>();
        core.MainMenuObject = menu;
        core.MainMenuAnimator = menu.GetComponent<Animator>();
        core.GameMenuObject = game;
        core.GOverMenuObject = over;
        core.GameLabelScore = Label("Score", game);
        core.BestScoreLabel = Label("BestScore", menu);
        core.HowMuchMoneyLabel = Label("Money", menu);
        core.playerController = ball;
        core.mc_GeneratorMap = map;
        core.ExplosionBonus = Obj("Explosion", null, typeof(ParticleSystem));
        // listProduct gets one entry for each price, in Prices order, each with a blank sprite
        // named Ball_ plus its index.
        for (int i = 0; i < Prices.Length; i++)
            core.listProduct.Add(new SopProduct { Price = Prices[i], SpriteProduct = Blank("Ball_" + i) });

        Button("Play", menu, core.StartGame);
        Button("Restart", over, core.RestartGame);
        audio.Button_Sound = Button("Sound", menu, audio.ClickButtonSound).GetComponent<Image>();
        // Each lambda captures its own url, because a foreach variable is fresh in every pass.
        foreach (string url in new[] { "Like", "MoreGame", "Banner_1", "Banner_2" })
            Button(url, menu, () => core.OpenUrl(url));

        // Registered first with no action, just to get the object and its Image. The entry is
        // replaced once ButtonShare exists, since its method becomes the action.
        GameObject shareObj = Button("Share", menu, null);
        share = shareObj.AddComponent<ButtonShare>();
        Buttons["Share"] = (shareObj, share.ButtonClik);
        share.TextObject = Obj("ShareText", shareObj);
        share.Logo = Obj("ShareLogo", shareObj);
        share.ButtonImage = shareObj.GetComponent<Image>();
        share.SpriteShare_1 = Blank("ShareBonus");
        share.SpriteShare_2 = Blank("Share");

        shop = Obj("ShopCore").AddComponent<ShopCore>();
        shop.ShopObject = shopPanel;
        shop.PlayerSprite = ballObj.GetComponent<SpriteRenderer>();
        Button("Shop", menu, () => shop.OpenCloseShop(true));
        Button("ShopClose", shopPanel, () => shop.OpenCloseShop(false));
        // One ButtonProduct per price, added to ListButtonProduct in the same order, so button i
        // shows listProduct[i]. Its entry is re-registered with product.ButtonClick once the
        // component exists.
        for (int i = 0; i < Prices.Length; i++)
        {
            GameObject obj = Button("Product_" + i, shopPanel, null);
            ButtonProduct product = obj.AddComponent<ButtonProduct>();
            Buttons[obj.name] = (obj, product.ButtonClick);
            product.Active = Obj("Active", obj);
            product.NewProduct = Obj("New", obj);
            product.TextCost = Label("Cost", obj);
            product.ImagePreviewProduct = Obj("Preview", obj, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            product.ListImage.Add(obj.GetComponent<Image>());
            shop.ListButtonProduct.Add(product);
        }
        foreach (string sku in Skus)
            Button(sku, shopPanel, () => GoogleBillingManager.purchase(sku));

        // These managers get no wiring here; Engine.Load wakes their components along with the
        // rest.
        Obj("GoogleAdMobManager", null, typeof(GoogleAdMobManager));
        Obj("GoogleBillingManager", null, typeof(GoogleBillingManager));

        GameObject bannerObj = Obj("Banner", null, typeof(SpriteRenderer), typeof(Animator));
        bannerObj.transform.position = new Vector3(0, 0, -1);
        banner = bannerObj.AddComponent<WindowBanner>();
        banner.PixelToUnits = 100;
        banner.TextureBanner = new Texture2D(2, 2);
        // The close button is a sprite with a BoxCollider and no action, so Click reaches it
        // through OnMouseDown and OnMouseUp.
        banner.ob_Close = Panel("BannerClose", bannerObj, typeof(SpriteRenderer), typeof(BoxCollider));
        banner.ob_Close.GetComponent<SpriteRenderer>().sprite = Blank("Close");
        banner.ob_Close.AddComponent<ButtonClose>().mc_WindowBanner = banner;
        banner.ob_Blackout = Panel("Blackout", bannerObj);
        banner.ob_Blackout2D = Panel("Blackout2D", bannerObj);
        PixieBannerController pixie = bannerObj.AddComponent<PixieBannerController>();
        pixie.NameInspector = "ZigZagPortal";
        pixie.nameGame = "ZigZagPortal";
        // Both entries have no action, so Click sends them mouse messages, and only while the
        // object carries an enabled BoxCollider.
        Buttons["Banner"] = (bannerObj, null);
        Buttons["BannerClose"] = (banner.ob_Close, null);
    }

    // Press and release a button (its OnClick then) or a world object with an enabled collider; only if active.
    public bool Click(string name)
    {
        // Gives false for an unknown name, and for an object that is inactive itself or under an
        // inactive parent.
        if (!Buttons.TryGetValue(name, out var button) || !button.obj.activeInHierarchy) return false;
        if (button.click == null)
        {
            BoxCollider collider = button.obj.GetComponent<BoxCollider>();
            if (collider == null || !collider.enabled) return false;
            button.obj.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            button.obj.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            return true;
        }
        // Pointer down and up reach the button before the bound action runs. Every object bound to
        // an action must carry a component that implements both pointer interfaces.
        button.obj.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
        button.obj.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
        button.click();
        return true;
    }

    public string Status()
    {
        // Panels count by their own active flag, not by the hierarchy. The banner is read from the
        // static WindowBanner.OpenBanner.
        var panels = new[] { ("menu", core.MainMenuObject), ("game", core.GameMenuObject), ("gameover", core.GOverMenuObject), ("shop", shop.ShopObject) }
            .Where(p => p.Item2.activeSelf).Select(p => p.Item1).ToList();
        if (WindowBanner.OpenBanner) panels.Add("banner");
        // The sound and share sprite names may be null, and then they print as empty. The ball's
        // sprite is read without that guard; Main runs one frame before the first Status, so
        // ShopCore.Start has already set it.
        return "[" + string.Join(" ", panels) + "] " + core.GameLabelScore.text + " | " + core.BestScoreLabel.text + " | coins " + core.HowMuchMoneyLabel.text
            + " | " + audio.Button_Sound.sprite?.name + " | " + share.ButtonImage.sprite?.name + " | ball " + shop.PlayerSprite.sprite.name + " " + ball.transform.position;
    }

    static GameObject Obj(string name, GameObject parent = null, params Type[] types)
    {
        GameObject obj = new GameObject(name, types);
        // With worldPositionStays false the local position stays zero, so a child starts at its
        // parent's position.
        if (parent != null) obj.transform.SetParent(parent.transform, false);
        return obj;
    }

    static GameObject Panel(string name, GameObject parent, params Type[] types)
    {
        // RectTransform is appended, so Attach swaps out the default Transform. The panel starts
        // inactive until code such as ShopCore.OpenCloseShop turns it on.
        GameObject obj = Obj(name, parent, types.Append(typeof(RectTransform)).ToArray());
        obj.SetActive(false);
        return obj;
    }

    static Text Label(string name, GameObject parent)
    {
        return Obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    GameObject Button(string name, GameObject parent, Action click)
    {
        // Every button gets an Image and a ButtonSize. Its entry overwrites any earlier one of the
        // same name, which the Share and product buttons rely on.
        GameObject obj = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(ButtonSize));
        Buttons[name] = (obj, click);
        return obj;
    }

    static Sprite Blank(string name, int size = 64)
    {
        // A blank 64 by 64 texture with its pivot in the centre, at 100 pixels per unit. Status
        // only reads its name.
        Sprite sprite = Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    InfoBloc Bloc(string name, GameObject parent, Vector3 position, bool active)
    {
        // Copies the dataBloc and ball fields into the block, so both must be set before the first
        // call.
        GameObject obj = Obj(name, parent, typeof(GODestroy));
        obj.transform.position = position;
        InfoBloc bloc = obj.AddComponent<InfoBloc>();
        bloc.myTransform = obj.transform;
        bloc.Active = active;
        bloc.dataBloc = dataBloc;
        bloc.gODestroy = obj.GetComponent<GODestroy>();
        bloc.gODestroy.playerController = ball;
        bloc.TileSprite = Obj("Tile", obj, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        bloc.MeshBloc = Obj("Mesh", obj).transform;
        bloc.blocBorder.Border_0 = Blank("Border_0");
        bloc.blocBorder.Border_1 = Blank("Border_1");
        // Makes four border renderers, as many as a TileBloc has BorderEnable flags.
        for (int i = 0; i < 4; i++)
            bloc.blocBorder.ListBorder.Add(Obj("Border_" + i, obj, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        return bloc;
    }
}
