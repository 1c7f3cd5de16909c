/*
 * Builds the whole scene in code, creating each object with a RectTransform under its parent and
 * naming it so its path can be typed or printed by Player. Build makes the managers, then 30 sets
 * of dog sprites named from API.GetValue, and hands those arrays to the game panel and album
 * builders. Each builder fills a component's fields with new children and wires its buttons and
 * toggles. The helpers at the end share one pattern: they make a named child, add a component to
 * it and return that component, so it can be stored straight into a field.
 */
using SA.GoogleDoc;
using SoldeFen;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene, as the Unity scene holds it: each MonoBehaviour of the game on its own
/// GameObject, the managers first; public fields filled with child objects; arrays sized as the code
/// reads them; blank placeholder sprites named after what they show; each button and toggle wired
/// to its handler; each popup with its "Box" child. Call between Engine.BeginLoad and EndLoad.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Six rows of six balls, each cell 130 units wide; BoardPosition is the board's local position
    /// under PopGamePanel.
    /// </summary>
    public const int BoardSize = 6;
    public const float BallSpacing = 130f;
    public static readonly Vector2 BoardPosition = new Vector2(100f, 900f);

    public static void Build(string timeServer)
    {
        new GameObject("TimeManager").AddComponent<TimeManager>().timeServer = timeServer;
        new GameObject("DataManager").AddComponent<DataManager>();
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.bgm = sound.gameObject.AddComponent<AudioSource>();
        new GameObject("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
        new GameObject("GPGSManager").AddComponent<GPGSManager>();
        new GameObject("AdMob").AddComponent<AdMob>();

        // Index i of each array is the same dog, and the album array later serves both the
        // AlbumPopup and its 30 toggles.
        Sprite[] balls = new Sprite[30], outlines = new Sprite[30], album = new Sprite[30];
        for (int i = 0; i < 30; i++)
        {
            // The name for dog i comes from API.GetValue with "Dogs" and i + 1, so i = 0 asks for
            // 1, and its sprites are named "<name> ball", "<name> outline" and "<name> album".
            string dog = API.GetValue<string>("Dogs", i + 1, 2, 0);
            balls[i] = Blank(dog + " ball");
            outlines[i] = Blank(dog + " outline");
            album[i] = Blank(dog + " album");
        }

        BuildStartPanel();
        BuildGamePanel(balls, outlines);
        BuildPopups(album);
    }

    static void BuildStartPanel()
    {
        StartPanel panel = Make("StartPanel", null).AddComponent<StartPanel>();
        Transform tm = panel.transform;
        // There are eight sprites: 0 is the empty slot, 1 to 3 the gifts, 4 the box, and 5 to 7
        // lower-cased GIFT_NAME entries 1 to 3; for example, i = 5 reads GIFT_NAME[1], so
        // GIFT_NAME needs at least four entries.
        panel.texGifts = new Sprite[8];
        for (int i = 0; i < 8; i++)
            panel.texGifts[i] = Blank(i == 0 ? "empty slot" : i < 4 ? "gift " + i : i == 4 ? "box" : AppData.GIFT_NAME[i - 4].ToLower());
        panel.txtCoin = Add<Text>("Coins", tm);
        panel.txtDogs = Add<Text>("DogCount", tm);
        for (int i = 0; i < 4; i++)
        {
            // Each slot is itself a Button wired to its own OnBtnClicked, so pressing
            // "StartPanel/Gift2" taps slot 2.
            UIGift gift = Make("Gift" + i, tm).AddComponent<UIGift>();
            Wire(gift.gameObject.AddComponent<Button>(), gift.OnBtnClicked);
            gift.gift = new Image[] { Add<Image>("Box", gift.transform), Add<Image>("Shadow", gift.transform) };
            gift.txtStatus = Add<Text>("Status", gift.transform);
            gift.progress = Add<Slider>("Progress", gift.transform);
            gift.txtTime = Add<Text>("Time", gift.transform);
            // objTime and objBox are the GameObjects of the Time and Price texts, so switching
            // them off hides those texts.
            gift.objTime = gift.txtTime.gameObject;
            gift.txtPrice = Add<Text>("Price", gift.transform);
            gift.objBox = gift.txtPrice.gameObject;
        }
        Button("Start", tm, panel.OnBtnStart);
        Button("Shop", tm, panel.OnBtnShop);
        Button("Settings", tm, panel.OnBtnSettings);
        Button("Leaderboard", tm, panel.OnBtnLeaderboard);
        Button("Achievements", tm, panel.OnBtnAchievements);
        Button("Share", tm, panel.OnBtnShare);
        Button("Dogs", tm, panel.OnBtnDogs);
    }

    static void BuildGamePanel(Sprite[] balls, Sprite[] outlines)
    {
        PopGamePanel panel = Make("PopGamePanel", null).AddComponent<PopGamePanel>();
        Transform tm = panel.transform;
        panel.texBalls = balls;
        panel.texBallOutlines = outlines;
        // The special balls keep a fixed order: index 0 is "+5 s", 1 the bonus ball and 2 the
        // bomb.
        panel.texSpecialBalls = new Sprite[] { Blank("+5 s ball"), Blank("bonus ball"), Blank("bomb ball") };
        panel.txtScore = Add<Text>("Score", tm);
        panel.txtTimer = Add<Text>("Time", tm);
        panel.barTimer = Add<Slider>("TimeBar", tm);
        panel.barFever = Add<Slider>("FeverBar", tm);
        panel.imgFever = Picture("Fever", tm, "fever");
        panel.imgStart = Picture("StartSign", tm, "start");
        panel.imgTimeUp = Picture("TimeUp", tm, "time up");
        panel.imgCountDown = Add<Text>("CountDown", tm);
        panel.line = Add<LineRenderer>("Line", tm);
        panel.tmStar = Make("Stars", tm).transform;
        panel.btnReposition = Button("Reshuffle", tm, panel.OnBtnReposition);
        Button("Menu", tm, panel.OnBtnManu);

        panel.grid = Add<GridLayoutGroup>("Board", tm);
        panel.grid.cellSize = new Vector2(BallSpacing, BallSpacing);
        panel.grid.constraintCount = BoardSize;
        panel.grid.transform.localPosition = BoardPosition;
        for (int i = 0; i < BoardSize * BoardSize; i++)
        {
            // Balls are named with two digits, Ball00 to Ball35 (i = 7 gives Ball07), tagged
            // PopBall, and given a 120 by 120 collider, 10 units smaller than the 130-unit cell,
            // so neighbouring colliders do not touch.
            GameObject go = Make(string.Format("Ball{0:00}", i), panel.grid.transform);
            go.tag = "PopBall";
            go.AddComponent<BoxCollider2D>().size = new Vector2(BallSpacing - 10f, BallSpacing - 10f);
            go.AddComponent<Rigidbody2D>();
            PopBall ball = go.AddComponent<PopBall>();
            ball.imgBall = go.AddComponent<Image>();
            ball.animScale = go.AddComponent<TweenScale>();
            // The scale tween starts switched off and runs only once something enables it.
            ball.animScale.enabled = false;
            ball.imgLight = Picture("Light", go.transform, "light");
            ball.imgSpot = Picture("Spot", go.transform, "spot");
            // The score text is named after its ball, so ball 7's prints as
            // "PopGamePanel/Board/Ball07/Ball07Score".
            ball.txtScore = Add<Text>(go.name + "Score", go.transform);
        }
        panel.tmScore = Make("Scores", tm).transform;
    }

    static void BuildPopups(Sprite[] album)
    {
        // Every popup's content goes under its Box child, so its controls have paths such as
        // "MessagePopup/Box/OK".
        MessagePopup message = Popup<MessagePopup>("MessagePopup");
        Transform box = Box(message);
        message.txtTitle = Add<Text>("Title", box);
        message.txtMessage = Add<Text>("Message", box);
        message.txtOK = Add<Text>("Label", Button("OK", box, message.OnBtnOK).transform);
        // btnCancel is kept as a GameObject, so setting it inactive hides the Cancel button
        // together with its label.
        message.btnCancel = Button("Cancel", box, message.OnBtnCancel).gameObject;
        message.txtCancel = Add<Text>("Label", message.btnCancel.transform);
        message.txtOK.text = "OK";
        message.txtCancel.text = "Cancel";

        PausePopup pause = Popup<PausePopup>("PausePopup");
        box = Box(pause);
        // The Mute toggle reports through onValueChanged, so OnToggleSound runs on every change of
        // isOn, including the flip Player.Press makes.
        pause.btnSound = Add<Toggle>("Mute", box);
        pause.btnSound.onValueChanged.AddListener(pause.OnToggleSound);
        Button("Main", box, pause.OnBtnMain);
        Button("Resume", box, pause.OnBtnCancel);

        MinigameResultPopup result = Popup<MinigameResultPopup>("ResultPopup");
        box = Box(result);
        result.txtScore = Add<Text>("Score", box);
        result.txtHighScore = Add<Text>("HighScore", box);
        result.txtCoin = Add<Text>("Coins", box);
        result.imgNewRecord = Picture("NewRecord", box, "new record").gameObject;
        Button("Play", box, result.OnBtnPlay);
        Button("Exit", box, result.OnBtnExit);

        NewDogPopup newDog = Popup<NewDogPopup>("NewDogPopup");
        box = Box(newDog);
        newDog.txtName = Add<Text>("Name", box);
        newDog.txtGrade = Add<Text>("Grade", box);
        newDog.txtDesc = Add<Text>("Desc", box);
        newDog.imgDog = Add<Image>("Dog", box);
        Button("OK", box, newDog.OnBtnOK);

        BuildAlbum(album);
        BuildShop();

        HouseBannerPopup house = Popup<HouseBannerPopup>("HouseBannerPopup");
        Button("Close", Box(house), house.OnBtnCancel);
    }

    static void BuildAlbum(Sprite[] album)
    {
        AlbumPopup popup = Popup<AlbumPopup>("AlbumPopup");
        Transform box = Box(popup);
        popup.texDogs = album;
        popup.txtName = Add<Text>("Name", box);
        popup.txtDesc = Add<Text>("Desc", box);
        popup.txtLevel = Add<Text>("Level", box);
        popup.imgDog = Add<Image>("Dog", box);
        popup.btnBuy = Button("Buy", box, popup.OnBtnBuy).gameObject;
        popup.txtPrice = Add<Text>("Price", popup.btnBuy.transform);
        popup.btnAssign = Add<Toggle>("Assign", box);
        popup.btnAssign.onValueChanged.AddListener(popup.OnAssign);
        popup.txtAssign = Add<Text>("Label", popup.btnAssign.transform);
        popup.txtDogs = Add<Text>("DogCount", box);
        popup.groupDogs = Add<ToggleGroup>("Dogs", box);
        for (int i = 0; i < 30; i++)
        {
            // Thirty album toggles, Dog00 to Dog29, each show album[i] and report changes to their
            // own OnToggle; Outline gets an image without a sprite.
            UIAlbumDogs dog = Make(string.Format("Dog{0:00}", i), popup.groupDogs.transform).AddComponent<UIAlbumDogs>();
            dog.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(dog.OnToggle);
            dog.img = dog.gameObject.AddComponent<Image>();
            dog.img.sprite = album[i];
            dog.imgSelect = Picture("Outline", dog.transform, null);
            dog.imgStar = Picture("Star", dog.transform, "star");
        }
        popup.tmSelected = Make("Block", box).transform;
        for (int i = 0; i < 4; i++)
        {
            // Init(-1) is called only after imgDog, imgStar and imgRemove are assigned below.
            UISelectedDog slot = Make("Slot" + i, popup.tmSelected).AddComponent<UISelectedDog>();
            Wire(slot.gameObject.AddComponent<Button>(), slot.OnBtnClick);
            slot.imgDog = slot.gameObject.AddComponent<Image>();
            slot.imgStar = Picture("Empty", slot.transform, "empty slot star");
            slot.imgRemove = Picture("Remove", slot.transform, "remove").gameObject;
            slot.Init(-1);
        }
        Button("Close", box, popup.OnBtnCancel);
    }

    static void BuildShop()
    {
        ShopPopup popup = Popup<ShopPopup>("ShopPopup");
        Transform box = Box(popup);
        // The pack count follows AppData.COIN_AMOUNT, so texCoins and coins stay index-aligned
        // with it; i = 0 gives "Coin0" with the sprite "coin pack 0".
        int packs = AppData.COIN_AMOUNT.Length;
        popup.texCoins = new Sprite[packs];
        popup.coins = new UIShopCoin[packs];
        for (int i = 0; i < packs; i++)
        {
            popup.texCoins[i] = Blank(string.Format("coin pack {0}", i));
            UIShopCoin coin = popup.coins[i] = Make("Coin" + i, box).AddComponent<UIShopCoin>();
            coin.btn = Wire(coin.gameObject.AddComponent<Button>(), coin.OnBtnClicked);
            coin.txtName = Add<Text>("Name", coin.transform);
            coin.coin = Add<Image>("Icon", coin.transform);
            coin.txtPrice = Add<Text>("Price", coin.transform);
            coin.txtStatus = Add<Text>("Status", coin.transform);
        }
        popup.gifts = new UIShopGift[3];
        for (int i = 0; i < 3; i++)
        {
            // The parentheses make i + 1 a sum, so the names are Box1 to Box3; without them, i = 0
            // would give "Box01".
            UIShopGift gift = popup.gifts[i] = Make("Box" + (i + 1), box).AddComponent<UIShopGift>();
            gift.txtName = Add<Text>("Name", gift.transform);
            gift.gift = Add<Image>("Icon", gift.transform);
            gift.txtPrice = Add<Text>("Price", Button("Buy", gift.transform, gift.OnBtnClicked).transform);
            gift.btn = Button("Free", gift.transform, gift.OnBtnFree);
            gift.txtFree = Add<Text>("Label", gift.btn.transform);
            gift.txtStatus = Add<Text>("Status", gift.transform);
        }
        Button("Close", box, popup.OnBtnCancel);
    }

    static Sprite Blank(string name)
    {
        // The name goes on the 1 by 1 texture; the sprite covers that whole texture with its pivot
        // at the centre.
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.one * 0.5f);
    }

    static GameObject Make(string name, Transform parent)
    {
        // SetParent with false keeps the local values rather than the world position, and a null
        // parent leaves the object a root.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Image Picture(string name, Transform parent, string sprite)
    {
        Image image = Add<Image>(name, parent);
        // A null name gives an image with no sprite, which Player prints as "image none" while it
        // is visible.
        image.sprite = sprite == null ? null : Blank(sprite);
        return image;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        return Wire(Add<Button>(name, parent), onClick);
    }

    static Button Wire(Button button, UnityAction onClick)
    {
        // Returns the same button, so one line can both wire it and store it in a field.
        button.onClick.AddListener(onClick);
        return button;
    }

    static T Popup<T>(string name) where T : BasePopup
    {
        GameObject go = Make(name, null);
        // Box is created before the popup component is added, so the child already exists when
        // that component first runs.
        Make("Box", go.transform);
        return go.AddComponent<T>();
    }

    static Transform Box(BasePopup popup)
    {
        // FindChild looks only at direct children named exactly "Box", and gives null when the
        // popup has none.
        return popup.transform.FindChild("Box");
    }
}
